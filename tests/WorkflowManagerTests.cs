/*
 * Tests exercise JTXUtilities against an in-memory JTXDatabase made active through
 * JTXDatabaseManager. The constructor registers job 12 with a three-byte map document, an
 * AddAttachment activity type, and an AttachmentAdded notification with one recipient, all under a
 * fresh temp folder that Dispose deletes. The tests cover saving map documents, adding attachments
 * along with their history and notifications, and resolving install, connection, jobs, packages,
 * config and help locations. Those locations come from registry values, environment variables and
 * the user's culture; log level, licence and locale settings are checked too. Registry and
 * environment changes are scoped by using blocks, so each is undone when its block ends.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;
using ESRI.ArcGIS.esriSystem;
using Xunit;

namespace ESRI.ArcGIS.JTX.Utilities.Tests
{
    public class WorkflowManagerTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder, which Dispose removes recursively.
        /// </summary>
        private readonly string m_strFolder = Data.TempFolder();
        private readonly JTXDatabase m_db;
        private readonly JTXJob m_job = new JTXJob(12, "12.mxd", new byte[] { 1, 2, 3 });

        public WorkflowManagerTests()
        {
            m_db = new JTXDatabase(Path.Combine(m_strFolder, "jobs"));
            m_db.Jobs.Add(m_job);
            m_db.ActivityTypes.Add(new JTXActivityType("AddAttachment"));
            m_db.NotificationTypes.Add(new JTXNotificationType("AttachmentAdded", "lead@example.com"));
            // ActiveDatabase is static, so Dispose sets it back to null to keep this database from
            // reaching later tests.
            JTXDatabaseManager.ActiveDatabase = m_db;
        }

        public void Dispose()
        {
            JTXDatabaseManager.ActiveDatabase = null;
            Directory.Delete(m_strFolder, true);
        }

        [Fact]
        public void SavesAJobsMapDocument()
        {
            // The overload without a database uses the active one and writes into its folder under
            // the job's file name.
            string strPath = JTXUtilities.SaveJobMXD(12);

            Assert.Equal(Path.Combine(m_strFolder, "jobs", "12.mxd"), strPath);
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(strPath));

            // Saving again through the explicit-database overload overwrites the changed file with
            // the job's bytes.
            File.WriteAllText(strPath, "older");
            Assert.Equal(strPath, JTXUtilities.SaveJobMXD(m_db, 12));
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(strPath));
        }

        [Fact]
        public void SavingNeedsTheJobAndAnActiveRepository()
        {
            // An unknown job id and a missing active database both surface as COMException.
            Assert.Throws<COMException>(() => JTXUtilities.SaveJobMXD(13));
            JTXDatabaseManager.ActiveDatabase = null;
            Assert.Throws<COMException>(() => JTXUtilities.SaveJobMXD(12));
        }

        [Fact]
        public void AttachesAFileToAJob()
        {
            string strFile = Path.Combine(m_strFolder, "notes.txt");
            File.WriteAllText(strFile, "notes");

            // jtxStoreInDB copies the file's contents into the attachment.
            JTXUtilities.AddAttachmentToJob(12, strFile, jtxFileStorageType.jtxStoreInDB);

            Assert.Equal("notes", System.Text.Encoding.ASCII.GetString(m_job.Attachments[0].Data));
            Assert.Equal("AddAttachment", m_job.History[0].ActivityType.Name);
            Assert.Equal("In DB", m_job.History[0].Properties.GetProperty("[ATTACHMENT]"));
            // The notification carries the job and the recipient list from the AttachmentAdded
            // type.
            Assert.Equal("AttachmentAdded", m_db.Sent[0].Type);
            Assert.Same(m_job, m_db.Sent[0].Job);
            Assert.Equal(new[] { "lead@example.com" }, m_db.Sent[0].SentTo);
        }

        [Fact]
        public void ALinkKeepsThePathAndNotifiesOnlySubscribers()
        {
            // The replacement type has no recipients, and nothing is sent, so notifications go out
            // only when there are subscribers.
            m_db.NotificationTypes[0] = new JTXNotificationType("AttachmentAdded");

            JTXUtilities.AddAttachmentToJob(m_db, 12, "/data/plan.pdf", jtxFileStorageType.jtxFileStorageLocal);

            Assert.Equal("/data/plan.pdf", m_job.Attachments[0].FilePath);
            // Local storage keeps only the path, with no data, and the history entry records "As
            // Link".
            Assert.Null(m_job.Attachments[0].Data);
            Assert.Equal("As Link", m_job.History[0].Properties.GetProperty("[ATTACHMENT]"));
            Assert.Empty(m_db.Sent);
        }

        [Fact]
        public void WithoutTheActivityTypeNothingIsLoggedOrSent()
        {
            // Without the AddAttachment activity type the attachment is still added, but no
            // history entry is written and no notification is sent.
            m_db.ActivityTypes.Clear();

            JTXUtilities.AddAttachmentToJob(m_db, 12, "/data/plan.pdf", jtxFileStorageType.jtxFileStorageLocal);

            Assert.Single(m_job.Attachments);
            Assert.Empty(m_job.History);
            Assert.Empty(m_db.Sent);
            // An unknown notification type is ignored without throwing.
            JTXUtilities.SendNotification("NoSuchType", m_db, m_job, new PropertySet());
            Assert.Empty(m_db.Sent);
        }

        [Fact]
        public void FindsTheWorkflowManagerFolders()
        {
            string strJobs = Path.Combine(m_strFolder, "jobs");
            // The environment variable lets ConnPath's %WMX_TEST_HOME% reference be expanded to
            // the temp folder.
            using (Data.Environment("WMX_TEST_HOME", m_strFolder))
            using (Data.RegistryKey(Registry.LocalMachine, Constants.LOCALMACHINE_JTX_KEY, "InstallDir", m_strFolder,
                "ConnPath", "%WMX_TEST_HOME%/conn", "JobsPath", strJobs))
            {
                Assert.Equal(m_strFolder, JTXUtilities.GetJTXInstallDirectory());
                Assert.Equal(Path.Combine(m_strFolder, "conn"), JTXUtilities.GetJTXConnectionDirectory());
                // The directory getters create folders that do not exist yet.
                Assert.True(Directory.Exists(Path.Combine(m_strFolder, "conn")));
                Assert.Equal(strJobs, JTXUtilities.GetJTXJobsDirectory());
                Assert.True(Directory.Exists(strJobs));
                // With no PackagesPath value, the packages directory falls back to the jobs path.
                Assert.Equal(strJobs, JTXUtilities.GetJTXPackagesDirectory());

                Registry.LocalMachine.OpenSubKey(Constants.LOCALMACHINE_JTX_KEY, true).SetValue("PackagesPath", m_strFolder + "/packages");
                Assert.Equal(m_strFolder + "/packages", JTXUtilities.GetJTXPackagesDirectory());
                Assert.True(Directory.Exists(m_strFolder + "/packages"));
            }
            // After the key and the variable are removed, every getter returns "..".
            Assert.Equal("..", JTXUtilities.GetJTXInstallDirectory());
            Assert.Equal("..", JTXUtilities.GetJTXConnectionDirectory());
            Assert.Equal("..", JTXUtilities.GetJTXJobsDirectory());
            Assert.Equal("..", JTXUtilities.GetJTXPackagesDirectory());
        }

        [Fact]
        public void FindsTheConfigurationFileOfTheUsersCulture()
        {
            string strConfig = Path.Combine(m_strFolder, "config");
            Directory.CreateDirectory(Path.Combine(strConfig, "es-MX"));
            Directory.CreateDirectory(Path.Combine(strConfig, "es"));
            // The culture for the lookup is expected to follow LC_ALL (es-MX here).
            using (Data.Environment("LC_ALL", "es_MX.UTF-8"))
            using (Data.RegistryKey(Registry.LocalMachine, Constants.LOCALMACHINE_JTX_KEY, "InstallDir", m_strFolder))
            {
                // Neither culture folder holds the file yet, so the root config path is returned
                // even though no file exists there.
                Assert.Equal(Path.Combine(strConfig, "jtxuiconfig.xml"), JTXUtilities.GetJTXConfigFilePath());
                File.WriteAllText(Path.Combine(strConfig, "es", "jtxuiconfig.xml"), "<config/>");
                // The lookup goes from most specific to least: es-MX, then the neutral es, then
                // the root. A culture folder counts only if it holds the file.
                Assert.Equal(Path.Combine(strConfig, "es", "jtxuiconfig.xml"), JTXUtilities.GetJTXConfigFilePath());
                File.WriteAllText(Path.Combine(strConfig, "es-MX", "jtxuiconfig.xml"), "<config/>");
                Assert.Equal(Path.Combine(strConfig, "es-MX", "jtxuiconfig.xml"), JTXUtilities.GetJTXConfigFilePath());
            }
        }

        [Fact]
        public void ReadsTheWorkflowManagerSettings()
        {
            // With no registry values, the defaults are log level 3 and the customize option off.
            Assert.Equal(3, JTXUtilities.GetJTXLogLevel());
            Assert.False(JTXUtilities.GetShowInfragisticsCustomize());
            using (Data.RegistryKey(Registry.LocalMachine, Constants.LOCALMACHINE_JTX_KEY, "LogLevel", 5, "InfragisticsCustomize", "yes"))
            {
                Assert.Equal(5, JTXUtilities.GetJTXLogLevel());
                // "yes" turns the option on and "No" turns it off again.
                Assert.True(JTXUtilities.GetShowInfragisticsCustomize());
                Registry.LocalMachine.OpenSubKey(Constants.LOCALMACHINE_JTX_KEY, true).SetValue("InfragisticsCustomize", "No");
                Assert.False(JTXUtilities.GetShowInfragisticsCustomize());
            }
        }

        [Fact]
        public void ChoosesTheDefaultLicence()
        {
            // Surrounding spaces are trimmed, and "professional" maps to the Advanced product
            // code.
            using (Data.Environment("ESRI_SOFTWARE_CLASS", " professional "))
            {
                Assert.Equal(esriLicenseProductCode.esriLicenseProductCodeAdvanced, JTXUtilities.GetDefaultProductCode());
            }
            using (Data.Environment("ESRI_SOFTWARE_CLASS", null))
            {
                Assert.Equal(esriLicenseProductCode.esriLicenseProductCodeBasic, JTXUtilities.GetDefaultProductCode());
                // With the variable unset, SOFTWARE_CLASS "Editor" in the licence key gives
                // Standard; a key with no value gives Basic.
                using (Data.RegistryKey(Registry.LocalMachine, @"SOFTWARE\ESRI\License10.1", "SOFTWARE_CLASS", "Editor"))
                {
                    Assert.Equal(esriLicenseProductCode.esriLicenseProductCodeStandard, JTXUtilities.GetDefaultProductCode());
                }
                using (Data.RegistryKey(Registry.LocalMachine, @"SOFTWARE\ESRI\License10.1"))
                {
                    Assert.Equal(esriLicenseProductCode.esriLicenseProductCodeBasic, JTXUtilities.GetDefaultProductCode());
                }
            }
        }

        [Fact]
        public void SetsTheLocaleAndCopiesTheConnectionFiles()
        {
            // SetLocale changes the current thread's cultures, so both are saved here and restored
            // in finally to keep later tests on this thread unaffected.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture, uiCulture = Thread.CurrentThread.CurrentUICulture;
            // ALLUSERSPROFILE is pointed at the temp folder so the shared ESRI/WMX/Database folder
            // is found there.
            string strShared = Path.Combine(m_strFolder, "ESRI", "WMX", "Database");
            Directory.CreateDirectory(strShared);
            File.WriteAllText(Path.Combine(strShared, "a.jtc"), "a");
            File.WriteAllText(Path.Combine(strShared, "b.jtc"), "b");
            // readme.txt is expected not to be copied; only .jtc files are.
            File.WriteAllText(Path.Combine(strShared, "readme.txt"), "-");
            string strConn = Path.Combine(m_strFolder, "conn");
            try
            {
                using (Data.Environment("ALLUSERSPROFILE", m_strFolder))
                using (Data.Environment("LC_ALL", "fr_CA.UTF-8"))
                using (Data.RegistryKey(Registry.LocalMachine, Constants.LOCALMACHINE_JTX_KEY, "ConnPath", strConn))
                {
                    JTXUtilities.SetLocale();
                    string[] copied = Array.ConvertAll(Directory.GetFiles(strConn), Path.GetFileName);
                    Array.Sort(copied);
                    Assert.Equal(new[] { "a.jtc", "b.jtc" }, copied);
                    Assert.Equal("fr-CA", Thread.CurrentThread.CurrentCulture.Name);
                    Assert.Equal("fr-CA", Thread.CurrentThread.CurrentUICulture.Name);
                    Assert.Equal("fr-CA", ArcGISLocale.ThreadUILocale);

                    // A .jtc file added after the first call is not copied by the second call: the
                    // count stays at two.
                    File.WriteAllText(Path.Combine(strShared, "c.jtc"), "c");
                    JTXUtilities.SetLocale();
                    Assert.Equal(2, Directory.GetFiles(strConn).Length);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = uiCulture;
            }
        }

        [Fact]
        public void OpensTheHelpOfTheUsersCulture()
        {
            string strOpened = Path.Combine(m_strFolder, "opened.txt");
            string strHelp = Path.Combine(m_strFolder, "Help");
            // Writes an executable script named like the help file into the given culture
            // subfolder; an empty culture puts it directly in Help.
            Func<string, string> help = (strCulture) =>
            {
                string strFile = Path.Combine(strHelp, strCulture, "arcgis_workflow_manager.chm");
                Directory.CreateDirectory(Path.GetDirectoryName(strFile));
                // a help file that the system opens by running it, so that the test sees which one was opened
                File.WriteAllText(strFile, "#!/bin/sh\necho " + strCulture + " > " + strOpened + "\n");
                System.Diagnostics.Process.Start("chmod", "+x " + strFile).WaitForExit();
                return strFile;
            };
            Func<string> opened = () =>
            {
                // The opened file runs as a separate process, so its output is polled up to 100
                // times at 50 ms, about 5 seconds in all.
                for (int i = 0; i < 100 && !File.Exists(strOpened); i++)
                {
                    Thread.Sleep(50);
                }
                string strCulture = File.ReadAllText(strOpened).Trim();
                File.Delete(strOpened);
                return strCulture;
            };
            using (Data.Environment("LC_ALL", "de_AT.UTF-8"))
            using (Data.RegistryKey(Registry.LocalMachine, Constants.LOCALMACHINE_JTX_KEY, "InstallDir", m_strFolder))
            {
                // Each step adds a more specific help file, and InvokeHelp opens the most specific
                // one that exists: the root file, then de, then de-AT.
                help("");
                JTXUtilities.InvokeHelp();
                Assert.Equal("", opened());
                help("de");
                JTXUtilities.InvokeHelp();
                Assert.Equal("de", opened());
                help("de-AT");
                JTXUtilities.InvokeHelp();
                Assert.Equal("de-AT", opened());
            }
        }
    }
}
