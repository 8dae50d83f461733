/*
 * Exercises the database helpers of JTXUtilities against in-memory tables and workspaces: widening
 * and adding table fields, writing and reading date literals for each DBMS, picking the string
 * literal marker, and remembering connection properties in the current user's registry. Tables are
 * built by JobsTable and read back through Values, which walks a search cursor over every row. The
 * connection-property test deletes its registry key both before and after it runs, so values
 * stored earlier cannot change its counts.
 */
using System;
using System.Globalization;
using Microsoft.Win32;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using Xunit;

namespace ESRI.ArcGIS.JTX.Utilities.Tests
{
    public class DatabaseUtilitiesTests
    {
        /// <summary>
        /// Builds a JTX_JOBS table with one 10-character STATUS field and one row per status given,
        /// where DBNull.Value gives a null cell; the tests address STATUS as field index 1.
        /// </summary>
        private static Table JobsTable(params object[] statuses)
        {
            Table table = new Table("JTX_JOBS");
            table.AddField(new Field("STATUS", esriFieldType.esriFieldTypeString, 10));
            foreach (object status in statuses)
            {
                table.Insert(status);
            }
            return table;
        }

        /// <summary>
        /// An empty query filter selects every row, and the loop ends when NextRow returns null;
        /// FindField runs against the table's current fields, so a field added or replaced by an
        /// upgrade is found by name.
        /// </summary>
        private static object[] Values(ITable table, string strField)
        {
            QueryFilterClass filter = new QueryFilterClass();
            ICursor cursor = table.Search(filter, false);
            System.Collections.Generic.List<object> values = new System.Collections.Generic.List<object>();
            IRow row;
            while ((row = cursor.NextRow()) != null)
            {
                values.Add(row.get_Value(table.FindField(strField)));
            }
            return values.ToArray();
        }

        [Fact]
        public void WidensAStringFieldKeepingItsValues()
        {
            Table table = JobsTable("open", DBNull.Value, "closed");

            // The new field is named in lower case and the widening still happens, so
            // UpgradeTableField matches names without regard to case.
            Assert.True(JTXUtilities.UpgradeTableField(null, table, new Field("status", esriFieldType.esriFieldTypeString, 50), table.get_Field(1), false));

            Assert.Equal(50, table.get_Field(table.FindField("STATUS")).Length);
            Assert.Equal(new object[] { "open", DBNull.Value, "closed" }, Values(table, "STATUS"));
        }

        /// <summary>
        /// Each call returns true yet the length stays 10, because a shorter length (5), another
        /// name and another type are all cases where nothing is widened.
        /// </summary>
        [Fact]
        public void OnlyShorterStringFieldsOfTheSameNameAreWidened()
        {
            Table table = JobsTable("open");
            IField status = table.get_Field(1);
            Assert.True(JTXUtilities.UpgradeTableField(null, table, new Field("STATUS", esriFieldType.esriFieldTypeString, 5), status, false));
            Assert.True(JTXUtilities.UpgradeTableField(null, table, new Field("STATE", esriFieldType.esriFieldTypeString, 50), status, false));
            Assert.True(JTXUtilities.UpgradeTableField(null, table, new Field("STATUS", esriFieldType.esriFieldTypeInteger, 50), status, false));
            Assert.Equal(10, status.Length);
        }

        [Fact]
        public void AFailedWideningThrowsWhenErrorsAreNotReported()
        {
            Table table = new Table("JTX_JOBS");
            table.Insert();
            // The table has no STATUS field to replace, and with the last argument false the
            // failure surfaces as an exception instead of being reported.
            Assert.ThrowsAny<ArgumentOutOfRangeException>(() =>
                JTXUtilities.UpgradeTableField(null, table, new Field("STATUS", esriFieldType.esriFieldTypeString, 50), new Field("STATUS", esriFieldType.esriFieldTypeString, 10), false));
        }

