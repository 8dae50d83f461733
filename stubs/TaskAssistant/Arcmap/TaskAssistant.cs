// Stand-in for Task Assistant Manager's ArcMap SDK: the interfaces of the Task Assistant window
// that TAMUtilities reflects on, written from what src/ calls.
using System.Collections.Specialized;

namespace Esri.Apf.Apps.TaskAssistantSDK.Arcmap
{
    public interface ITaskAssistantHelper
    {
        bool IsTAInitialized { get; }
    }

    public interface ITaskAssistantForm
    {
        string GetHistoryAsString();
        StringCollection GetHistory();
    }
}

namespace Esri.Apf.Apps.TaskAssistantSDK.ArcGIS
{
    public interface ITaskAssistantControl
    {
        void OpenWorkflow(string strWorkflowPath);
    }
}
