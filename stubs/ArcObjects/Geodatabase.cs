// Stand-in for ArcObjects' ESRI.ArcGIS.Geodatabase: workspaces (versioned or not), datasets and
// in-memory tables, written from what src/ calls. A host builds the database it hands in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriWorkspaceType
    {
        esriLocalDatabaseWorkspace,
        esriRemoteDatabaseWorkspace
    }

    public enum esriConnectionDBMS
    {
        esriDBMS_Unknown,
        esriDBMS_Oracle,
        esriDBMS_Informix,
        esriDBMS_SQLServer,
        esriDBMS_DB2,
        esriDBMS_PostgreSQL
    }

    public enum esriDatasetType
    {
        esriDTAny,
        esriDTFeatureDataset,
        esriDTFeatureClass,
        esriDTTable,
        esriDTGeometricNetwork,
        esriDTTopology,
        esriDTCadastralFabric,
        esriDTNetworkDataset,
        esriDTTerrain
    }

    public enum esriFieldType
    {
        esriFieldTypeSmallInteger,
        esriFieldTypeInteger,
        esriFieldTypeSingle,
        esriFieldTypeDouble,
        esriFieldTypeString,
        esriFieldTypeDate,
        esriFieldTypeOID,
        esriFieldTypeGeometry,
        esriFieldTypeGUID,
        esriFieldTypeGlobalID
    }

    public interface IWorkspace
    {
        esriWorkspaceType Type { get; }
        IPropertySet ConnectionProperties { get; }
        IEnumDatasetName get_DatasetNames(esriDatasetType eType);
        IEnumDataset get_Datasets(esriDatasetType eType);
    }

    public interface IFeatureWorkspace
    {
        IFeatureClass OpenFeatureClass(string strName);
        ITable OpenTable(string strName);
    }

    public interface ITopologyWorkspace
    {
        ITopology OpenTopology(string strName);
    }

    public interface ISQLSyntax
    {
        void ParseTableName(string strFullName, out string strDBName, out string strOwner, out string strTable);
    }

    public interface IDatabaseConnectionInfo2
    {
        esriConnectionDBMS ConnectionDBMS { get; }
    }

    public interface IVersion
    {
        string VersionName { get; }
    }

    public interface IVersionedWorkspace
    {
        IVersion DefaultVersion { get; }
        IVersion FindVersion(string strName);
    }

    public interface IName
    {
        object Open();
    }

    public interface IDatasetName
    {
        string Name { get; }
        esriDatasetType Type { get; }
        IEnumDatasetName SubsetNames { get; }
    }

    public interface IEnumDatasetName
    {
        IDatasetName Next();
        void Reset();
    }

    public interface IDataset
    {
        string Name { get; }
        esriDatasetType Type { get; }
        IWorkspace Workspace { get; }
        IEnumDataset Subsets { get; }
    }

    public interface IEnumDataset
    {
        IDataset Next();
    }

    public interface ITopology
    {
    }

    public interface IField
    {
        string Name { get; }
        esriFieldType Type { get; }
        int Length { get; }
    }

    public interface IFieldEdit
    {
        int Length { set; }
    }

    public interface IFields
    {
        int FieldCount { get; }
        IField get_Field(int nIndex);
    }

    public interface IQueryFilter
    {
        string WhereClause { get; set; }
        void AddField(string strName);
    }

    public interface IRow
    {
        int OID { get; }
        object get_Value(int nIndex);
        void set_Value(int nIndex, object value);
        void Store();
    }

    public interface ICursor
    {
        IRow NextRow();
        int FindField(string strName);
    }

    public interface ITable
    {
        IFields Fields { get; }
        int FindField(string strName);
        void AddField(IField field);
        void DeleteField(IField field);
        ICursor Search(IQueryFilter filter, bool bRecycling);
        ICursor Update(IQueryFilter filter, bool bRecycling);
    }

    public interface IFeatureClass : ITable
    {
    }

    public interface IClassSchemaEdit3
    {
        void AddGlobalID(string strName);
    }

    /// <summary>
    /// A connection to a database. Connections made with Connect share the database's datasets;
    /// each dataset that a connection hands out has that connection as its Workspace.
    /// </summary>
    public class Workspace : IWorkspace, IFeatureWorkspace, ITopologyWorkspace, ISQLSyntax, IDatabaseConnectionInfo2
    {
        protected readonly List<Dataset> m_datasets;

        public Workspace(esriWorkspaceType eType, esriConnectionDBMS eDBMS, IPropertySet pProps)
            : this(eType, eDBMS, pProps, new List<Dataset>())
        {
        }

        protected Workspace(esriWorkspaceType eType, esriConnectionDBMS eDBMS, IPropertySet pProps, List<Dataset> datasets)
        {
            Type = eType;
            ConnectionDBMS = eDBMS;
            ConnectionProperties = pProps;
            m_datasets = datasets;
        }

        public esriWorkspaceType Type { get; private set; }
        public esriConnectionDBMS ConnectionDBMS { get; private set; }
        public IPropertySet ConnectionProperties { get; private set; }

        public T Add<T>(T dataset) where T : Dataset
        {
            m_datasets.Add(dataset);
            return dataset;
        }

        public virtual Workspace Connect(IPropertySet pProps)
        {
            return new Workspace(Type, ConnectionDBMS, pProps, m_datasets);
        }

        public bool IsSameDatabase(Workspace other)
        {
            return other != null && other.m_datasets == m_datasets;
        }

        public IEnumDatasetName get_DatasetNames(esriDatasetType eType)
        {
            return Bind(m_datasets, eType);
        }

        public IEnumDataset get_Datasets(esriDatasetType eType)
        {
            return Bind(m_datasets, eType);
        }

        internal EnumDataset Bind(List<Dataset> datasets, esriDatasetType eType)
        {
            List<Dataset> bound = new List<Dataset>();
            foreach (Dataset dataset in datasets)
            {
                if (eType == esriDatasetType.esriDTAny || dataset.Type == eType)
                {
                    bound.Add(dataset.In(this));
                }
            }
            return new EnumDataset(bound);
        }

        private Dataset Find(string strName)
        {
            foreach (Dataset dataset in m_datasets)
            {
                Dataset found = String.Equals(dataset.Name, strName, StringComparison.OrdinalIgnoreCase)
                    ? dataset : dataset.Children.Find(d => String.Equals(d.Name, strName, StringComparison.OrdinalIgnoreCase));
                if (found != null)
                {
                    return found.In(this);
                }
            }
            throw new COMException("Dataset not found: " + strName);
        }

        public IFeatureClass OpenFeatureClass(string strName)
        {
            return (IFeatureClass)Find(strName);
        }

        public ITable OpenTable(string strName)
        {
            return (ITable)Find(strName);
        }

        public ITopology OpenTopology(string strName)
        {
            return (ITopology)Find(strName);
        }

        // "database.owner.table", "owner.table" or "table"
        public void ParseTableName(string strFullName, out string strDBName, out string strOwner, out string strTable)
        {
            string[] parts = strFullName.Split('.');
            strTable = parts[parts.Length - 1];
            strOwner = parts.Length > 1 ? parts[parts.Length - 2] : "";
            strDBName = parts.Length > 2 ? parts[parts.Length - 3] : "";
        }
    }

    /// <summary>
    /// A connection to one version of a versioned database; it is itself that IVersion.
    /// Its VERSION connection property names the version (the default version when it has none).
    /// </summary>
    public class VersionedWorkspace : Workspace, IVersionedWorkspace, IVersion
    {
        public const string DEFAULT_VERSION = "SDE.DEFAULT";
        private readonly List<string> m_versions;

        public VersionedWorkspace(esriConnectionDBMS eDBMS, IPropertySet pProps)
            : this(eDBMS, pProps, new List<Dataset>(), new List<string> { DEFAULT_VERSION })
        {
        }

        private VersionedWorkspace(esriConnectionDBMS eDBMS, IPropertySet pProps, List<Dataset> datasets, List<string> versions)
            : base(esriWorkspaceType.esriRemoteDatabaseWorkspace, eDBMS, pProps, datasets)
        {
            m_versions = versions;
        }

        public string VersionName
        {
            get
            {
                try
                {
                    return ConnectionProperties.GetProperty("VERSION").ToString();
                }
                catch (COMException)
                {
                    return DEFAULT_VERSION;
                }
            }
        }

        public override Workspace Connect(IPropertySet pProps)
        {
            return new VersionedWorkspace(ConnectionDBMS, pProps, m_datasets, m_versions);
        }

        public VersionedWorkspace CreateVersion(string strName)
        {
            // Adds the name exactly as given, with no owner prefix and no duplicate check, so
            // asking twice lists the name twice; ArcObjects qualifies a new version's name with
            // its owner, in the form of SDE.DEFAULT, and fails on a name already in use.
            m_versions.Add(strName);
            return (VersionedWorkspace)FindVersion(strName);
        }

        public IVersion DefaultVersion
        {
            get { return FindVersion(DEFAULT_VERSION); }
        }

        // a connection with the same properties but the version's name
        public IVersion FindVersion(string strName)
        {
            if (!m_versions.Contains(strName))
            {
                throw new COMException("Version not found: " + strName);
            }
            PropertySet pProps = new PropertySet();
            object names, values;
            ConnectionProperties.GetAllProperties(out names, out values);
            for (int i = 0; i < ((string[])names).Length; i++)
            {
                pProps.SetProperty(((string[])names)[i], ((object[])values)[i]);
            }
            pProps.SetProperty("VERSION", strName);
            return (IVersion)Connect(pProps);
        }
    }

    /// <summary>
    /// A dataset and its name; a feature dataset holds its subsets in Children.
    /// </summary>
    public class Dataset : IDataset, IDatasetName, IName
    {
        public Dataset(string strName, esriDatasetType eType)
        {
            Name = strName;
            Type = eType;
            Children = new List<Dataset>();
        }

        public string Name { get; private set; }
        public esriDatasetType Type { get; private set; }
        public IWorkspace Workspace { get; private set; }
        public List<Dataset> Children { get; private set; }

        public IEnumDataset Subsets
        {
            get { return ((Workspace)Workspace).Bind(Children, esriDatasetType.esriDTAny); }
        }

        public IEnumDatasetName SubsetNames
        {
            get { return ((Workspace)Workspace).Bind(Children, esriDatasetType.esriDTAny); }
        }

        public object Open()
        {
            // Here a dataset is its own name object, so Open hands back that very object; in
            // ArcObjects a dataset name is a separate, lightweight object, and Open connects to
            // the workspace to open the dataset it names.
            return this;
        }

        // the same dataset as handed out by the given connection
        internal Dataset In(IWorkspace pWorkspace)
        {
            Dataset copy = (Dataset)MemberwiseClone();
            copy.Workspace = pWorkspace;
            return copy;
        }
    }

    public class EnumDataset : IEnumDataset, IEnumDatasetName
    {
        private readonly List<Dataset> m_datasets;
        private int m_nNext;

        public EnumDataset(List<Dataset> datasets)
        {
            m_datasets = datasets;
        }

        public void Reset()
        {
            m_nNext = 0;
        }

        private Dataset Next()
        {
            return m_nNext < m_datasets.Count ? m_datasets[m_nNext++] : null;
        }

        IDataset IEnumDataset.Next()
        {
            return Next();
        }

        IDatasetName IEnumDatasetName.Next()
        {
            return Next();
        }
    }

    public class Topology : Dataset, ITopology
    {
        public Topology(string strName) : base(strName, esriDatasetType.esriDTTopology)
        {
        }
    }

    public class Field : IField, IFieldEdit
    {
        public Field(string strName, esriFieldType eType, int nLength)
        {
            Name = strName;
            Type = eType;
            Length = nLength;
        }

        public string Name { get; private set; }
        public esriFieldType Type { get; private set; }
        public int Length { get; set; }
    }

    public class QueryFilterClass : IQueryFilter
    {
        public QueryFilterClass()
        {
            SubFields = new List<string>();
        }

        public string WhereClause { get; set; }
        public List<string> SubFields { get; private set; }

        public void AddField(string strName)
        {
            SubFields.Add(strName);
        }
    }

    /// <summary>
    /// An in-memory table: its fields, and rows of values keyed by OBJECTID.
    /// </summary>
    public class Table : Dataset, ITable, IFields, IClassSchemaEdit3
    {
        private readonly List<IField> m_fields = new List<IField>();
        private readonly SortedDictionary<int, List<object>> m_rows = new SortedDictionary<int, List<object>>();

        public Table(string strName) : this(strName, esriDatasetType.esriDTTable)
        {
        }

        protected Table(string strName, esriDatasetType eType) : base(strName, eType)
        {
            m_fields.Add(new Field("OBJECTID", esriFieldType.esriFieldTypeOID, 4));
        }

        public IFields Fields
        {
            get { return this; }
        }

        public int FieldCount
        {
            get { return m_fields.Count; }
        }

        public IField get_Field(int nIndex)
        {
            return m_fields[nIndex];
        }

        public int FindField(string strName)
        {
            return m_fields.FindIndex(f => String.Equals(f.Name, strName, StringComparison.OrdinalIgnoreCase));
        }

        public void AddField(IField field)
        {
            if (FindField(field.Name) >= 0)
            {
                throw new COMException("Field already exists: " + field.Name);
            }
            m_fields.Add(field);
            foreach (List<object> values in m_rows.Values)
            {
                values.Add(DBNull.Value);
            }
        }

        public void DeleteField(IField field)
        {
            int nIndex = FindField(field.Name);
            // A field the table lacks gives index -1, so RemoveAt throws
            // ArgumentOutOfRangeException here, where ArcObjects reports the failure as a
            // COMException.
            m_fields.RemoveAt(nIndex);
            foreach (List<object> values in m_rows.Values)
            {
                values.RemoveAt(nIndex);
            }
        }

        public void AddGlobalID(string strName)
        {
            AddField(new Field(strName, esriFieldType.esriFieldTypeGlobalID, 38));
            foreach (List<object> values in m_rows.Values)
            {
                values[values.Count - 1] = Guid.NewGuid().ToString("B").ToUpper();
            }
        }

        // adds a row with the given values for the fields after OBJECTID, and returns its OID
        public int Insert(params object[] values)
        {
            int nOID = m_rows.Count == 0 ? 1 : m_rows.Keys.Max() + 1;
            List<object> row = new List<object> { nOID };
            row.AddRange(values);
            m_rows.Add(nOID, row);
            return nOID;
        }

        public ICursor Search(IQueryFilter filter, bool bRecycling)
        {
            // The cursor casts and reads the filter at once, so a null filter throws
            // NullReferenceException in this stub, while ArcObjects returns every row for a null
            // filter; bRecycling is ignored, and each NextRow hands out a new Row with its own
            // copy of the values instead of reusing one row object.
            return new Cursor(this, (QueryFilterClass)filter);
        }

        public ICursor Update(IQueryFilter filter, bool bRecycling)
        {
            // Gives the same cursor as Search, because this stub's ICursor has no UpdateRow, which
            // ArcObjects' update cursor uses to write rows; here a change reaches the table only
            // when the row's Store is called.
            return new Cursor(this, (QueryFilterClass)filter);
        }

        private class Cursor : ICursor
        {
            private readonly Table m_table;
            private readonly QueryFilterClass m_filter;
            private readonly IEnumerator<int> m_oids;

            public Cursor(Table table, QueryFilterClass filter)
            {
                if (!String.IsNullOrEmpty(filter.WhereClause))
                {
                    throw new NotSupportedException("Where clauses are not supported: " + filter.WhereClause);
                }
                m_table = table;
                m_filter = filter;
                m_oids = new List<int>(table.m_rows.Keys).GetEnumerator();
            }

            public IRow NextRow()
            {
                return m_oids.MoveNext() ? new Row(m_table, m_oids.Current) : null;
            }

            // only the filter's fields can be found
            public int FindField(string strName)
            {
                bool bInFilter = m_filter.SubFields.Count == 0 ||
                    m_filter.SubFields.Exists(f => String.Equals(f, strName, StringComparison.OrdinalIgnoreCase));
                return bInFilter ? m_table.FindField(strName) : -1;
            }
        }

        private class Row : IRow
        {
            private readonly Table m_table;
            private readonly List<object> m_values;

            public Row(Table table, int nOID)
            {
                m_table = table;
                OID = nOID;
                m_values = new List<object>(table.m_rows[nOID]);
            }

            public int OID { get; private set; }

            public object get_Value(int nIndex)
            {
                return m_values[nIndex];
            }

            public void set_Value(int nIndex, object value)
            {
                m_values[nIndex] = value;
            }

            public void Store()
            {
                m_table.m_rows[OID] = m_values;
            }
        }
    }

    public class FeatureClass : Table, IFeatureClass
    {
        public FeatureClass(string strName) : base(strName, esriDatasetType.esriDTFeatureClass)
        {
        }
    }
}
