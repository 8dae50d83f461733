using System;
using System.IO;
using System.Text;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.JTX.Utilities.Example
{
    /// <summary>
    /// A custom step's host, built with the stand-ins under stubs/: it repoints a map to the version that
    /// its arguments name and saves the job's map document.
    /// Run: mono JTXUtilitiesExample.exe /version:"Job 12" [/fire]
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] argv)
        {
            object[] args = argv;
            string strVersion, strFire;
            if (!StepUtilities.AreArgumentNamesValid(ref args, new[] { "version", "fire" }) ||
                !StepUtilities.GetArgument(ref args, "version", true, out strVersion))
            {
                Console.Error.WriteLine("Unknown or missing argument in: " + TextUtilities.VariantsToString(args));
                Console.Error.WriteLine("usage: JTXUtilitiesExample.exe /version:<name> [/fire]");
                return 1;
            }
            bool bFireEvents = StepUtilities.GetArgument(ref args, "fire", true, out strFire);

            // a versioned geodatabase with the version "editor.Edits" and the job's version
            PropertySet pProps = new PropertySet();
            pProps.SetProperty("SERVER", "gis");
            pProps.SetProperty("INSTANCE", "sde:sqlserver:gis");
            pProps.SetProperty("DATABASE", "gisdb");
            pProps.SetProperty("USER", "editor");
            VersionedWorkspace gdb = new VersionedWorkspace(esriConnectionDBMS.esriDBMS_SQLServer, pProps);
            gdb.Add(new FeatureClass("gisdb.editor.Roads"));
            gdb.Add(new Table("gisdb.editor.Owners"));
            VersionedWorkspace edits = gdb.CreateVersion("editor.Edits");
            VersionedWorkspace jobVersion = gdb.CreateVersion(strVersion);

            // a map with a layer and a standalone table on "editor.Edits"
            Map map = new Map();
            FeatureLayer roads = new FeatureLayer { Name = "Roads", FeatureClass = edits.OpenFeatureClass("gisdb.editor.Roads") };
            StandaloneTable owners = new StandaloneTable { Name = "Owners", Table = edits.OpenTable("gisdb.editor.Owners") };
            map.Layers.Add(roads);
            map.Tables.Add(owners);

            // the active Workflow Manager repository, with job 12 and its map document
            JTXDatabase db = new JTXDatabase(Path.Combine(Path.GetTempPath(), "JTXUtilitiesExample", "jobs"));
            db.Jobs.Add(new JTXJob(12, "12.mxd", Encoding.UTF8.GetBytes("map document of job 12")));
            JTXDatabaseManager.ActiveDatabase = db;

            Console.WriteLine("Before: layer Roads on {0}, table Owners on {1}", VersionOf(roads.FeatureClass), VersionOf(owners.Table));
            bool bRepointed = MXDUtilities.RepointSource(db, jobVersion, map, true, false, true, bFireEvents);
            Console.WriteLine("After:  layer Roads on {0}, table Owners on {1} (repointed: {2}, change events fired: {3})",
                VersionOf(roads.FeatureClass), VersionOf(owners.Table), bRepointed, map.FiredChanges.Count);
            Console.WriteLine("Map document of job 12 saved to {0}", JTXUtilities.SaveJobMXD(12));
            return 0;
        }

        private static string VersionOf(object data)
        {
            return ((IVersion)((IDataset)data).Workspace).VersionName;
        }
    }
}
