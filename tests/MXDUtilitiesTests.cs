/*
 * Exercises MXDUtilities.RepointSource, which moves a map's layers and tables onto another
 * workspace: another version, another user or another database. The constructor builds a versioned
 * geodatabase holding a feature class, a table, a topology and a cadastral fabric inside a feature
 * dataset, plus two versions, and each test opens its map on version editor.A through MapOn.
 * WorkspaceOf, VersionOf and UserOf read back where a dataset now points, and m_db gathers the log
 * messages some tests check.
 */
using System.Linq;
using Microsoft.Win32;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.GeoDatabaseExtensions;
using Xunit;

namespace ESRI.ArcGIS.JTX.Utilities.Tests
{
    public class MXDUtilitiesTests
    {
        private const string ROADS = "gisdb.editor.Roads";
        private const string OWNERS = "gisdb.editor.Owners";

        private readonly JTXDatabase m_db = new JTXDatabase("jobs");
        private readonly VersionedWorkspace m_gdb;
        private readonly VersionedWorkspace m_versionA;
        private readonly VersionedWorkspace m_jobVersion;

        /// <summary>
        /// A fresh geodatabase per test keeps versions and repointed datasets from reaching other
        /// tests.
        /// </summary>
        public MXDUtilitiesTests()
        {
            m_gdb = new VersionedWorkspace(esriConnectionDBMS.esriDBMS_SQLServer,
                Data.Props("SERVER", "gis", "INSTANCE", "5151", "DATABASE", "gisdb", "USER", "editor"));
            m_gdb.Add(new FeatureClass(ROADS));
            m_gdb.Add(new Table(OWNERS));
            m_gdb.Add(new Topology("gisdb.editor.Topo"));
            m_gdb.Add(new Dataset("gisdb.editor.Land", esriDatasetType.esriDTFeatureDataset)).Children.Add(new CadastralFabric("gisdb.editor.Fabric"));
            m_versionA = m_gdb.CreateVersion("editor.A");
            m_jobVersion = m_gdb.CreateVersion("editor.Job 12");
        }

        /// <summary>
        /// The layer carries the fully qualified dataset name, the standalone table the short name
        /// Owners.
        /// </summary>
        private static Map MapOn(Workspace ws)
        {
            Map map = new Map();
            map.Layers.Add(new FeatureLayer { Name = ROADS, FeatureClass = ws.OpenFeatureClass(ROADS) });
            map.Tables.Add(new StandaloneTable { Name = "Owners", Table = ws.OpenTable(OWNERS) });
            return map;
        }

        private static Workspace WorkspaceOf(object data)
        {
            return (Workspace)((IDataset)data).Workspace;
        }

        private static string VersionOf(object data)
        {
            return ((IVersion)WorkspaceOf(data)).VersionName;
        }

        private static object UserOf(object data)
        {
            return WorkspaceOf(data).ConnectionProperties.GetProperty("USER");
        }

        /// <summary>
        /// Same server and database as user reviewer on version editor.Job 12, so repointing to it
        /// changes both user and version.
        /// </summary>
        private VersionedWorkspace Reviewer()
        {
            return (VersionedWorkspace)m_gdb.Connect(Data.Props("SERVER", "gis", "INSTANCE", "5151", "DATABASE", "gisdb",
                "USER", "reviewer", "VERSION", "editor.Job 12"));
        }

        [Fact]
        public void RepointsAMapToTheJobsVersion()
        {
            Map map = MapOn(m_versionA);

            // With the fifth and sixth arguments false, only the version changes, and the table
            // follows the layer.
            Assert.True(MXDUtilities.RepointSource(m_db, m_jobVersion, map, true, false, false));

            Assert.Equal("editor.Job 12", VersionOf(((IFeatureLayer)map.Layers[0]).FeatureClass));
            Assert.Equal("editor.Job 12", VersionOf(map.Tables[0].Table));
        }