        [Fact]
        public void UpgradesATableWithTheMissingFields()
        {
            Table table = JobsTable("open");
            Table expected = new Table("expected");
            expected.AddField(new Field("STATUS", esriFieldType.esriFieldTypeString, 40));
            expected.AddField(new Field("NOTES", esriFieldType.esriFieldTypeString, 255));
            expected.AddField(new Field("GLOBALID", esriFieldType.esriFieldTypeGlobalID, 38));

            // STATUS is widened from 10 to 40, NOTES is added with null in the existing row, and
            // GLOBALID is added as a global-ID field whose existing row gets a value that parses
            // as a GUID.
            JTXUtilities.UpgradeTable(null, table, expected.Fields);

            Assert.Equal(40, table.get_Field(table.FindField("STATUS")).Length);
            Assert.Equal(new object[] { "open" }, Values(table, "STATUS"));
            Assert.Equal(new object[] { DBNull.Value }, Values(table, "NOTES"));
            object objGlobalID = Values(table, "GLOBALID")[0];
            Assert.Equal(esriFieldType.esriFieldTypeGlobalID, table.get_Field(table.FindField("GLOBALID")).Type);
            Assert.True(SystemUtilities.ConvertTextToValue((string)objGlobalID, esriFieldType.esriFieldTypeGUID, ref objGlobalID));
        }

        [Fact]
        public void AGeometryFieldIsNotAdded()
        {
            Table table = JobsTable();
            Table expected = new Table("expected");
            expected.AddField(new Field("SHAPE", esriFieldType.esriFieldTypeGeometry, 0));

            // A geometry field can't be added to a table that already holds rows, and the field
            // must not be left half added.
            Exception ex = Assert.Throws<Exception>(() => JTXUtilities.UpgradeTable(null, table, expected.Fields));
            Assert.Equal("A geometry field can't be added to an existing table.", ex.Message);
            Assert.Equal(-1, table.FindField("SHAPE"));
        }

        [Fact]
        public void WritesAndReadsDBMSDates()
        {
            DateTime dt = new DateTime(2024, 3, 4, 13, 5, 9);
            Workspace oracle = new Workspace(esriWorkspaceType.esriRemoteDatabaseWorkspace, esriConnectionDBMS.esriDBMS_Oracle, new PropertySet());
            Workspace db2 = new Workspace(esriWorkspaceType.esriRemoteDatabaseWorkspace, esriConnectionDBMS.esriDBMS_DB2, new PropertySet());
            Workspace informix = new Workspace(esriWorkspaceType.esriRemoteDatabaseWorkspace, esriConnectionDBMS.esriDBMS_Informix, new PropertySet());
            Workspace sqlServer = new Workspace(esriWorkspaceType.esriRemoteDatabaseWorkspace, esriConnectionDBMS.esriDBMS_SQLServer, new PropertySet());
            Workspace postgres = new Workspace(esriWorkspaceType.esriRemoteDatabaseWorkspace, esriConnectionDBMS.esriDBMS_PostgreSQL, new PropertySet());

            // All five literals write month, day and year followed by a 24-hour time, so 13:05:09
            // stays 13; only the wrapping differs: TO_DATE with a format mask, date(), or plain
            // quotes.
            Assert.Equal("TO_DATE('03-04-2024 13:05:09', 'MM-DD-YYYY HH24:MI:SS')", JTXUtilities.GenerateDBMSDate(oracle, dt));
            Assert.Equal("date('03-04-2024 13:05:09')", JTXUtilities.GenerateDBMSDate(db2, dt));
            Assert.Equal("date('03-04-2024 13:05:09')", JTXUtilities.GenerateDBMSDate(informix, dt));
            Assert.Equal("'03-04-2024 13:05:09'", JTXUtilities.GenerateDBMSDate(sqlServer, dt));
            Assert.Equal("'03-04-2024 13:05:09'", JTXUtilities.GenerateDBMSDate(postgres, dt));
            // Every literal must read back to the same DateTime whichever value the third argument
            // has, so GenerateDateString undoes each wrapping that GenerateDBMSDate adds.
            foreach (Workspace ws in new[] { oracle, db2, informix, sqlServer, postgres })
            {
                Assert.Equal(dt, JTXUtilities.GenerateDateString(ws, JTXUtilities.GenerateDBMSDate(ws, dt), true));
                Assert.Equal(dt, JTXUtilities.GenerateDateString(ws, JTXUtilities.GenerateDBMSDate(ws, dt), false));
            }
            // With no workspace the date is written with ToString and read in the current culture,
            // so this pair round-trips only in the culture the test runs under.
            Assert.Equal(dt.ToString(), JTXUtilities.GenerateDBMSDate(null, dt));
            Assert.Equal(dt, JTXUtilities.GenerateDateString(null, dt.ToString(CultureInfo.CurrentCulture), true));
        }

