// Stand-in for Task Assistant Manager's ArcMap dockable window, written from what src/ calls.
// The Task Assistant of an application is initialized while that application's TAM extension is
// enabled; each workflow it opens adds a record "activity;user;date time" to that application's history.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Runtime.CompilerServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using Esri.Apf.Apps.TaskAssistantSDK.ArcGIS;

namespace Esri.Apf.Apps.TaskAssistantSDK.Arcmap
{
    public class TaskAssistantDockWinHelper : ITaskAssistantHelper, ITaskAssistantForm, ITaskAssistantControl
    {
        private const string TAM_EXT_CLSID = "{A9B14990-7D97-4fd6-9717-7017700F386E}";
        private static readonly ConditionalWeakTable<IApplication, StringCollection> s_histories =
            new ConditionalWeakTable<IApplication, StringCollection>();

        private readonly IApplication m_app;

        public TaskAssistantDockWinHelper(IApplication app)
        {
            m_app = app;
        }

        public bool IsTAInitialized
        {
            get
            {
                UID uid = new UIDClass();
                uid.Value = TAM_EXT_CLSID;
                IExtensionConfig config = m_app.FindExtensionByCLSID(uid) as IExtensionConfig;
                return config != null && config.State == esriExtensionState.esriESEnabled;
            }
        }

        private StringCollection History
        {
            get { return s_histories.GetOrCreateValue(m_app); }
        }

        public string GetHistoryAsString()
        {
            string[] records = new string[History.Count];
            History.CopyTo(records, 0);
            return String.Join(Environment.NewLine, records);
        }

        public StringCollection GetHistory()
        {
            StringCollection copy = new StringCollection();
            foreach (string record in History)
            {
                copy.Add(record);
            }
            return copy;
        }

        public void OpenWorkflow(string strWorkflowPath)
        {
            if (!File.Exists(strWorkflowPath))
            {
                throw new FileNotFoundException("Workflow not found", strWorkflowPath);
            }
            History.Add(String.Format("Open workflow {0};{1};{2:yyyy-MM-dd HH:mm:ss}",
                Path.GetFileNameWithoutExtension(strWorkflowPath), Environment.UserName, DateTime.Now));
        }
    }
}
