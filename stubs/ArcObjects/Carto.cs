// Stand-in for ArcObjects' ESRI.ArcGIS.Carto (a map, its layers and standalone tables, and the
// change of a map's database version), written from what src/ calls. A host builds the map it hands in.
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.GeoDatabaseExtensions;

namespace ESRI.ArcGIS.Carto
{
    public interface ILayer
    {
        string Name { get; set; }
    }

    public interface ICompositeLayer
    {
        int Count { get; }
        ILayer get_Layer(int nIndex);
    }

    public interface IGroupLayer : ILayer
    {
    }

    public interface IBasemapLayer
    {
    }

    public interface IFeatureLayer : ILayer
    {
        IFeatureClass FeatureClass { get; set; }
    }

    public interface ITopologyLayer
    {
        ITopology Topology { get; set; }
    }

    public interface ICadastralFabricLayer
    {
        ICadastralFabric CadastralFabric { get; set; }
    }

    public interface IDataLayer2
    {
        void Disconnect();
    }

    public interface IStandaloneTable
    {
        string Name { get; }
        ITable Table { get; set; }
    }

    public interface IMap
    {
        int LayerCount { get; }
        ILayer get_Layer(int nIndex);
    }

    public interface IBasicMap
    {
    }

    public interface IStandaloneTableCollection
    {
        int StandaloneTableCount { get; }
        IStandaloneTable get_StandaloneTable(int nIndex);
    }

    public interface IMapAdmin2
    {
        void FireChangeFeatureClass(IFeatureClass oldClass, IFeatureClass newClass);
        void FireChangeTable(ITable oldTable, ITable newTable);
    }

    public interface IChangeDatabaseVersion
    {
        void Execute(IVersion fromVersion, IVersion toVersion, IBasicMap map);
    }

    public class Map : IMap, IBasicMap, IStandaloneTableCollection, IMapAdmin2
    {
        public Map()
        {
            Layers = new List<ILayer>();
            Tables = new List<IStandaloneTable>();
            FiredChanges = new List<KeyValuePair<object, object>>();
        }

        public List<ILayer> Layers { get; private set; }
        public List<IStandaloneTable> Tables { get; private set; }

        // the (old, new) feature class or table of each change event fired
        public List<KeyValuePair<object, object>> FiredChanges { get; private set; }

        public int LayerCount
        {
            get { return Layers.Count; }
        }

        public ILayer get_Layer(int nIndex)
        {
            return Layers[nIndex];
        }

        public int StandaloneTableCount
        {
            get { return Tables.Count; }
        }

        public IStandaloneTable get_StandaloneTable(int nIndex)
        {
            return Tables[nIndex];
        }

        /// <summary>
        /// Only appends the old and new feature class to FiredChanges in this stub, whereas
        /// ArcObjects' map raises its change event so that listeners learn of the new class.
        /// </summary>
        public void FireChangeFeatureClass(IFeatureClass oldClass, IFeatureClass newClass)
        {
            FiredChanges.Add(new KeyValuePair<object, object>(oldClass, newClass));
        }

        /// <summary>
        /// Like FireChangeFeatureClass, this only records the old and new table; no table change
        /// event reaches any listener.
        /// </summary>
        public void FireChangeTable(ITable oldTable, ITable newTable)
        {
            FiredChanges.Add(new KeyValuePair<object, object>(oldTable, newTable));
        }
    }

    public class FeatureLayer : IFeatureLayer, IDataLayer2
    {
        public string Name { get; set; }
        public IFeatureClass FeatureClass { get; set; }

        public void Disconnect()
        {
            FeatureClass = null;
        }
    }

    public class GroupLayer : IGroupLayer, ICompositeLayer
    {
        public GroupLayer()
        {
            Layers = new List<ILayer>();
        }

        public string Name { get; set; }
        public List<ILayer> Layers { get; private set; }

        public int Count
        {
            get { return Layers.Count; }
        }

        public ILayer get_Layer(int nIndex)
        {
            return Layers[nIndex];
        }
    }

    public class BasemapLayer : GroupLayer, IBasemapLayer
    {
    }

    public class TopologyLayer : ILayer, ITopologyLayer
    {
        public string Name { get; set; }
        public ITopology Topology { get; set; }
    }

    public class CadastralFabricLayer : ILayer, ICadastralFabricLayer, IDataLayer2
    {
        public string Name { get; set; }
        public ICadastralFabric CadastralFabric { get; set; }

        public void Disconnect()
        {
            CadastralFabric = null;
        }
    }

    public class StandaloneTable : IStandaloneTable, IDataLayer2
    {
        public string Name { get; set; }
        public ITable Table { get; set; }

        public void Disconnect()
        {
            Table = null;
        }
    }

    /// <summary>
    /// Reopens, by name from the new version, the data of the map's feature layers (in group layers too)
    /// and standalone tables that come from the old version of the same database.
    /// </summary>
    public class ChangeDatabaseVersionClass : IChangeDatabaseVersion
    {
        public void Execute(IVersion fromVersion, IVersion toVersion, IBasicMap map)
        {
            // This stub casts the map to its own Map class, so any other IBasicMap throws
            // InvalidCastException, unlike ArcObjects, which works through the IBasicMap interface
            // it is given.
            Map pMap = (Map)map;
            Repoint(pMap.Layers, fromVersion, (Workspace)toVersion);
            foreach (IStandaloneTable table in pMap.Tables)
            {
                if (IsFrom(table.Table, fromVersion))
                {
                    table.Table = ((Workspace)toVersion).OpenTable(((IDataset)table.Table).Name);
                }
            }
        }

        private static void Repoint(IEnumerable<ILayer> layers, IVersion fromVersion, Workspace toWorkspace)
        {
            foreach (ILayer layer in layers)
            {
                IFeatureLayer featureLayer = layer as IFeatureLayer;
                if (layer is GroupLayer)
                {
                    Repoint(((GroupLayer)layer).Layers, fromVersion, toWorkspace);
                }
                else if (featureLayer != null && IsFrom(featureLayer.FeatureClass, fromVersion))
                {
                    featureLayer.FeatureClass = toWorkspace.OpenFeatureClass(((IDataset)featureLayer.FeatureClass).Name);
                }
            }
        }

        private static bool IsFrom(object data, IVersion version)
        {
            IDataset dataset = data as IDataset;
            IVersion dataVersion = dataset == null ? null : dataset.Workspace as IVersion;
            return dataVersion != null && dataVersion.VersionName == version.VersionName &&
                ((Workspace)dataVersion).IsSameDatabase((Workspace)version);
        }
    }
}
