/*
 * Repoints the data sources of an ArcGIS map's layers and standalone tables to another geodatabase
 * workspace, and offers a save prompt for the open map document. RepointSource either hands the
 * whole map to ChangeDatabaseVersion when only the version should change, or walks every layer and
 * table and calls RepointLayer or RepointTable on each. Each per-item step compares the item's
 * current connection properties with the target's through IsSameConnection. That comparison yields
 * a bit mask of workspace, user and version differences. The mask plus the caller's flags decide
 * whether the item is reopened by its own name, reopened under a name found through a shared
 * DatasetCache, or left alone. GetVersionFromMap uses the same comparison to find the version the
 * map is on now, and every step logs through the supplied job database.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.JTX.Utilities.InternalClasses;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.GeoDatabaseExtensions;

namespace ESRI.ArcGIS.JTX.Utilities
{
    /// <summary>
    /// Utility functions to browse and modify the contents of a map document.
    /// </summary>
    public static class MXDUtilities
    {
        #region "Constants"

        /// <summary>Connection issue flags</summary>
        private const int MXDCONN_EXCEPTION_NONE=0;
        /// <summary>Connection issue flags</summary>
        private const int MXDCONN_EXCEPTION_USER=1;
        /// <summary>Connection issue flags</summary>
        private const int MXDCONN_EXCEPTION_VERSION=2;
        /// <summary>Connection issue flags</summary>
        private const int MXDCONN_EXCEPTION_WORKSPACE=4;
        #endregion

        #region Public methods
        /// <summary>
        /// Returns true when the property is absent from both dictionaries, or present in both with
        /// equal values under string ==; a property present on only one side counts as a mismatch.
        /// Example: src {USER=a} and dest {} give false; both lacking USER gives true; both holding
        /// USER=a gives true.
        /// </summary>
        private static bool MatchProperty(Dictionary<string, string> srcDict, Dictionary<string, string> destDict, string strProp)
        {
            if ((!srcDict.ContainsKey(strProp)) && (!destDict.ContainsKey(strProp)))
            {
                return true;
            }
            else if (srcDict.ContainsKey(strProp) && destDict.ContainsKey(strProp) && srcDict[strProp] == destDict[strProp])
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Flattens the dictionary into key=value pairs in enumeration order for log text. Every
        /// pair, the last included, is followed by a comma and space, and an empty dictionary
        /// yields an empty string. Example: {SERVER=s, USER=u} becomes "SERVER=s, USER=u, ".
        /// </summary>
        private static string SerializeDictionary(Dictionary<string, string> srcDict)
        {
            StringBuilder strBuilder = new StringBuilder();
            foreach (KeyValuePair<string, string> kvp in srcDict)
            {
                strBuilder.Append(kvp.Key);
                strBuilder.Append("=");
                strBuilder.Append(kvp.Value);
                strBuilder.Append(", ");
            }

            return strBuilder.ToString();
        }

        /// <summary>
        /// Compares two connection property sets and reports the differences as a bit mask in
        /// iExceptions: 4 for a different workspace, 1 when authentication mode or user differs, 2
        /// when the version differs. Flags combine with OR, so 3 means same workspace but another
        /// user and another version, and 0 means every checked property matches. The result comes
        /// back through the out parameter, not a return value.
        /// </summary>
        private static void IsSameConnection(IJTXDatabase ipDatabase, IPropertySet srcPropSet, IPropertySet destPropSet, out int iExceptions)
        {
            // Both property sets become string dictionaries so that MatchProperty can test
            // presence and equality by key.
            Dictionary<string, string> srcDict = SystemUtilities.PropertySetToDictionary(srcPropSet);
            Dictionary<string, string> destDict = SystemUtilities.PropertySetToDictionary(destPropSet);
            iExceptions=0; // None
            string strMessage = String.Format("Checking IsSameConnection with SourceConnection: {0} AND DestConnection: {1}", 
                SerializeDictionary(srcDict), SerializeDictionary(destDict));
            ipDatabase.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, strMessage);

            // Must be a workspace-level issue
            if (srcDict.ContainsKey(Constants.PROPERTY_DBCLIENT) && destDict.ContainsKey(Constants.PROPERTY_DBCLIENT))
            {
                // When both sides carry the DB client property, the workspace is identified by
                // client, connection and database. If either side lacks it, the else branch
                // compares server, instance and database instead. Example: two sides with the same
                // client, connection and database leave the workspace bit clear even if their
                // server values differ, because server is only compared in the other branch.
                if (!MatchProperty(srcDict, destDict,Constants.PROPERTY_DBCLIENT) ||        
                    !MatchProperty(srcDict, destDict,Constants.PROPERTY_DBCONN) ||
                    !MatchProperty(srcDict, destDict,Constants.PROPERTY_DATABASE))
                {
                    iExceptions|=MXDCONN_EXCEPTION_WORKSPACE;
                }
            }
            else if (!MatchProperty(srcDict, destDict, Constants.PROPERTY_SERVER) ||
                    !MatchProperty(srcDict, destDict, Constants.PROPERTY_INSTANCE) ||
                    !MatchProperty(srcDict, destDict, Constants.PROPERTY_DATABASE))
            {
                iExceptions|=MXDCONN_EXCEPTION_WORKSPACE;
            }

            // The user bit is set independently of the workspace result, so a different database
            // reached with a different user yields 4 | 1 = 5.
            if (!MatchProperty(srcDict, destDict,Constants.PROPERTY_AUTHMODE) || !MatchProperty(srcDict, destDict,Constants.PROPERTY_USER))
            {
                iExceptions|=MXDCONN_EXCEPTION_USER;
            }

            // A version property missing on both sides counts as matching, so two connections
            // without any version property never set this bit.
            if (!MatchProperty(srcDict, destDict,Constants.PROPERTY_VERSION))
            {
                iExceptions|=MXDCONN_EXCEPTION_VERSION;
            }

            ipDatabase.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "IsSameConnection returing with Exceptions = " + iExceptions);
        }
        
        /// <summary>
        /// Repoints the layers and tables of a map to the given workspace without firing map events.
        /// </summary>
        public static bool RepointSource(IJTXDatabase2 database, 
                                        IWorkspace newWS, 
                                        IMap map, 
                                        bool bChangeVersion, 
                                        bool bSwitchDataWorkspace,
                                        bool bChangeUser)
        {
            // Delegates to the full overload with bFireEvents false, so the map receives no change
            // notifications for reopened feature classes or tables.
            return RepointSource(database, newWS, map, bChangeVersion, bSwitchDataWorkspace, bChangeUser, false);
        }

        /// <summary>
        /// Repoints the layers and tables of a map to the given workspace.
        /// </summary>
        public static bool RepointSource(IJTXDatabase2 database,
                                        IWorkspace newWS,
                                        IMap map,
                                        bool bChangeVersion,
                                        bool bSwitchDataWorkspace,
                                        bool bChangeUser,
                                        bool bFireEvents)
        {
            database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Entering RepointSourceToCurrentVersion...");

            // When the user is not to change, the whole map is switched between versions in one
            // ChangeDatabaseVersion call instead of reopening each source. The outcome of this
            // branch depends only on newWS and the map.
            if (!bChangeUser)
            {
                database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Performing version repoint only");

                IChangeDatabaseVersion changeVersion = new ChangeDatabaseVersionClass();

                // Only a versioned target workspace can supply a destination version; any other
                // workspace ends the call with false and leaves the map untouched.
                IVersionedWorkspace pVWS = newWS as IVersionedWorkspace;
                if (pVWS == null)
                {
                    database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Workspace is not a version workspace, not repointing");
                    return false;
                }

                // The origin version comes from the first layer or table whose connection differs
                // from the target only by version. If none does, this branch has no version to
                // swap from, so it returns false.
                IVersion origVersion = GetVersionFromMap(database, map, newWS);
                if (origVersion == null)
                {
                    database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Could not determine origin version, not repointing");
                    return false;
                }

                database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Finding destination version");
                string destVersion = null;
                try
                {
                    // A COMException, as when reading a property the set does not hold, is
                    // swallowed so that destVersion stays null and the default version is used
                    // below.
                    destVersion = newWS.ConnectionProperties.GetProperty("VERSION").ToString();
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                }
                
                IVersion newVersion;

                // A target connection that names no version means the workspace's default version
                // is the destination; otherwise the named version is looked up with FindVersion.
                if (String.IsNullOrEmpty(destVersion))
                {
                    newVersion = pVWS.DefaultVersion;
                }
                else
                {
                    newVersion = pVWS.FindVersion(destVersion);
                }

                database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, 
                    String.Format("About to repoint layers from {0} to {1}", origVersion.VersionName, newVersion.VersionName));

                // Switches the map's sources that use origVersion over to newVersion in a single
                // call, instead of layer by layer.
                changeVersion.Execute(origVersion, newVersion, (IBasicMap)map);
                database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Done repointing layer");

                // True here means the swap was issued; failures inside Execute surface as
                // exceptions, not as false.
                return true;
            }

            database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Getting workspace connection properties...");

            // The target's connection properties are the reference that every layer and table
            // below is compared against.
            IPropertySet srcWSPropSet = newWS.ConnectionProperties;
            // newFeatureWS is null if the target is not a feature workspace. It is only used when
            // a layer or table turns out to need reopening.
            IFeatureWorkspace newFeatureWS = newWS as IFeatureWorkspace;


            // Get a dataset cache
            DatasetCache datasetCache = new DatasetCache(newWS, bSwitchDataWorkspace);

            // Walk through layers
            int layerCount = map.LayerCount;
            // From here on, each layer and table is examined on its own against the target
            // connection.
            database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, String.Format("Map has {0} layers", layerCount.ToString()));
            if (layerCount > 0)
            {
                ILayer pLayer;
                database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Looping through map document's layers...");
                // Only top-level layers are visited here; group layers are expanded recursively
                // inside RepointLayer.
                for (int i = 0; i < layerCount; i++)
                {
                    pLayer = map.get_Layer(i);

                    // Exclude workspace extents
                    string[] parts = pLayer.Name.Split('.');
                    // The name is split on dots and only its last segment is compared, so an
                    // owner-qualified name such as "OWNER.NAME" is tested as "NAME". A name
                    // without dots is compared whole, since Split returns at least one element. A
                    // layer whose last segment equals Constants.FEATCLASS_AOI is left as it is.
                    if (parts.Length > 0 && parts[parts.Length-1] != Constants.FEATCLASS_AOI)
                    {
                        database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, String.Format("Repointing layer {0}...", pLayer.Name));
                        // Every layer and table call receives the same datasetCache built above,
                        // so all cache lookups for this map go through one instance.
                        RepointLayer(database, datasetCache, pLayer, newFeatureWS, srcWSPropSet, bChangeVersion, bChangeUser, map, bFireEvents);
                        database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, String.Format("Finished repointing layer {0}...", pLayer.Name));
                    }
                }
            }

            // Standalone tables are not layers, so they are reached through the map's
            // IStandaloneTableCollection and repointed after all layers.
            IStandaloneTableCollection pSTC = map as IStandaloneTableCollection;
            int tableCount = pSTC.StandaloneTableCount;
            database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Looping through standalone tables...");
            for (int i = 0; i < tableCount; i++)
            {
                IStandaloneTable standaloneTable = pSTC.get_StandaloneTable(i);
                database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, String.Format("Repointing table {0}...", standaloneTable.Name));
                // Tables get the same flags and cache as layers, so the same difference rules
                // apply to both.
                RepointTable(database, datasetCache, standaloneTable, newFeatureWS, srcWSPropSet, bChangeVersion, bChangeUser, map, bFireEvents);
            }

            // The cache is dumped only when the configured log level is at least DEBUG, so its
            // enumeration is skipped otherwise.
            if (JTXUtilities.GetJTXLogLevel() >= Constants.JTX_LOGLEVEL_DEBUG)
            {
                LogDatasetCache(database, datasetCache);
            }

            // The per-item path returns true even when single layers or tables could not be
            // reopened; such failures show only in the log and in the items' data state.
            return true;
        }

        /// <summary>
        /// Logs the contents of the dataset cache
        /// </summary>
        /// <param name="database">the IJTXDatabase to use for logging</param>
        /// <param name="datasetCache">the DatasetCache to log</param>
        private static void LogDatasetCache(IJTXDatabase database, DatasetCache datasetCache)
        {
            database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "About to output dataset cache");
            // The cache exposes its content as one string-to-string map per dataset type. Each
            // type gets a "---TypeName---" header line, followed by one "key, value" line per
            // entry.
            Dictionary<esriDatasetType, Dictionary<string, string>> dict = datasetCache.GetDictionary();
            foreach (KeyValuePair<esriDatasetType, Dictionary<string, string>> datasetPair in dict)
            {
                database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, 
                    String.Format("---{0}---", Enum.GetName(typeof(esriDatasetType), datasetPair.Key)));
                foreach (KeyValuePair<string, string> kvp in datasetPair.Value)
                {
                    database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, String.Format("{0}, {1}", kvp.Key, kvp.Value));
                }    
            }
            database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "End of dataset cache");
        }

        /// <summary>
        /// Iterates through the layers and tables until a remote database owner layer is found.
        /// If the layer is found, then the method returns the version of that layer's workspace.
        /// </summary>
        private static IVersion GetVersionFromMap(IJTXDatabase2 database, IMap map, IWorkspace newWS)
        {
            // Loop through layers and find the original database owner
            IWorkspace origWS = null;
            // origVersion stays null unless a layer or table reveals a version-only difference
            // from newWS.
            IVersion origVersion = null;
            if (map.LayerCount > 0)
            {
                database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Looping through map document's layers to find origin version...");
                // Stops at the first top-level layer, searched depth-first through its groups,
                // whose workspace differs from the target only in version. LayerCount is read
                // again on each pass.
                for (int i = 0; i < map.LayerCount; i++)
                {
                    ILayer pLayer = map.get_Layer(i);
                    origWS = FindOriginWorkspace(database, pLayer, newWS.ConnectionProperties);
                    if (origWS != null)
                    {
                        break;
                    }
                }
            }

            // Loop through tables and find the orignal database owner
            if (origWS == null)
            {
                // Tables are searched only when no layer qualified, so a matching layer always
                // takes precedence over a matching table.
                IStandaloneTableCollection pSTC = map as IStandaloneTableCollection;
                int tableCount = pSTC.StandaloneTableCount;
                database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Looping through standalone tables to find origin version...");
                for (int i = 0; i < tableCount; i++)
                {
                    IStandaloneTable standaloneTable = pSTC.get_StandaloneTable(i);
                    database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, String.Format("Repointing table {0}...", standaloneTable.Name));
                    IDataset origDataset = standaloneTable.Table as IDataset;
                    // HasVersionException returns false for a null dataset, so tables without a
                    // data source are passed over.
                    if (HasVersionException(database, origDataset, newWS.ConnectionProperties))
                    {
                        origWS = origDataset.Workspace;
                        // The first qualifying table ends the search; its workspace supplies the
                        // version.
                        break;
                    }
                }
            }

            if (origWS != null)
            {
                database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Found origin workspace");
                // The workspace object itself is cast to IVersion to read its version name.
                origVersion = origWS as IVersion;
                database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Origin workspace is using version " + origVersion.VersionName);
            }

            return origVersion;
        }

        /// <summary>
        /// Returns the workspace of the first dataset under this layer whose connection differs
        /// from pPropSet only in version, or null. Group layers are searched child by child, and
        /// recursion stops at the first hit. Basemap groups return null without looking inside.
        /// Feature, topology and cadastral fabric layers contribute their dataset; any other layer
        /// type leaves origDataset null and yields null.
        /// </summary>
        private static IWorkspace FindOriginWorkspace(IJTXDatabase database, ILayer layer, IPropertySet pPropSet)
        {
            IDataset origDataset=null;
            
            // IGroupLayer is tested before the leaf types, and a group that is also a basemap
            // layer is skipped as a whole.
            if (layer is IGroupLayer)
            {
                if (layer is IBasemapLayer)
                {
                    database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, 
                        "Group layer " + layer.Name + " is also a basemap layer");
                    return null;

                }
                database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Recusively handling composite layer...");
                ICompositeLayer pGroupLayer = layer as ICompositeLayer;
                int groupLayerCount = pGroupLayer.Count;
                for (int i = 0; i < groupLayerCount; i++)
                {
                    ILayer pGroupChild = pGroupLayer.get_Layer(i);
                    // Recursion reaches nested groups to any depth; the first non-null workspace
                    // found below is passed straight up.
                    IWorkspace origWorkspace = FindOriginWorkspace(database, pGroupChild, pPropSet);
                    if (origWorkspace != null)
                    {
                        return origWorkspace;
                    }
                }

                return null;
            }
            else if (layer is IFeatureLayer)
            {
                database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Layer is feature layer...");
                IFeatureLayer pFeatLayer = layer as IFeatureLayer;
                origDataset = pFeatLayer.FeatureClass as IDataset;
            }
            else if (layer is ITopologyLayer)
            {
                database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Layer is topology...");
                ITopologyLayer pTopologyLayer = layer as ITopologyLayer;
                origDataset = pTopologyLayer.Topology as IDataset;
            }
            else if (layer is ICadastralFabricLayer)
            {
                database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Layer is cadastral fabric...");
                ICadastralFabricLayer pCadFabricLayer = layer as ICadastralFabricLayer;
                origDataset = pCadFabricLayer.CadastralFabric as IDataset;
            }

            // origDataset is null here when the layer matched none of the supported types or has
            // no data source.
            if (origDataset != null && HasVersionException(database, origDataset, pPropSet))
            {
                return origDataset.Workspace;
            }

            return null;
        }

        /// <summary>
        /// True only when the dataset lives in a remote database workspace and IsSameConnection
        /// reports exactly the version bit, mask 2. Example: mask 3 (version plus user) gives
        /// false, as do 0 and any mask that includes the workspace bit.
        /// </summary>
        private static bool HasVersionException(IJTXDatabase database, IDataset origDataset, IPropertySet pNewPropSet)
        {
            database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Extracting out feature class and original dataset workspace...");
            if (origDataset == null)
            {
                database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Dataset is null...");
                return false;
            }

            IWorkspace origWS = origDataset.Workspace;
            // Local and file-based workspaces are never candidates for a version swap.
            if (origWS == null || origWS.Type != esriWorkspaceType.esriRemoteDatabaseWorkspace)
            {
                database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Ignoring this feature layer because it not from a remote workspace...");
                return false;
            }
            database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "It's a remote workspace...");

            IPropertySet origWSPropSet = origWS.ConnectionProperties;
            int connExceptions=0;
            IsSameConnection(database, origWSPropSet, pNewPropSet, out connExceptions);

            // Equality with 2, not a bit test, is what excludes connections that also differ by
            // user or workspace.
            if (connExceptions == MXDCONN_EXCEPTION_VERSION)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Repoints one layer, recursing into groups, based on the difference mask between the
        /// layer's workspace and newWSPropSet. Without a workspace difference, the dataset is
        /// reopened by its own name in newFeatureWS when the user or version differs and the
        /// matching flag is set. With a workspace difference, the new name comes from datasetCache
        /// and neither flag is consulted. Layers that are not group, feature, topology or cadastral
        /// fabric layers pass through unchanged.
        /// </summary>
        private static void RepointLayer(IJTXDatabase database, 
                                        DatasetCache datasetCache, 
                                        ILayer layer, 
                                        IFeatureWorkspace newFeatureWS, 
                                        IPropertySet newWSPropSet, 
                                        bool bChangeVersion,
                                        bool bChangeUser,
                                        IMap pMap,
                                        bool bFireEvents)
        {
            database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Entering RepointLayer for " + layer.Name);
            if (layer is IGroupLayer)
            {
                // Basemap group layers are left untouched, children included.
                if (layer is IBasemapLayer)
                {
                    database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, 
                        "Group layer " + layer.Name + " is also a basemap layer");
                    return;
                }
                database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Recusively handling composite layer...");
                ICompositeLayer pGroupLayer = layer as ICompositeLayer;
                int groupLayerCount = pGroupLayer.Count;
                // Each child is handled on its own; a child that cannot be reopened does not stop
                // the rest.
                for (int i = 0; i < groupLayerCount; i++)
                {
                    ILayer pGroupChild = pGroupLayer.get_Layer(i);
                    RepointLayer(database, datasetCache, pGroupChild, newFeatureWS, newWSPropSet, bChangeVersion, bChangeUser, pMap, bFireEvents);
                }
            }
            else if (layer is IFeatureLayer)
            {
                database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Layer is feature layer...");
                IFeatureLayer pFeatLayer = layer as IFeatureLayer;
                // A layer with a broken data source has no FeatureClass and is skipped.
                if (pFeatLayer.FeatureClass == null)
                {
                    database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Feature layer's FeatureClass is null...");
                    return;
                }

                database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Extracting out feature class and original dataset workspace...");
                IDataset origDataset = pFeatLayer.FeatureClass as IDataset;
                if (origDataset == null)
                {
                    database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Feature layer's dataset is null...");
                    return;
                }

                IWorkspace origWS = origDataset.Workspace;
                // Only layers from remote database workspaces can be repointed; all others return
                // early.
                if (origWS == null || origWS.Type != esriWorkspaceType.esriRemoteDatabaseWorkspace)
                {
                    database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Ignoring this feature layer because it not from a remote workspace...");
                    return;
                }
                database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "It's a remote workspace...");

                IPropertySet origWSPropSet = origWS.ConnectionProperties;
                object propertyNames;
                object propertyValues;

                // Only the property names are needed for the historical check; the values are
                // discarded.
                origWSPropSet.GetAllProperties(out propertyNames,out propertyValues);
                string[] propNames = (string[])propertyNames;

                // A connection holding a historical timestamp or historical name property points
                // at a historical state, and such layers are kept as they are. The loop runs from
                // the end, but any match returns, so the direction does not change the result.
                for (int i = propNames.Length-1; i>=0; i--)
                {
                    if (propNames[i]==Constants.PROPERTY_HISTORICAL_TIMESTAMP || propNames[i]==Constants.PROPERTY_HISTORICAL_NAME)
                    {
                        database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Ignoring this feature layer because it is from a historical workspace...");
                        return;
                    }
                }

                int connExceptions=0;
                // The mask drives everything that follows: 0 means nothing to do, the workspace
                // bit means a cache lookup, and otherwise only user or version changes.
                IsSameConnection(database, origWSPropSet, newWSPropSet, out connExceptions);

                // Mask 0 means same workspace, user and version, so the layer already points at
                // the target.
                if (connExceptions == MXDCONN_EXCEPTION_NONE)
                {
                    database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "No need to repoint this feature layer...");
                    return;
                }

                // No workspace bit means the dataset should exist under the same name in the
                // target, and only the user and/or version differ.
                if ((connExceptions & MXDCONN_EXCEPTION_WORKSPACE)!=MXDCONN_EXCEPTION_WORKSPACE)
                // If different versions/users
                {
                    // Reopens only when a differing aspect is one the caller allowed to change.
                    // Example: mask 2 (version) with bChangeVersion true reopens; mask 2 with only
                    // bChangeUser true does not; mask 3 reopens if either flag is true.
                    if ((bChangeUser && ((connExceptions & MXDCONN_EXCEPTION_USER)==MXDCONN_EXCEPTION_USER)) || 
                        (bChangeVersion && ((connExceptions & MXDCONN_EXCEPTION_VERSION)==MXDCONN_EXCEPTION_VERSION)))
                    {
                        database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, 
                            "Repointing feature layer to the new user or version...");

                        IFeatureClass newFeatClass = null;
                        try
                        {
                            // The class is looked up by the dataset's name from the old
                            // connection. Any exception is logged and leaves newFeatClass null.
                            newFeatClass = newFeatureWS.OpenFeatureClass(origDataset.Name);
                        }
                        catch (Exception ex)
                        {
                            database.LogMessage(Constants.JTX_LOGLEVEL_ERROR, Constants.JTX_LOGLEVEL_HIGH, "Could not open feature class: " + ex.Message);
                        }

                        if (newFeatClass != null)
                        {
                            pFeatLayer.FeatureClass = newFeatClass;
                        }
                        else
                        {
                            // When the class cannot be opened, the layer is disconnected. If that
                            // fails, because the layer lacks IDataLayer2 or Disconnect throws, its
                            // FeatureClass is cleared instead, so it does not keep reading from
                            // the old connection.
                            if (!DisconnectLayer(pFeatLayer as IDataLayer2))
                            {
                                pFeatLayer.FeatureClass = null;
                            }
                        }

                    
                        // The event carries the old feature class and the new one, which is null
                        // when reopening failed; it is raised only when the caller asked for
                        // events.
                        if (bFireEvents)
                        {
                            IMapAdmin2 mapAdmin = (IMapAdmin2)pMap;

                            database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_LOW, "Firing ChangeFeatureClass event");
                            mapAdmin.FireChangeFeatureClass(origDataset as IFeatureClass, newFeatClass);
                            database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_LOW, "Done firing event");
                        }
                    }
                    else
                    {
                        database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, 
                            "You selected the NoChangeVersion LaunchArcMap argument...");
                    }
                    // Every outcome of the same-workspace case ends here, so the cache branch
                    // below runs only for workspace differences.
                    return;
                }
                else
                {
                    // For a workspace difference, the cache is asked whether origWS's dataset of
                    // this name and type has a counterpart in the target. Its name comes back
                    // through newDatasetName.
                    string newDatasetName = "";
                    database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Checking whether or not the dataset exists in the dataset cache...");

                    // If the cache has no match, the layer stays on its original source, and
                    // nothing is logged as an error.
                    if (datasetCache.DatasetExists(origWS, origDataset.Name, origDataset.Type, out newDatasetName))
                    {
                        database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Dataset exists in the cache");

                        database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Opening the dataset as a feature class...");
                        IFeatureClass newFeatClass = null;
                        try
                        {
                            // The name from the cache, not the original name, is opened, because
                            // the dataset may be named differently in the new workspace.
                            newFeatClass = newFeatureWS.OpenFeatureClass(newDatasetName);
                        }
                        catch (Exception ex)
                        {
                            database.LogMessage(Constants.JTX_LOGLEVEL_ERROR, Constants.JTX_LOGLEVEL_HIGH, "Could not open feature class: " + ex.Message);
                        }

                        database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Repointing feature class...");
                        if (newFeatClass != null)
                        {
                            pFeatLayer.FeatureClass = newFeatClass;
                        }
                        else
                        {
                            if (!DisconnectLayer(pFeatLayer as IDataLayer2))
                            {
                                pFeatLayer.FeatureClass = null;
                            }
                        }
                        
                        // The layer is renamed only if it still carries its dataset's name,
                        // compared case-insensitively, so names a user chose survive. Example: a
                        // layer named "OWNER.ROADS" over dataset "owner.roads" that reopens as
                        // "NEWOWNER.ROADS" takes that new name.
                        if (newFeatClass != null && pFeatLayer.Name.ToUpper() == origDataset.Name.ToUpper())
                        {
                            pFeatLayer.Name = ((IDataset)newFeatClass).Name;
                        }

                        if (bFireEvents)
                        {
                            IMapAdmin2 mapAdmin = (IMapAdmin2)pMap;

                            database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_LOW, "Firing ChangeFeatureClass event");
                            mapAdmin.FireChangeFeatureClass(origDataset as IFeatureClass, newFeatClass);
                            database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_LOW, "Done firing event");
                        }
                    }

                    return;
                }
            }
            else if (layer is ITopologyLayer)
            {
                // Repoint Topology layer
                // Get Workspace for TopologyLayer
                database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Layer is topology layer...");
                ITopologyLayer pTopologyLayer = layer as ITopologyLayer;


                // The as-cast cannot give null after the type test, so the guard that matters is a
                // missing topology.
                if (pTopologyLayer == null || pTopologyLayer.Topology == null)
                {
                    database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Ignoring Topology layer because the topology is null...");
                    return;
                }

                IDataset origDataset = pTopologyLayer.Topology as IDataset;
                if (origDataset == null)
                {
                    database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Topology layer's dataset is null...");
                    return;
                }

                IWorkspace origWS = origDataset.Workspace;
                // Besides being remote, the origin workspace must support ITopologyWorkspace for
                // the layer to be considered.
                if (origWS == null || origWS.Type != esriWorkspaceType.esriRemoteDatabaseWorkspace || !(origWS is ITopologyWorkspace))
                {
                    database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Topology layer is not from a remote topology workspace...");
                    return;
                }

                // Need to avoid repointing topologies with history from old database
                IPropertySet origWSPropSet = origWS.ConnectionProperties;
                object propertyNames;
                object propertyValues;

                origWSPropSet.GetAllProperties(out propertyNames,out propertyValues);
                string[] propNames = (string[])propertyNames;

                // Topologies from a historical state are skipped by the same property-name check
                // as feature layers.
                for (int i = propNames.Length-1; i>=0; i--)
                {
                    if (propNames[i]==Constants.PROPERTY_HISTORICAL_TIMESTAMP || propNames[i]==Constants.PROPERTY_HISTORICAL_NAME)
                    {
                        database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Ignoring this feature layer because it is from a historical workspace...");
                        return;
                    }
                }

                int connExceptions=0;
                IsSameConnection(database, origWSPropSet, newWSPropSet, out connExceptions);

                // Mask 0: the topology already comes from the target connection.
                if (connExceptions == MXDCONN_EXCEPTION_NONE)
                {
                    database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "No need to repoint this topology layer...");
                    return;
                }

                if ((connExceptions & MXDCONN_EXCEPTION_WORKSPACE)!=MXDCONN_EXCEPTION_WORKSPACE)
                {
                    // If version/user is different
                    if ((bChangeUser && ((connExceptions & MXDCONN_EXCEPTION_USER)==MXDCONN_EXCEPTION_USER)) || 
                        (bChangeVersion && ((connExceptions & MXDCONN_EXCEPTION_VERSION)==MXDCONN_EXCEPTION_VERSION)))
                    {
                        database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, 
                            "Repointing topology layer to the new user or version...");

                        // if the topology exists
                        ITopologyWorkspace topWS = (ITopologyWorkspace)newFeatureWS;
                        // topWS comes from a direct cast of the target, so a target without
                        // ITopologyWorkspace throws InvalidCastException out of this method.
                        ITopology newTopology = null;
                        try
                        {
                            newTopology = topWS.OpenTopology(origDataset.Name);
                        }
                        catch (Exception ex)
                        {
                            database.LogMessage(Constants.JTX_LOGLEVEL_ERROR, Constants.JTX_LOGLEVEL_HIGH, "Could not open topology: " + ex.Message);
                        }

                        // The topology is assigned even when opening failed, leaving the layer
                        // without one. No disconnect is tried and no map event is fired for
                        // topology layers.
                        pTopologyLayer.Topology = newTopology;
                    }
                    else
                    {
                        database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, 
                            "You selected the NoChangeVersion LaunchArcMap argument...");
                    }

                    return;
                }
                else
                {
                    string newDatasetName = "";
                    database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Checking whether or not the dataset exists in the dataset cache...");

                    // Workspace difference: the new topology name is taken from the cache; without
                    // a cache match the layer keeps its topology.
                    if (datasetCache.DatasetExists(origWS, origDataset.Name, origDataset.Type, out newDatasetName))
                    {
                        database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Topology dataset exists in the cache");

                        database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Repointing the topology...");
                        ITopologyWorkspace topWS = (ITopologyWorkspace)newFeatureWS;
                        ITopology newTopology = null;
                        try
                        {
                            // Opened under the cached name, which may differ from the original
                            // dataset name.
                            newTopology = topWS.OpenTopology(newDatasetName);
                        }
                        catch (Exception ex)
                        {
                            database.LogMessage(Constants.JTX_LOGLEVEL_ERROR, Constants.JTX_LOGLEVEL_HIGH, "Could not open topology: " + ex.Message);
                        }

                        pTopologyLayer.Topology = newTopology;
                    }

                    return;
                }
            }
            else if (layer is ICadastralFabricLayer)
            {
                // Repoint CadastralFabric layer
                // Get Workspace for CadastralFabricLayer
                database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Layer is cadastral fabric layer...");
                ICadastralFabricLayer pCadFabLayer = layer as ICadastralFabricLayer;

                // The guard that matters is a missing fabric; the type test already passed.
                if (pCadFabLayer == null || pCadFabLayer.CadastralFabric == null)
                {
                    database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Ignoring cadastral fabric layer because the cadastral fabric is null...");
                    return;
                }

                IDataset origDataset = pCadFabLayer.CadastralFabric as IDataset;
                if (origDataset == null)
                {
                    database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Cadastral fabric layer's dataset is null...");
                    return;
                }

                IWorkspace origWS = origDataset.Workspace;
                // Cadastral fabric layers also require the origin workspace to support
                // ITopologyWorkspace.
                if (origWS == null || origWS.Type != esriWorkspaceType.esriRemoteDatabaseWorkspace || !(origWS is ITopologyWorkspace))
                {
                    database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Cadastral fabric layer is not from a remote workspace...");
                    return;
                }

                // Need to avoid repointing cad fabrics with history from old database
                IPropertySet origWSPropSet = origWS.ConnectionProperties;
                object propertyNames;
                object propertyValues;

                origWSPropSet.GetAllProperties(out propertyNames,out propertyValues);
                string[] propNames = (string[])propertyNames;

                for (int i = propNames.Length-1; i>=0; i--)
                {
                    if (propNames[i]==Constants.PROPERTY_HISTORICAL_TIMESTAMP || propNames[i]==Constants.PROPERTY_HISTORICAL_NAME)
                    {
                        database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Ignoring this feature layer because it is from a historical workspace...");
                        return;
                    }
                }

                int connExceptions=0;
                IsSameConnection(database, origWSPropSet, newWSPropSet, out connExceptions);

                // Mask 0: the fabric already comes from the target connection.
                if (connExceptions == MXDCONN_EXCEPTION_NONE)
                {
                    database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "No need to repoint this cadastral fabric layer...");
                    return;
                }

                if ((connExceptions & MXDCONN_EXCEPTION_WORKSPACE)!=MXDCONN_EXCEPTION_WORKSPACE)
                {
                    // Same flag rule as the other layer types: only differences the caller allowed
                    // trigger a reopen.
                    if ((bChangeUser && ((connExceptions & MXDCONN_EXCEPTION_USER)==MXDCONN_EXCEPTION_USER)) || 
                        (bChangeVersion && ((connExceptions & MXDCONN_EXCEPTION_VERSION)==MXDCONN_EXCEPTION_VERSION)))
                    {
                        database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, 
                            "Repointing cadastral fabric layer to the new user or version...");
                        
                        // if the cadastral fabric exists
                        ICadastralFabric newCadFab = OpenCadastralFabric((IWorkspace)newFeatureWS, origDataset.Name);
                        // The fabric is found by name through OpenCadastralFabric. A miss
                        // disconnects the layer without checking the result, and no map event is
                        // fired for fabrics.
                        if (newCadFab != null)
                        {
                            pCadFabLayer.CadastralFabric = newCadFab;
                        }
                        else
                        {
                            DisconnectLayer(pCadFabLayer as IDataLayer2);
                        }
                    }
                    else
                    {
                        database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, 
                            "You selected the NoChangeVersion LaunchArcMap argument...");
                    }

                    return;
                }
                else
                {
                    string newDatasetName = "";
                    database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Checking whether or not the dataset exists in the dataset cache...");

                    // Workspace difference: the fabric's new name comes from the cache; without a
                    // match the layer keeps its fabric.
                    if (datasetCache.DatasetExists(origWS, origDataset.Name, origDataset.Type, out newDatasetName))
                    {
                        database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Cadastral fabric dataset exists in the cache");

                        database.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Repointing the cadastral fabric...");
                        // The search uses the cached name, compared case-insensitively inside
                        // OpenCadastralFabric.
                        ICadastralFabric newCadFab = OpenCadastralFabric((IWorkspace)newFeatureWS, newDatasetName);
                        if (newCadFab != null)
                        {
                            pCadFabLayer.CadastralFabric = newCadFab;
                        }
                        else
                        {
                            DisconnectLayer(pCadFabLayer as IDataLayer2);
                        }                       
                    }

                    return;
                }
            }
        }

        /// <summary>
        /// Returns true only when the layer exists and Disconnect completed. A null layer, which
        /// callers get when their as-IDataLayer2 cast fails, and any exception from Disconnect both
        /// give false, and callers then clear the data source instead.
        /// </summary>
        private static bool DisconnectLayer(IDataLayer2 layer)
        {
            try
            {
                if (layer != null)
                {
                    layer.Disconnect();
                    return true;
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Searches every feature dataset of the workspace and returns the first cadastral fabric
        /// subset whose name matches, ignoring case. Fabrics that are not subsets of a feature
        /// dataset are not seen, and null is returned when nothing matches.
        /// </summary>
        private static ICadastralFabric OpenCadastralFabric(IWorkspace pWS, string name)
        {
            IEnumDataset datasets = pWS.get_Datasets(esriDatasetType.esriDTFeatureDataset);
            IDataset origLayerDS;

            while ((origLayerDS = datasets.Next()) != null)
            {
                IEnumDataset subsets = origLayerDS.Subsets;
                IDataset subset = null;

                // A feature dataset without a subset enumeration is skipped, and the search moves
                // on to the next one.
                if (subsets != null)
                {
                    while ((subset = subsets.Next()) != null)
                    {
                        // Names are compared after ToUpper on both sides. Example: "owner.parcels"
                        // matches a subset named "OWNER.PARCELS".
                        if (subset.Type == esriDatasetType.esriDTCadastralFabric && subset.Name.ToUpper() == name.ToUpper())
                        {
                            return subset as ICadastralFabric;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Applies the feature-layer rules of RepointLayer to a standalone table: same guards,
        /// historical check, mask and flag rules, and cache lookup. Tables are reopened with
        /// OpenTable, fire ChangeTable rather than ChangeFeatureClass, and are never renamed.
        /// </summary>
        private static void RepointTable(IJTXDatabase jtxDatabase, 
                                        DatasetCache datasetCache, 
                                        IStandaloneTable table, 
                                        IFeatureWorkspace newFeatureWS, 
                                        IPropertySet newWSPropSet, 
                                        bool bChangeVersion,
                                        bool bChangeUser,
                                        IMap pMap,
                                        bool bFireEvents)
        {
            jtxDatabase.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Entering RepointTable for standalone table " + table.Name);
            // A table with a broken data source has no Table and is skipped.
            if (table.Table == null)
            {
                jtxDatabase.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Ignoring Table layer because the table is null...");
                return;
            }

            IDataset origDataset = table.Table as IDataset;
            if (origDataset == null)
            {
                jtxDatabase.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Ignoring Table layer because the table is null...");
                return;
            }

            IWorkspace origWS = origDataset.Workspace;
            // Only tables from remote database workspaces are candidates.
            if (origWS == null || origWS.Type != esriWorkspaceType.esriRemoteDatabaseWorkspace)
            {
                jtxDatabase.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Ignoring table because it is not from a remote workspace...");
                return;
            }

            IPropertySet origWSPropSet = origWS.ConnectionProperties;
            object propertyNames;
            object propertyValues;

            origWSPropSet.GetAllProperties(out propertyNames,out propertyValues);
            string[] propNames = (string[])propertyNames;

            // Tables from a historical state are left alone, as for layers.
            for (int i = propNames.Length-1; i>=0; i--)
            {
                if (propNames[i]==Constants.PROPERTY_HISTORICAL_TIMESTAMP || propNames[i]==Constants.PROPERTY_HISTORICAL_NAME)
                {
                    jtxDatabase.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Ignoring this feature layer because it is from a historical workspace...");
                    return;
                }
            }

            int connExceptions=0;
            IsSameConnection(jtxDatabase, origWSPropSet, newWSPropSet, out connExceptions);

            // Mask 0: the table already points at the target connection.
            if (connExceptions == MXDCONN_EXCEPTION_NONE)
            {
                jtxDatabase.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "No need to repoint this table...");
                return;
            }

            if ((connExceptions & MXDCONN_EXCEPTION_WORKSPACE)!=MXDCONN_EXCEPTION_WORKSPACE)
            {
                // Example: mask 1 (user only) reopens only when bChangeUser is true;
                // bChangeVersion alone leaves the table as it is.
                if ((bChangeUser && ((connExceptions & MXDCONN_EXCEPTION_USER)==MXDCONN_EXCEPTION_USER)) || 
                    (bChangeVersion && ((connExceptions & MXDCONN_EXCEPTION_VERSION)==MXDCONN_EXCEPTION_VERSION)))
                {
                    jtxDatabase.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, 
                        "Repointing table to the new user or version...");

                    ITable newTable = null;
                    try
                    {
                        // Looked up by the original dataset name; a failure is logged and leaves
                        // newTable null.
                        newTable = newFeatureWS.OpenTable(origDataset.Name);
                    }
                    catch (Exception ex)
                    {
                        jtxDatabase.LogMessage(Constants.JTX_LOGLEVEL_ERROR, Constants.JTX_LOGLEVEL_HIGH, "Could not open table: " + ex.Message);
                    }

                    if (newTable != null)
                    {
                        table.Table = newTable;
                    }
                    else
                    {
                        // The as-IDataLayer2 cast gives null if the standalone table does not
                        // implement it, and the table's data is then cleared instead.
                        if (!DisconnectLayer(table as IDataLayer2))
                        {
                            table.Table = null;
                        }
                    }
                    
                    if (bFireEvents)
                    {
                        IMapAdmin2 mapAdmin = (IMapAdmin2)pMap;

                        jtxDatabase.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_LOW, "Firing ChangeTable event");
                        // The event receives the old table and the new one, which is null when
                        // reopening failed.
                        mapAdmin.FireChangeTable(origDataset as ITable, newTable);
                        jtxDatabase.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_LOW, "Done firing event");
                    }
                }
                else
                {
                    jtxDatabase.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, 
                        "You selected the NoChangeVersion LaunchArcMap argument...");
                }
                return;
            }
            else
            {
                string newDatasetName = "";
                jtxDatabase.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Checking whether or not the dataset exists in the dataset cache...");

                // Workspace difference: only a cache match leads to a reopen; otherwise the table
                // keeps its source.
                if (datasetCache.DatasetExists(origWS, origDataset.Name, origDataset.Type, out newDatasetName))
                {
                    jtxDatabase.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Table dataset exists in the cache...");

                    jtxDatabase.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_HIGH, "Repointing the table...");
                    ITable newTable = null;
                    try
                    {
                        // Opened under the cache's name, which may differ from the original
                        // dataset name.
                        newTable = newFeatureWS.OpenTable(newDatasetName);
                    }
                    catch (Exception ex)
                    {
                        jtxDatabase.LogMessage(Constants.JTX_LOGLEVEL_ERROR, Constants.JTX_LOGLEVEL_HIGH, "Could not open table: " + ex.Message);
                    }

                    if (newTable != null)
                    {
                        table.Table = newTable;
                    }
                    else
                    {
                        if (!DisconnectLayer(table as IDataLayer2))
                        {
                            table.Table = null;
                        }
                    }
                    
                    if (bFireEvents)
                    {
                        IMapAdmin2 mapAdmin = (IMapAdmin2)pMap;

                        jtxDatabase.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_LOW, "Firing ChangeTable event");
                        mapAdmin.FireChangeTable(origDataset as ITable, newTable);
                        jtxDatabase.LogMessage(Constants.JTX_LOGLEVEL_DEBUG, Constants.JTX_LOGLEVEL_LOW, "Done firing event");
                    }
                }

                return;
            }
        }

        /// <summary>
        /// Asks whether to save the application's document if it has unsaved changes. Returns 0
        /// when it was saved or was not dirty, 1 when the user chose not to save, and -1 on Cancel,
        /// so callers can abort what they were about to do.
        /// </summary>
        public static int SaveMXD(IApplication application)
        {
            IDocument document = application.Document;
            // IPersistFile.IsDirty follows the COM convention of returning 0 (S_OK) when the
            // object has changed, so this branch runs only for a modified document.
            if (((System.Runtime.InteropServices.ComTypes.IPersistFile)document).IsDirty() == 0)
            {
                ITemplates templates = application.Templates;
                string sDocument = "Unknown";
                // The last entry of the application's templates list is read as the document path.
                // Only its file name is shown, and only when its extension is .MXD in any case;
                // otherwise the prompt says "Unknown". Example: "maps\city.mxd" shows as
                // "city.mxd".
                string filename = templates[(templates.Count - 1)];
                filename = System.IO.Path.GetFileName(filename);
                if (System.IO.Path.GetExtension(filename).ToUpper().Equals(".MXD"))
                {
                    sDocument = filename;
                }
                // No is the default button, so pressing Enter discards the changes rather than
                // saving them.
                DialogResult answer = MessageBox.Show(String.Format("Save changes to {0}?", sDocument), application.Name, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                if (answer == DialogResult.Yes)
                {
                    application.SaveDocument(null);
                    // After saving, the result is 0, the same code as for a document that needed
                    // no saving.
                    return 0;
                }
                else if (answer == DialogResult.No)
                {
                    // Marking the document clean keeps later dirty checks from asking again about
                    // the changes the user chose to drop.
                    IDocumentDirty2 dirtyDoc = document as IDocumentDirty2;
                    dirtyDoc.SetClean();
                    return 1;
                }
                else
                {
                    // Cancel gives -1 and leaves the document dirty.
                    return -1;
                }
            }
            // The document has no unsaved changes, so there is nothing to ask and the result
            // matches a successful save.
            return 0;
        }

        #endregion
    }
}