        [Fact]
        public void UnreadableDatesGiveNow()
        {
            Workspace sqlServer = new Workspace(esriWorkspaceType.esriRemoteDatabaseWorkspace, esriConnectionDBMS.esriDBMS_SQLServer, new PropertySet());
            DateTime dtBefore = DateTime.Now;
            // Month 99 can't be parsed; the result must fall between two readings of DateTime.Now,
            // which shows the current time is returned.
            DateTime dt = JTXUtilities.GenerateDateString(sqlServer, "'99-99-2024 13:05:09'", true);
            Assert.InRange(dt, dtBefore, DateTime.Now);
        }

        [Fact]
        public void GivesTheLiteralMarkerOfTheDBMS()
        {
            // Informix takes a plain quote, while Oracle and a null workspace take the N' prefix
            // of a Unicode string literal.
            Assert.Equal("'", JTXUtilities.GetLiteralMarker(new Workspace(esriWorkspaceType.esriRemoteDatabaseWorkspace, esriConnectionDBMS.esriDBMS_Informix, new PropertySet())));
            Assert.Equal("N'", JTXUtilities.GetLiteralMarker(new Workspace(esriWorkspaceType.esriRemoteDatabaseWorkspace, esriConnectionDBMS.esriDBMS_Oracle, new PropertySet())));
            Assert.Equal("N'", JTXUtilities.GetLiteralMarker(null));
        }

        [Fact]
        public void RemembersTheLastConnectionProperties()
        {
            string strKey = Constants.CURRENT_USER_JTX_KEY + "\\" + Constants.WMX_CONN_FACTORY_KEY;
            Registry.CurrentUser.DeleteSubKeyTree(strKey, false);
            // With the key deleted, RetrieveConnProps starts from 0 properties.
            Assert.Equal(0, JTXUtilities.RetrieveConnProps(null).Count);
            try
            {
                JTXUtilities.StoreConnProp(Data.Props("DBCLIENT", "sqlserver", "DB_CONNECTION_PROPERTIES", "gis", "DATABASE", "wmx", "USER", "editor", "PASSWORD", "secret"), null);
                IPropertySet pProps = JTXUtilities.RetrieveConnProps(null);
                // Five properties were stored and five come back: the password is dropped, so
                // reading it throws, and AUTHENTICATION_MODE is added as DBMS.
                Assert.Equal(5, pProps.Count);
                Assert.Equal("sqlserver", pProps.GetProperty("DBCLIENT"));
                Assert.Equal("editor", pProps.GetProperty("USER"));
                Assert.Equal("DBMS", pProps.GetProperty("AUTHENTICATION_MODE"));
                Assert.Throws<System.Runtime.InteropServices.COMException>(() => pProps.GetProperty("PASSWORD"));

                // Storing only DBCLIENT replaces the whole remembered set: DATABASE reads back
                // empty, and with no USER the mode reads OSA.
                JTXUtilities.StoreConnProp(Data.Props("DBCLIENT", "oracle"), null);
                pProps = JTXUtilities.RetrieveConnProps(null);
                Assert.Equal("", pProps.GetProperty("DATABASE"));
                Assert.Equal("OSA", pProps.GetProperty("AUTHENTICATION_MODE"));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(strKey, false);
            }
        }

        [Fact]
        public void AFailureToStoreConnectionPropertiesIsLogged()
        {
            JTXDatabase db = new JTXDatabase("jobs");
            // Null properties make storing fail; the failure is logged on the given database under
            // the key pair 5 and 500 instead of being thrown.
            JTXUtilities.StoreConnProp(null, db);
            Assert.Equal(new[] { 5, 500 }, db.Messages[0].Key);
            Assert.StartsWith("Could not store last used connection properties", db.Messages[0].Value);
        }
    }
}
