using System;
using System.IO;
using System.Reflection;
using DialogResult = System.Windows.Forms.DialogResult;
using Form = System.Windows.Forms.Form;
using Timer = System.Windows.Forms.Timer;
using Microsoft.Win32;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using Xunit;

namespace ESRI.ArcGIS.JTX.Utilities.Tests
{
    public class ArcMapTests
    {
        private const string WMX_EXT = "{2B5D6C5E-6F3A-4B8E-9D8A-3E5D8C4A1B2F}";
        /// <summary>
        /// The same CLSID that the Task Assistant dock window looks up to decide whether the Task
        /// Assistant is initialized.
        /// </summary>
        private const string TAM_EXT = "{A9B14990-7D97-4fd6-9717-7017700F386E}";

        private readonly Extension m_wmx = new Extension("Workflow Manager", WMX_EXT, esriExtensionState.esriESDisabled);
        private readonly Extension m_tam = new Extension("Task Assistant Manager", TAM_EXT, esriExtensionState.esriESEnabled);
        private readonly MxDocument m_document = new MxDocument(Path.Combine(Path.GetTempPath(), "job12.mxd"));
        private readonly Application m_app;

        public ArcMapTests()
        {
            // The Templates list is "Normal.mxt" followed by the document's file.
            // FindExtensionByCLSID finds the two extensions only by their CLSIDs.
            m_app = new Application("ArcMap", m_document, new[] { "Normal.mxt" }, m_wmx, m_tam);
        }

        [Fact]
        public void TurnsAnExtensionOnAndOff()
        {
            string strKey = @"Software\ESRI\Desktop10.1\ArcMap\Extensions";
            using (Data.RegistryKey(Registry.CurrentUser, strKey))
            {
                Assert.True(JTXUtilities.SetExtensionState(m_app, WMX_EXT, esriExtensionState.esriESEnabled));
                Assert.Equal(esriExtensionState.esriESEnabled, m_wmx.State);
                // The registry holds the enum's number: esriESEnabled is 1.
                Assert.Equal(1, Registry.CurrentUser.OpenSubKey(strKey).GetValue(WMX_EXT));
                // Asking for the state the extension is already in is expected to return false.
                Assert.False(JTXUtilities.SetExtensionState(m_app, WMX_EXT, esriExtensionState.esriESEnabled));

                Assert.True(TAMUtilities.SetTAMExtensionState(m_app, esriExtensionState.esriESDisabled));
                Assert.Equal(esriExtensionState.esriESDisabled, m_tam.State);
                // esriESDisabled is stored as 2.
                Assert.Equal(2, Registry.CurrentUser.OpenSubKey(strKey).GetValue(TAM_EXT));
            }
            // Runs after the using block ends, and the state change is still expected to succeed
            // and reach the extension object.
            Assert.True(JTXUtilities.SetExtensionState(m_app, WMX_EXT, esriExtensionState.esriESDisabled));
            Assert.Equal(esriExtensionState.esriESDisabled, m_wmx.State);
        }

        [Fact]
        public void AnExtensionTheApplicationLacksIsAnError()
        {
            // Assert.Throws needs exactly System.Exception; a subclass such as COMException would
            // fail the test.
            Exception ex = Assert.Throws<Exception>(() =>
                JTXUtilities.SetExtensionState(m_app, "{00000000-0000-0000-0000-000000000001}", esriExtensionState.esriESEnabled));
            Assert.Equal("Unable to change the state of the extension.", ex.Message);
        }

        [Fact]
        public void FindsTheTaskAssistantExtension()
        {
            Assert.Same(m_tam, TAMUtilities.GetTAMExtension(m_app));
            // An application that has only the Workflow Manager extension yields null instead of
            // an exception.
            Assert.Null(TAMUtilities.GetTAMExtension(new Application("ArcMap", m_document, new string[0], m_wmx)));
        }

        // answers the message box that SaveMXD shows, and gives its text
        private string Answer(DialogResult answer, Func<int> save, out int nResult)
        {
            string strText = null;
            // A WinForms timer ticks only while a message loop runs, which here is the one the
            // modal box starts. If save() shows no box, strText stays null.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in System.Windows.Forms.Application.OpenForms)
                {
                    // Finds the box by its caption, which is the application's Name.
                    if (form.Text == "ArcMap")
                    {
                        timer.Stop();
                        // Reads the box's text from a non-public field by reflection, so this
                        // depends on how that message box form is built.
                        FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                        strText = (string)text.GetValue(form);
                        // Setting DialogResult closes the modal form, so save() continues with
                        // that answer.
                        form.DialogResult = answer;
                        break;
                    }
                }
            };
            timer.Start();
            nResult = save();
            timer.Dispose();
            return strText;
        }

        [Fact]
        public void AsksToSaveADirtyMapDocument()
        {
            int nResult;
            m_document.Dirty = true;
            // Yes gives 0, saves to the document's own file and leaves it clean.
            Assert.Equal("Save changes to job12.mxd?", Answer(DialogResult.Yes, () => MXDUtilities.SaveMXD(m_app), out nResult));
            Assert.Equal(0, nResult);
            Assert.False(m_document.Dirty);
            Assert.True(File.Exists(m_document.FileName));

            m_document.Dirty = true;
            Answer(DialogResult.No, () => MXDUtilities.SaveMXD(m_app), out nResult);
            // No gives 1, and the document is expected to end up clean even though nothing was
            // saved.
            Assert.Equal(1, nResult);
            Assert.False(m_document.Dirty);

            m_document.Dirty = true;
            Answer(DialogResult.Cancel, () => MXDUtilities.SaveMXD(m_app), out nResult);
            // Cancel gives -1 and keeps the document dirty.
            Assert.Equal(-1, nResult);
            Assert.True(m_document.Dirty);

            m_document.Dirty = false;
            // A clean document is expected to give 0 without any box: this call has no Answer
            // wrapper, so a box shown here would get no reply.
            Assert.Equal(0, MXDUtilities.SaveMXD(m_app));
        }
    }
}
