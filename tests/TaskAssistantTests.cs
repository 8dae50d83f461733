/*
 * Tests drive TAMInstanceManager and TAMUtilities against a faked Task Assistant Manager
 * installation. The constructor copies two SDK assemblies into a temp install folder, writes a
 * registry key pointing at it, and clears the manager's cached static state. It then builds an
 * Application that holds the TAM extension. Each test flips the extension state or registry values
 * and checks detection, workflow loading, per-document history, and how that history is written
 * into a job. Dispose removes the key and clears the cache again, so the next test rereads the
 * registry.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using Xunit;

namespace ESRI.ArcGIS.JTX.Utilities.Tests
{
    public class TaskAssistantTests : IDisposable
    {
        /// <summary>
        /// HKLM key whose InstallDir and ProductType values the manager reads.
        /// </summary>
        private const string TAM_KEY = @"SOFTWARE\ESRI\TaskAssistantManager";
        private const string TAM_EXT = "{A9B14990-7D97-4fd6-9717-7017700F386E}";

        // Task Assistant Manager is installed once for all the tests: TAMInstanceManager keeps the assemblies it loaded
        private static readonly string s_strInstallDir = Path.Combine(Path.GetTempPath(), "jtx-tests-TAM");

        /// <summary>
        /// WithoutTheRegistryKeyTaskAssistantIsNotInstalled disposes this early, and Dispose then
        /// disposes it a second time.
        /// </summary>
        private readonly IDisposable m_installKey;
        /// <summary>
        /// Tests change State on this one instance; because m_app holds it, the change is seen
        /// through the application.
        /// </summary>
        private readonly Extension m_tam = new Extension("Task Assistant Manager", TAM_EXT, esriExtensionState.esriESEnabled);
        private readonly Application m_app;
        /// <summary>
        /// The workflow file name becomes part of the history text, as in "Open workflow Edit
        /// roads".
        /// </summary>
        private readonly string m_strWorkflow = Path.Combine(Path.GetTempPath(), "Edit roads.xml");

        public TaskAssistantTests()
        {
            string strBin = Path.Combine(s_strInstallDir, "bin");
            Directory.CreateDirectory(strBin);
            // The tests expect these assemblies to be loaded from the bin folder under InstallDir;
            // overwrite is true so each test can recopy over the previous copy.
            foreach (string strName in new[] { "Esri.Apf.Apps.TaskAssistantSDK.Arcmap.dll", "Esri.Apf.Apps.TaskAssistantSDK.Arcmap.DockableWindow.dll" })
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strName), Path.Combine(strBin, strName), true);
            }
            // ProductType "2" is what the tests pair with IsDesigner being true; "1" makes it
            // false.
            m_installKey = Data.RegistryKey(Registry.LocalMachine, TAM_KEY, "InstallDir", s_strInstallDir, "ProductType", "2");
            // The reset comes after the key is written, so the first read sees this installation.
            ResetTAMInstanceManager();
            File.WriteAllText(m_strWorkflow, "<workflow/>");
            // History is tied to the document: a different MxDocument with the same extension has
            // none.
            m_app = new Application("ArcMap", new MxDocument("job12.mxd"), new string[0], m_tam);
        }

        public void Dispose()
        {
            m_installKey.Dispose();
            ResetTAMInstanceManager();
            File.Delete(m_strWorkflow);
        }

        // TAMInstanceManager reads the registry once a process; a test that changes the installation starts it afresh
        private static void ResetTAMInstanceManager()
        {
            // These names must match private static fields of TAMInstanceManager; if one does not,
            // GetField returns null and the SetValue call throws NullReferenceException.
            foreach (string strField in new[] { "m_instanceMap", "m_tamExists", "m_isDesigner" })
            {
                typeof(TAMInstanceManager).GetField(strField, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            }
        }

        [Fact]
        public void FindsTheTaskAssistantInstallation()
        {
            Assert.True(TAMInstanceManager.IsTaskAssistantInstalled);
            Assert.True(TAMInstanceManager.IsDesigner);
            Assert.Equal(s_strInstallDir, TAMUtilities.GetTAMInstallPath());
            Assert.Equal(Path.Combine(s_strInstallDir, "bin"), TAMUtilities.GetTAMBinPath());
            // Resolving the helper type through GetInstance shows the dockable-window assembly was
            // loaded from the temp bin folder, not from the test output folder.
            Assert.Equal(Path.Combine(s_strInstallDir, "bin", "Esri.Apf.Apps.TaskAssistantSDK.Arcmap.DockableWindow.dll"),
                TAMInstanceManager.GetInstance(TAMClassType.SDK_ARCMAP_DOCKABLEWINDOW).GetType("Esri.Apf.Apps.TaskAssistantSDK.Arcmap.TaskAssistantDockWinHelper").Assembly.Location);
        }

        [Fact]
        public void WithoutTheRegistryKeyTaskAssistantIsNotInstalled()
        {
            // IsDesigner has not been read since the constructor's reset, so its first read here
            // sees the new "1".
            Registry.LocalMachine.OpenSubKey(TAM_KEY, true).SetValue("ProductType", "1");
            Assert.False(TAMInstanceManager.IsDesigner);
            // The key is removed and the cache is cleared, so every cached field is read again
            // from a registry with no installation.
            m_installKey.Dispose();
            ResetTAMInstanceManager();
            Assert.False(TAMInstanceManager.IsTaskAssistantInstalled);
            Assert.False(TAMInstanceManager.IsDesigner);
            // With no installation, WaitUntilTALoaded returns false.
            Assert.False(TAMUtilities.WaitUntilTALoaded(m_app));
        }

        [Fact]
        public void KeepsTheHistoryOfTheWorkflowsOpened()
        {
            TAMUtilities.LoadTAWorkflow(m_app, m_strWorkflow);
            // Loading the same workflow twice gives two records, so repeats are not merged.
            TAMUtilities.LoadTAWorkflow(m_app, m_strWorkflow);

            StringCollection history = TAMUtilities.GetTAHistoryCollection(m_app);
            Assert.Equal(2, history.Count);
            // Each record is semicolon-separated: activity text, user name, and then a date-time
            // field that StoresEachRecordInTheJobHistory reads.
            string[] items = history[0].Split(';');
            Assert.Equal("Open workflow Edit roads", items[0]);
            Assert.Equal(Environment.UserName, items[1]);
            // GetTAHistory joins the records with Environment.NewLine and adds no trailing
            // separator.
            Assert.Equal(history[0] + Environment.NewLine + history[1], TAMUtilities.GetTAHistory(m_app));
            Assert.Equal("", TAMUtilities.GetTAHistory(new Application("ArcMap", new MxDocument("other.mxd"), new string[0], m_tam)));
        }

        [Fact]
        public void AnUninitializedTaskAssistantHasNoHistory()
        {
            // A disabled extension makes the Task Assistant count as not initialized.
            m_tam.State = esriExtensionState.esriESDisabled;
            string strError = "Unable to get the Task Assistant history: The Task Assistant is not initialized.";
            // Both history getters throw a plain Exception that prefixes the cause, while
            // LoadTAWorkflow throws the bare message.
            Assert.Equal(strError, Assert.Throws<Exception>(() => TAMUtilities.GetTAHistory(m_app)).Message);
            Assert.Equal(strError, Assert.Throws<Exception>(() => TAMUtilities.GetTAHistoryCollection(m_app)).Message);
            Assert.Equal("The Task Assistant is not initialized.", Assert.Throws<Exception>(() => TAMUtilities.LoadTAWorkflow(m_app, m_strWorkflow)).Message);
        }

        [Fact]
        public void WaitsUntilTheTaskAssistantIsLoaded()
        {
            m_tam.State = esriExtensionState.esriESDisabled;
            // The one-shot timer (period Timeout.Infinite) re-enables the extension after 300 ms
            // on another thread, so WaitUntilTALoaded has to keep checking until the state
            // changes.
            Timer timer = new Timer(state => m_tam.State = esriExtensionState.esriESEnabled, null, 300, Timeout.Infinite);
            Assert.True(TAMUtilities.WaitUntilTALoaded(m_app));
            Assert.Equal(esriExtensionState.esriESEnabled, m_tam.State);
            timer.Dispose();
        }

        [Fact]
        public void StoresTheHistoryAsAnAttachment()
        {
            JTXJob job = new JTXJob(12, "12.mxd", new byte[0]);
            JTXDatabase db = new JTXDatabase("jobs");
            db.ActivityTypes.Add(new JTXActivityType("AddAttachment"));
            // No workflow has been loaded yet, so the history is empty and no attachment is added.
            TAMUtilities.StoreAsAttachment(m_app, job, db);
            Assert.Empty(job.Attachments);

            TAMUtilities.LoadTAWorkflow(m_app, m_strWorkflow);
            string strTemp = Data.TempFolder();
            // TMP points at an empty folder so the temporary history file can be inspected
            // afterwards.
            using (Data.Environment("TMP", strTemp))
            {
                TAMUtilities.StoreAsAttachment(m_app, job, db);
            }

            // The file gets a TAMHistory_ prefix in the temp folder, and its bytes are the UTF-8
            // history text.
            Assert.StartsWith(Path.Combine(strTemp, "TAMHistory_"), job.Attachments[0].FilePath);
            Assert.Equal(TAMUtilities.GetTAHistory(m_app), System.Text.Encoding.UTF8.GetString(job.Attachments[0].Data));
            Assert.Equal("TAM History", job.History[0].Properties.GetProperty("[ATTACHMENT]"));
            Assert.Equal(Path.GetFileName(job.Attachments[0].FilePath), job.History[0].Comment);
            // The temp file is deleted after storing; the folder must be empty for the
            // non-recursive Directory.Delete to succeed.
            Assert.Empty(Directory.GetFiles(strTemp));
            Directory.Delete(strTemp);
        }

        [Fact]
        public void StoresEachRecordInTheJobHistory()
        {
            JTXJob job = new JTXJob(12, "12.mxd", new byte[0]);
            JTXDatabase db = new JTXDatabase("jobs");
            TAMUtilities.LoadTAWorkflow(m_app, m_strWorkflow);
            // With neither activity type defined, the call throws, and the message names both
            // types.
            Assert.Equal("Unable to find the TaskAssistant or Comment activity type.",
                Assert.Throws<Exception>(() => TAMUtilities.StoreInJobHistory(m_app, job, db)).Message);

            // When only Comment exists, records are logged under Comment.
            db.ActivityTypes.Add(new JTXActivityType("Comment"));
            TAMUtilities.StoreInJobHistory(m_app, job, db);
            Assert.Equal("Comment", job.History[0].ActivityType.Name);

            // Once TaskAssistant exists it is used. The second load makes two records, and storing
            // them all adds 2 entries to the 1 already there, giving 3.
            db.ActivityTypes.Add(new JTXActivityType("TaskAssistant"));
            TAMUtilities.LoadTAWorkflow(m_app, m_strWorkflow);
            TAMUtilities.StoreInJobHistory(m_app, job, db);
            Assert.Equal(3, job.History.Count);
            string[] items = TAMUtilities.GetTAHistoryCollection(m_app)[1].Split(';');
            // Entry 2 comes from record 1, whose three fields land in [TAActivity], [TAUser] and
            // [TADateTime].
            IPropertySet pProperties = job.History[2].Properties;
            Assert.Equal("TaskAssistant", job.History[2].ActivityType.Name);
            Assert.Equal(items[0], pProperties.GetProperty("[TAActivity]"));
            Assert.Equal(items[1], pProperties.GetProperty("[TAUser]"));
            Assert.Equal(items[2], pProperties.GetProperty("[TADateTime]"));
        }
    }
}
