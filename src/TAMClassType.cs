namespace ESRI.ArcGIS.JTX.Utilities
{
    /// <summary>
    /// The Task Assistant Manager assemblies that TAMInstanceManager loads from the TAM bin folder.
    /// </summary>
    public enum TAMClassType
    {
        /// <summary>
        /// Each value needs a file name in TAMInstanceManager.TAMClassTypeToString.
        /// </summary>
        SDK_ARCGIS_COMMANDPARAMS,
        SDK_ARCGIS_COMMON,
        SDK_ARCMAP,
        SDK_ARCMAP_DOCKABLEWINDOW,
        SDK_ARCMAP_STEPEXECUTION,
        SDK_STEPDESIGNER,
        SDK_STEPINFO,
        SDK_TASKASSISTANTCONTROL
    }
}