        [Fact]
        public void VersionRepointNeedsAVersionedWorkspaceAndAnOriginVersion()
        {
            Map map = MapOn(m_versionA);
            // Repointing to the parent geodatabase lands on the default version, and a local
            // workspace, which has no versions, returns false.
            Assert.True(MXDUtilities.RepointSource(m_db, m_gdb, map, true, false, false));
            Assert.Equal(VersionedWorkspace.DEFAULT_VERSION, VersionOf(map.Tables[0].Table));

            Workspace local = new Workspace(esriWorkspaceType.esriLocalDatabaseWorkspace, esriConnectionDBMS.esriDBMS_Unknown, Data.Props("DATABASE", "local.gdb"));
            Assert.False(MXDUtilities.RepointSource(m_db, local, MapOn(m_versionA), true, false, false));

            Map tableOnly = MapOn(m_versionA);
            tableOnly.Layers.Clear();
            Assert.True(MXDUtilities.RepointSource(m_db, m_jobVersion, tableOnly, true, false, false));
            Assert.Equal("editor.Job 12", VersionOf(tableOnly.Tables[0].Table));

            Map sameVersion = MapOn(m_jobVersion);
            // A map already on the target version returns false.
            Assert.False(MXDUtilities.RepointSource(m_db, m_jobVersion, sameVersion, true, false, false));
        }

        [Fact]
        public void ChangingTheUserRepointsLayersGroupsAndTables()
        {
            VersionedWorkspace reviewer = Reviewer();
            Map map = MapOn(m_versionA);
            GroupLayer group = new GroupLayer { Name = "Group" };
            group.Layers.Add(new FeatureLayer { Name = "Grouped roads", FeatureClass = m_versionA.OpenFeatureClass(ROADS) });
            BasemapLayer basemap = new BasemapLayer { Name = "Basemap" };
            basemap.Layers.Add(new FeatureLayer { Name = "Base roads", FeatureClass = m_versionA.OpenFeatureClass(ROADS) });
            Workspace historical = m_gdb.Connect(Data.Props("SERVER", "gis", "USER", "editor", "HISTORICAL_NAME", "2020"));
            historical.Add(new FeatureClass("gisdb.editor.Old"));
            Workspace local = new Workspace(esriWorkspaceType.esriLocalDatabaseWorkspace, esriConnectionDBMS.esriDBMS_Unknown, Data.Props("DATABASE", "local.gdb"));
            local.Add(new FeatureClass("Parcels"));
            map.Layers.AddRange(new ILayer[]
            {
                group, basemap,
                new FeatureLayer { Name = "Old", FeatureClass = historical.OpenFeatureClass("gisdb.editor.Old") },
                new FeatureLayer { Name = "Parcels", FeatureClass = local.OpenFeatureClass("Parcels") },
                new FeatureLayer { Name = "gisdb.editor.JTX_JOBS_AOI", FeatureClass = m_versionA.OpenFeatureClass(ROADS) }
            });

            // The sixth argument true repoints by user: the top layer, the grouped layer and the
            // table move to reviewer on Job 12, while the basemap layer, the historical and local
            // layers and the JTX_JOBS_AOI layer stay put. The seventh argument makes the map fire
            // one change per moved item, three here.
            Assert.True(MXDUtilities.RepointSource(m_db, reviewer, map, true, false, true, true));

            Assert.Equal("reviewer", UserOf(((IFeatureLayer)map.Layers[0]).FeatureClass));
            Assert.Equal("editor.Job 12", VersionOf(((IFeatureLayer)group.Layers[0]).FeatureClass));
            Assert.Equal("reviewer", UserOf(map.Tables[0].Table));
            Assert.Equal("editor", UserOf(((IFeatureLayer)basemap.Layers[0]).FeatureClass));
            Assert.Same(historical, WorkspaceOf(((IFeatureLayer)map.Layers[3]).FeatureClass));
            Assert.Same(local, WorkspaceOf(((IFeatureLayer)map.Layers[4]).FeatureClass));
            Assert.Equal("editor", UserOf(((IFeatureLayer)map.Layers[5]).FeatureClass));
            Assert.Equal(3, map.FiredChanges.Count);
            Assert.Equal("reviewer", UserOf(map.FiredChanges[2].Value));

            Map quiet = MapOn(m_versionA);
            // Without the seventh argument no change events fire, though the table is still
            // repointed.
            Assert.True(MXDUtilities.RepointSource(m_db, reviewer, quiet, true, false, true));
            Assert.Equal("reviewer", UserOf(quiet.Tables[0].Table));
            Assert.Empty(quiet.FiredChanges);
        }

