/*
 * Exercises helpers that touch the operating system: registering COM classes in component
 * categories, loading types and calling methods by reflection, changing a user environment
 * variable, building temporary file paths, and opening files and icons through the shell. Registry
 * changes are undone in finally blocks or by disposing what Data returns.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using ESRI.ArcGIS.SystemUI;
using Xunit;

namespace ESRI.ArcGIS.JTX.Utilities.Tests
{
    // a toolbar command that a test loads from this assembly's file
    public class ZoomToJobCommand : ICommand
    {
    }

    public class RegistrationAndReflectionTests
    {
        private const string CLSID = @"CLSID\{6D3C1A2B-0E4F-4A5B-8C7D-9E0F1A2B3C4D}";
        /// <summary>
        /// This test assembly's own path, a file the toolbar and shell tests can rely on existing.
        /// </summary>
        private static readonly string s_strThisFile = typeof(ZoomToJobCommand).Assembly.Location;
        private const uint GR_USEROBJECTS = 1;

        /// <summary>
        /// With flag 1 this counts the process's USER objects, icons among them, so equal counts
        /// before and after show an icon handle was released.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern uint GetGuiResources(IntPtr hProcess, uint uiFlags);

        [Fact]
        public void RegistersAndUnregistersJTXComponents()
        {
            string strRegKey = @"HKEY_CLASSES_ROOT\" + CLSID;
            string strCategories = CLSID + @"\Implemented Categories\";
            try
            {
                JTXUtilities.RegisterJTXCustomStep(strRegKey);
                JTXUtilities.RegisterSpatialNotifier(strRegKey);
                JTXUtilities.RegisterSpatialNotifierEditor(strRegKey);

                // Each Register call adds one subkey under Implemented Categories, three in all,
                // and the category name is written under value 409, the English locale id.
                Assert.Equal(3, Registry.ClassesRoot.OpenSubKey(strCategories).SubKeyCount);
                Assert.NotNull(Registry.ClassesRoot.OpenSubKey(strCategories + "{AE97F1E7-72F3-477f-8882-A6AB28B01C42}"));
                Assert.Equal("JTX Custom Steps", Registry.ClassesRoot.OpenSubKey(@"Component Categories\{55B90903-2384-481e-98A4-E787431E4A49}").GetValue("409"));
                Assert.Equal(ESRI.ArcGIS.Version.ProductCode.Desktop, ESRI.ArcGIS.Version.RuntimeManager.ActiveRuntime);

                JTXUtilities.UnregisterJTXCustomStep(strRegKey);
                JTXUtilities.UnregisterSpatialNotifier(strRegKey);
                // Unregistering removes only its own category, so one remains; names are
                // upper-cased because the registry keeps whatever case they were written in.
                Assert.Equal(new[] { "{BA0CB1BF-028F-4624-AC2F-724445E61688}" },
                    Array.ConvertAll(Registry.ClassesRoot.OpenSubKey(strCategories).GetSubKeyNames(), s => s.ToUpper()));
                JTXUtilities.UnregisterSpatialNotifierEditor(strRegKey);
                Assert.Equal(0, Registry.ClassesRoot.OpenSubKey(strCategories).SubKeyCount);
                // Unregistering with no categories left throws.
                Assert.Throws<ArgumentException>(() => JTXUtilities.UnregisterSpatialNotifierEditor(strRegKey));
            }
            finally
            {
                Registry.ClassesRoot.DeleteSubKeyTree(CLSID, false);
            }
        }

        [Fact]
        public void LoadsAToolbarCommandFromAnAssemblyFile()
        {
            // The type name matches without regard to case; a type that isn't a command gives
            // null, as does an unknown name.
            Assert.IsType<ZoomToJobCommand>(SystemUtilities.GetDotNetToolbarItem(s_strThisFile, "esri.arcgis.jtx.utilities.tests.zoomtojobcommand"));
            Assert.Null(SystemUtilities.GetDotNetToolbarItem(s_strThisFile, typeof(RegistrationAndReflectionTests).FullName));
            Assert.Null(SystemUtilities.GetDotNetToolbarItem(s_strThisFile, "NoSuchCommand"));
        }

        [Fact]
        public void LoadsAssembliesAndCallsMethods()
        {
            string strLibrary = typeof(JTXUtilities).Assembly.Location;
            Assert.IsType<System.Xml.XmlDocument>(ReflectionUtilities.LoadAssemblyFromGAC(
                "System.Xml, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", "System.Xml.XmlDocument"));
            Assert.True(ReflectionUtilities.IsAssemblyAvailable(strLibrary));
            Assert.False(ReflectionUtilities.IsAssemblyAvailable(strLibrary + ".missing"));
            // An existing file that isn't an assembly counts as unavailable, like a missing path.
            Assert.False(ReflectionUtilities.IsAssemblyAvailable(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "xunit.runner.json")));

            RuntimeAssembly assembly = ReflectionUtilities.GetRuntimeAssembly(strLibrary);
            // The type name may be given in lower case; an unknown method name throws with a fixed
            // message.
            RuntimeType textUtilities = assembly.GetRuntimeType("esri.arcgis.jtx.utilities.textutilities");
            Assert.Equal("Job 12", textUtilities.CallMethod("StripQuotes", "\"Job 12\""));
            Assert.Equal("The method name is not valid.", Assert.Throws<Exception>(() => textUtilities.CallMethod("NoSuchMethod")).Message);
            Assert.ThrowsAny<TypeLoadException>(() => assembly.GetType("NoSuchType"));
        }

        [Fact]
        public void ChangesAUserEnvironmentVariable()
        {
            // The variable exists under the current user's Environment key only inside the using
            // block; changing a name that isn't there throws instead of creating it.
            using (Data.RegistryKey(Registry.CurrentUser, "Environment", "WMX_TEST_PATH", "/old"))
            {
                SystemUtilities.ChangeEnvironmentVariable("WMX_TEST_PATH", "/new");
                Assert.Equal("/new", Registry.CurrentUser.OpenSubKey("Environment").GetValue("WMX_TEST_PATH"));

                Exception ex = Assert.Throws<Exception>(() => SystemUtilities.ChangeEnvironmentVariable("WMX_NO_SUCH_VAR", "x"));
                Assert.Equal("Unable to find the environment variable WMX_NO_SUCH_VAR.", ex.Message);
            }
        }

        [Fact]
        public void PlacesATemporaryFileInTheTempFolder()
        {
            using (Data.Environment("TEMP", "/var/tmp/wmx"))
            {
                // The result is the TEMP folder plus the source file's name with its extension
                // replaced, so job.txt with .log gives job.log.
                Assert.Equal("/var/tmp/wmx/job.log", SystemUtilities.GetTemporaryFileLocation("/data/job.txt", ".log"));
            }
        }

        [Fact]
        public void OpensAFileAndLoadsItsIconThroughTheShell()
        {
            SystemUtilities.OpenFileUsingOpenWithDialog(s_strThisFile);
            // A null path makes the shell call fail with a Win32Exception.
            Assert.Throws<Win32Exception>(() => SystemUtilities.OpenFileUsingOpenWithDialog(null));

            uint nIconsBefore = GetGuiResources(Process.GetCurrentProcess().Handle, GR_USEROBJECTS);
            using (Bitmap icon = SystemUtilities.LoadFileIcon(s_strThisFile))
            {
                Assert.Equal(new Size(32, 32), icon.Size);
            }
            Assert.Equal(nIconsBefore, GetGuiResources(Process.GetCurrentProcess().Handle, GR_USEROBJECTS));
        }
    }
}