        [Fact]
        public void ChangingTheUserRepointsTopologiesAndCadastralFabrics()
        {
            Map map = new Map();
            // The fabric is the first subset of the first feature dataset, built in the
            // constructor; both layer types hold their dataset through their own property.
            ICadastralFabric fabric = (ICadastralFabric)m_versionA.get_Datasets(esriDatasetType.esriDTFeatureDataset).Next().Subsets.Next();
            map.Layers.Add(new TopologyLayer { Name = "Topo", Topology = m_versionA.OpenTopology("gisdb.editor.Topo") });
            map.Layers.Add(new CadastralFabricLayer { Name = "Fabric", CadastralFabric = fabric });

            Assert.True(MXDUtilities.RepointSource(m_db, Reviewer(), map, true, false, true));

            Assert.Equal("reviewer", UserOf(((ITopologyLayer)map.Layers[0]).Topology));
            Assert.Equal("reviewer", UserOf(((ICadastralFabricLayer)map.Layers[1]).CadastralFabric));
        }

        [Fact]
        public void AnotherDatabaseIsSearchedByUnqualifiedNamesWhenSwitching()
        {
            VersionedWorkspace other = new VersionedWorkspace(esriConnectionDBMS.esriDBMS_SQLServer,
                Data.Props("SERVER", "gis2", "INSTANCE", "5151", "DATABASE", "gis2db", "USER", "owner2"));
            other.Add(new FeatureClass("gis2db.owner2.ROADS"));
            other.Add(new Table("gis2db.owner2.Owners"));

            Map map = MapOn(m_versionA);
            // The fifth argument true searches the other database by unqualified name, so Roads
            // finds gis2db.owner2.ROADS despite the case, and the layer takes the new name; two
            // changes fire, for the layer and the table.
            Assert.True(MXDUtilities.RepointSource(m_db, other, map, true, true, true, true));
            IFeatureLayer layer = (IFeatureLayer)map.Layers[0];
            Assert.Equal("gis2db.owner2.ROADS", ((IDataset)layer.FeatureClass).Name);
            Assert.Equal("gis2db.owner2.ROADS", layer.Name);
            Assert.Same(other.ConnectionProperties, WorkspaceOf(map.Tables[0].Table).ConnectionProperties);
            Assert.Equal(2, map.FiredChanges.Count);

            Map unswitched = MapOn(m_versionA);
            // Without the switch flag the layer stays on editor.A.
            Assert.True(MXDUtilities.RepointSource(m_db, other, unswitched, true, false, true));
            Assert.Equal("editor.A", VersionOf(((IFeatureLayer)unswitched.Layers[0]).FeatureClass));
        }

        [Fact]
        public void LayersWhoseDatasetIsMissingAreDisconnected()
        {
            VersionedWorkspace empty = new VersionedWorkspace(esriConnectionDBMS.esriDBMS_SQLServer,
                Data.Props("SERVER", "gis", "INSTANCE", "5151", "DATABASE", "gisdb", "USER", "reviewer"));
            Map map = MapOn(m_versionA);

            // The call still returns true, but the layer and table lose their data source and an
            // error-level message is logged.
            Assert.True(MXDUtilities.RepointSource(m_db, empty, map, true, false, true));

            Assert.Null(((IFeatureLayer)map.Layers[0]).FeatureClass);
            Assert.Null(map.Tables[0].Table);
            Assert.Contains(m_db.Messages, m => m.Key[0] == Constants.JTX_LOGLEVEL_ERROR && m.Value.StartsWith("Could not open feature class"));
        }

        [Fact]
        public void TheDatasetCacheIsLoggedAtTheDebugLogLevel()
        {
            Workspace other = m_gdb.Connect(Data.Props("SERVER", "gis2", "USER", "editor"));
            // At the default log level the dataset cache is not written.
            MXDUtilities.RepointSource(m_db, other, MapOn(m_versionA), true, true, true);
            Assert.DoesNotContain(m_db.Messages, m => m.Value == "About to output dataset cache");

            // A machine-wide registry value sets the log level to debug only for this call, and
            // the key is removed on dispose.
            using (Data.RegistryKey(Registry.LocalMachine, Constants.LOCALMACHINE_JTX_KEY, Constants.LOGLEVEL_KEY, Constants.JTX_LOGLEVEL_DEBUG))
            {
                MXDUtilities.RepointSource(m_db, other, MapOn(m_versionA), true, true, true);
            }
            // Only messages from the cache heading on are searched, so earlier entries can't
            // satisfy the asserts; each dataset is listed as short name then full name, a fabric's
            // parts included.
            string[] logged = m_db.Messages.Select(m => m.Value).SkipWhile(m => m != "About to output dataset cache").ToArray();
            Assert.Contains("---esriDTFeatureClass---", logged);
            Assert.Contains("Roads, " + ROADS, logged);
            Assert.Contains("Fabric_Parcels, gisdb.editor.Fabric_Parcels", logged);
        }
    }
}
