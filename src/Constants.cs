/*
 * Holds the shared names and a few values that the JTX code uses: repository table, feature class
 * and column names, system and user property keys, registry paths and value names, privilege,
 * history activity and notification names, tab page and service setting names, and some defaults
 * and formats. Nearly all members are public static fields rather than const. The type's static
 * initializer sets them once, in the order they are written, and callers read whatever each field
 * holds when they run. JTX_SYSTEM_TABLES, TabPropertyKeys and PROPERTY_STORED_PROPS copy the
 * values of fields declared above them, and TabNames and TabPropertyKeys form a pair matched by
 * index. Nothing here opens a database, registry key or file.
 */
using System;
using EsriFramework = ESRI.ArcGIS.Framework;

namespace ESRI.ArcGIS.JTX.Utilities
{
    /// <summary>
    /// Being static, the class cannot be instantiated, and members are reached as Constants.Name.
    /// Only JTXRegLicense and ARCCATALOG_TEMP_PATH are const; their text is compiled into each
    /// assembly that uses them. None of the other fields is readonly, so any caller can reassign
    /// them at run time.
    /// </summary>
    public static class Constants
    {
        #region External Interface

        /// <summary>
        /// A verbatim string, so each backslash is a single character of a relative registry path
        /// with no hive prefix. Because it is const, a change here reaches another assembly only
        /// after that assembly is rebuilt.
        /// </summary>
        public const string JTXRegLicense = @"SOFTWARE\ESRI\License10.1";

        #endregion

        #region ArcGIS Temp folders
        /// <summary>
        /// Starts with a backslash and has no drive, so it reads as a tail to put after some base
        /// folder. Path.Combine treats a second argument that starts with a backslash as rooted and
        /// returns it without the base, so joining by plain concatenation keeps the base.
        /// </summary>
        public const string ARCCATALOG_TEMP_PATH = @"\ESRI\Desktop10.1\ArcCatalog";

        #endregion

        #region Database Tables

        /// <summary>
        /// Per the region name, these fields hold table names, one field per table. Every field in
        /// this region, down to JTX_OBJECT_PERMISSIONS_TABLE, is also copied into JTX_SYSTEM_TABLES
        /// below, so a new table field here needs a matching entry there to be part of that list.
        /// </summary>
        public static string JTX_TABLE_JTX_USERS_TABLE = "JTX_USERS";
        public static string JTX_TABLE_JTX_USER_GROUPS_TABLE = "JTX_USER_GROUPS";
        public static string JTX_TABLE_JTX_USER_GROUP_XREF_TABLE = "JTX_USER_GROUP_XREF";
        public static string JTX_TABLE_JTX_PRIVILEGES_TABLE = "JTX_PRIVILEGES";
        public static string JTX_TABLE_JTX_PRIV_XREF_TABLE = "JTX_PRIV_XREF";
        public static string JTX_TABLE_JTX_ACTIVITY_TYPES_TABLE = "JTX_ACTIVITY_TYPES";
        public static string JTX_TABLE_JTX_JOB_ATTACHMENTS_TABLE = "JTX_JOB_ATTACHMENTS";
        public static string JTX_TABLE_JTX_HOLD_TYPES_TABLE = "JTX_HOLD_TYPES";
        /// <summary>
        /// The identifier says STATUSES, but the value is the singular "JTX_STATUS". Likewise
        /// PRIORITIES holds "JTX_PRIORITY" and STEP_TYPES holds "JTX_STEP_TYPE", while
        /// JOB_DEPENDENCY holds the plural "JTX_JOB_DEPENDENCIES". Read the field's value rather
        /// than spelling a table name from the identifier.
        /// </summary>
        public static string JTX_TABLE_JTX_STATUSES_TABLE = "JTX_STATUS";
        public static string JTX_TABLE_JTX_JOB_TYPES_TABLE = "JTX_JOB_TYPES";
        public static string JTX_TABLE_JTX_JOBS_TABLE = "JTX_JOBS";
        public static string JTX_TABLE_JTX_JOBS_AOI_TABLE = "JTX_JOBS_AOI";
        public static string JTX_TABLE_JTX_PRIORITIES_TABLE = "JTX_PRIORITY";
        public static string JTX_TABLE_JTX_JOB_DATA_TABLE = "JTX_JOB_DATA";
        public static string JTX_TABLE_JTX_JOB_HOLDS_TABLE = "JTX_JOB_HOLDS";
        public static string JTX_TABLE_JTX_HISTORY_TABLE = "JTX_HISTORY";
        public static string JTX_TABLE_JTX_STEP_TYPES_TABLE = "JTX_STEP_TYPE";
        public static string JTX_TABLE_JTX_JOB_STEP_TABLE = "JTX_JOB_STEP";
        public static string JTX_TABLE_JTX_JOB_TYPE_STEP_TABLE = "JTX_JOB_TYPE_STEP";
        public static string JTX_TABLE_JTX_STEP_STATUS_TABLE = "JTX_STEP_STATUS";
        public static string JTX_TABLE_JTX_JOB_STEP_XREF_TABLE = "JTX_JOB_STEP_XREF";
        public static string JTX_TABLE_JTX_JOB_TYPE_STEP_XREF_TABLE = "JTX_JOB_TYPE_STEP_XREF";
        public static string JTX_TABLE_JTX_JOB_QUERIES_TABLE = "JTX_JOB_QUERIES";
        public static string JTX_TABLE_JTX_QUERY_OWNERS_TABLE = "JTX_QUERY_OWNERS";
        public static string JTX_TABLE_JTX_QUERY_CONTAINERS_TABLE = "JTX_QUERY_CONTAINERS";
        public static string JTX_TABLE_JTX_STEP_COMMENTS_TABLE = "JTX_STEP_COMMENTS";
        public static string JTX_TABLE_JTX_LAYERS_TABLE = "JTX_LAYERS";
        public static string JTX_TABLE_JTX_TRANSACTIONS_TABLE = "JTX_TRANSACTIONS";
        public static string JTX_TABLE_JTX_TRANSACTION_SESSIONS_TABLE = "JTX_TRANSACTION_SESSIONS";
        public static string JTX_TABLE_JTX_AUX_PROPS_TABLE = "JTX_AUX_PROPS";
        public static string JTX_TABLE_JTX_JOB_DEPENDENCY_TABLE = "JTX_JOB_DEPENDENCIES";
        public static string JTX_TABLE_JTX_TRANSACTIONS_TEMP_TABLE = "JTX_TRANSACTIONS_TEMP";
        public static string JTX_TABLE_JTX_STATUS_HIST = "JTX_STATUS_HIST";
        public static string JTX_TABLE_JTX_JOB_TYPE_MAP_DOC_TABLE = "JTX_JOB_TYPE_MAP_DOC";
        public static string JTX_TABLE_JTX_PROPERTIES_TABLE = "JTX_PROPERTIES";
        public static string JTX_TABLE_JTX_NOTIFICATIONS = "JTX_NOTIFICATIONS";
        public static string JTX_TABLE_JTX_NOTIFICATION_SUBSCRIBERS = "JTX_NOTIFICATION_SUBSCRIBERS";
        public static string JTX_TABLE_JTX_TOKEN_PARSERS_TABLE = "JTX_TOKEN_PARSERS";
        
        public static string JTX_TABLE_JTX_JOB_TYPE_REL_CLASSES_TABLE = "JTX_JOB_TYPE_REL_CLASSES";
        public static string JTX_TABLE_JTX_PROP_RELATIONSHIPS_TABLE = "JTX_PROP_RELATIONSHIPS";
        public static string JTX_TABLE_JTX_JOB_TYPE_BLOB_TABLE = "JTX_JOB_TYPE_BLOB";
        public static string JTX_TABLE_JTX_JOB_BLOB_TABLE = "JTX_JOB_BLOB";
        public static string JTX_TABLE_JTX_JOBS_DB_TABLE = "JTX_JOBS_DB"; 
        public static string JTX_TABLE_JTX_REPORTS_TABLE = "JTX_REPORTS"; 
        public static string JTX_TABLE_JTX_REPORT_QUERIES_TABLE = "JTX_REPORT_QUERIES"; 
        public static string JTX_TABLE_JTX_JOB_FILTERS_TABLE = "JTX_JOB_FILTERS";
        public static string JTX_TABLE_JTX_JOB_FILTER_XREF_TABLE = "JTX_JOB_FILTER_XREF";
        public static string JTX_TABLE_JTX_USER_GROUP_JOB_FILTERS_TABLE = "JTX_USER_GROUP_JOB_FILTERS";
        public static string JTX_TABLE_JTX_DATABASE_SCHEMA = "JTX_DATABASE_SCHEMA";
        /// <summary>
        /// The identifier repeats TABLE, but the value is just "JTX_TASK_ASSISTANT_WORKFLOWS".
        /// </summary>
        public static string JTX_TABLE_JTX_TABLE_TASK_ASSISTANT_WORKFLOWS = "JTX_TASK_ASSISTANT_WORKFLOWS";
        public static string JTX_TABLE_JTX_JOB_TYPE_PROPERTIES = "JTX_JOB_TYPE_PROPERTIES";
        public static string JTX_TABLE_JTX_CONN_INFO = "JTX_CONN_INFO";
        public static string JTX_TABLE_JTX_DATABASES = "JTX_DATABASES";
	    public static string JTX_TABLE_JTX_LOGIN_INFO = "JTX_LOGIN_INFO";
        
        /// <summary>
        /// These four fields, and the seven after the blank line, lack the JTX_TABLE_ prefix in
        /// their identifiers. They are still table names and are listed in JTX_SYSTEM_TABLES, so a
        /// search by that prefix misses them.
        /// </summary>
        public static string JTX_SPAT_NOTIF_RULES = "JTX_SPAT_NOTIF_RULES";
        public static string JTX_SPAT_NOTIF_RULE_CONDITION = "JTX_SPAT_NOTIF_RULE_CONDITION";
        public static string JTX_SPAT_NOTIF_LAYERS = "JTX_SPAT_NOTIF_LAYERS";
        public static string JTX_SPAT_NOTIF_MATCHES = "JTX_SPAT_NOTIF_MATCHES";

        public static string JTX_HISTORY_SESSIONS = "JTX_HISTORY_SESSIONS";
        public static string JTX_HISTORY_DATASETS = "JTX_HISTORY_DATASETS";
        public static string JTX_DELETED_OBJECTS_TABLE = "JTX_DELETED_OBJECTS";
        public static string JTX_REPLICATION_INFO_TABLE = "JTX_REPLICATION_INFO";
        public static string JTX_MAP_STORE_TABLE = "JTX_MAP_STORE";
        public static string JTX_WORKFLOW_STORE_TABLE = "JTX_WORKFLOW_STORE";
        public static string JTX_OBJECT_PERMISSIONS_TABLE = "JTX_OBJECT_PERMISSIONS";

        /// <summary>
        /// Static initializers run in text order, so this array takes the values the table fields
        /// above hold at that moment. Reassigning one of those fields later does not change the
        /// array, and a field moved below this line would leave a null slot. It has 65 entries, one
        /// per table field above, in an order close to declaration order. The array object is
        /// shared and writable, so a changed element is seen by every reader.
        /// </summary>
        public static string[] JTX_SYSTEM_TABLES = new string[]{
            JTX_TABLE_JTX_USERS_TABLE,
            JTX_TABLE_JTX_USER_GROUPS_TABLE,
            JTX_TABLE_JTX_USER_GROUP_XREF_TABLE,
            JTX_TABLE_JTX_PRIVILEGES_TABLE,
            JTX_TABLE_JTX_PRIV_XREF_TABLE,
            JTX_TABLE_JTX_ACTIVITY_TYPES_TABLE,
            JTX_TABLE_JTX_JOB_ATTACHMENTS_TABLE,
            JTX_TABLE_JTX_HOLD_TYPES_TABLE,
            JTX_TABLE_JTX_STATUSES_TABLE,
            JTX_TABLE_JTX_JOB_TYPES_TABLE,
            JTX_TABLE_JTX_JOBS_TABLE,
            JTX_TABLE_JTX_JOBS_AOI_TABLE,
            JTX_TABLE_JTX_PRIORITIES_TABLE,
            JTX_TABLE_JTX_JOB_DATA_TABLE,
            JTX_TABLE_JTX_JOB_HOLDS_TABLE,
            JTX_TABLE_JTX_HISTORY_TABLE,
            JTX_TABLE_JTX_STEP_TYPES_TABLE,
            JTX_TABLE_JTX_JOB_STEP_TABLE,
            JTX_TABLE_JTX_JOB_TYPE_STEP_TABLE,
            JTX_TABLE_JTX_STEP_STATUS_TABLE,
            JTX_TABLE_JTX_JOB_STEP_XREF_TABLE,
            JTX_TABLE_JTX_JOB_TYPE_STEP_XREF_TABLE,
            JTX_TABLE_JTX_JOB_QUERIES_TABLE,
            JTX_TABLE_JTX_QUERY_OWNERS_TABLE,
            JTX_TABLE_JTX_QUERY_CONTAINERS_TABLE,
            JTX_TABLE_JTX_STEP_COMMENTS_TABLE,
            JTX_TABLE_JTX_LAYERS_TABLE,
            JTX_TABLE_JTX_TRANSACTIONS_TABLE,
            JTX_TABLE_JTX_TRANSACTION_SESSIONS_TABLE,
            JTX_TABLE_JTX_AUX_PROPS_TABLE,
            JTX_TABLE_JTX_JOB_DEPENDENCY_TABLE,
            JTX_TABLE_JTX_TRANSACTIONS_TEMP_TABLE,
            JTX_TABLE_JTX_STATUS_HIST,
            JTX_TABLE_JTX_JOB_TYPE_MAP_DOC_TABLE,
            JTX_TABLE_JTX_PROPERTIES_TABLE,
            JTX_TABLE_JTX_NOTIFICATIONS,
            JTX_TABLE_JTX_NOTIFICATION_SUBSCRIBERS,
            JTX_TABLE_JTX_TOKEN_PARSERS_TABLE,
            JTX_TABLE_JTX_JOB_TYPE_REL_CLASSES_TABLE,
            JTX_TABLE_JTX_PROP_RELATIONSHIPS_TABLE,
            JTX_TABLE_JTX_JOB_TYPE_BLOB_TABLE,
            JTX_TABLE_JTX_JOB_BLOB_TABLE,
            JTX_TABLE_JTX_JOBS_DB_TABLE,
            JTX_TABLE_JTX_REPORTS_TABLE, 
            JTX_TABLE_JTX_REPORT_QUERIES_TABLE,
            JTX_TABLE_JTX_JOB_FILTERS_TABLE,
            JTX_TABLE_JTX_JOB_FILTER_XREF_TABLE,
            JTX_TABLE_JTX_USER_GROUP_JOB_FILTERS_TABLE,
            JTX_TABLE_JTX_DATABASE_SCHEMA,
            JTX_TABLE_JTX_TABLE_TASK_ASSISTANT_WORKFLOWS,
            JTX_TABLE_JTX_CONN_INFO,
            JTX_TABLE_JTX_LOGIN_INFO,
            JTX_TABLE_JTX_DATABASES,
            JTX_TABLE_JTX_JOB_TYPE_PROPERTIES,
            JTX_SPAT_NOTIF_RULES,
            JTX_SPAT_NOTIF_RULE_CONDITION,
            JTX_SPAT_NOTIF_LAYERS,
            JTX_SPAT_NOTIF_MATCHES,
            JTX_HISTORY_SESSIONS,
            JTX_HISTORY_DATASETS,
            JTX_DELETED_OBJECTS_TABLE,
            JTX_REPLICATION_INFO_TABLE,
            JTX_MAP_STORE_TABLE,
            JTX_OBJECT_PERMISSIONS_TABLE,
            JTX_WORKFLOW_STORE_TABLE            
        };
        #endregion

        #region Database Feature Classes
        /// <summary>
        /// Holds the same text as JTX_TABLE_JTX_JOBS_AOI_TABLE, but it is a separate field.
        /// Reassigning either one leaves the other, and JTX_SYSTEM_TABLES, unchanged.
        /// </summary>
        public static string FEATCLASS_AOI = "JTX_JOBS_AOI";
        #endregion

        #region Database Table Names

        /// <summary>
        /// Each field in this region repeats the text of one field in the Database Tables region;
        /// for example, JTX_JOBS_TABLE and JTX_TABLE_JTX_JOBS_TABLE both hold "JTX_JOBS". They are
        /// independent fields and stay equal only while both keep their written values. These
        /// fields are not themselves read into JTX_SYSTEM_TABLES, although their texts appear
        /// there.
        /// </summary>
        public static string JTX_JOBS_TABLE = "JTX_JOBS";
        public static string JTX_TABLE_JOB_BLOB = "JTX_JOB_BLOB";
        public static string JTX_TABLE_JOB_TYPE_BLOB = "JTX_JOB_TYPE_BLOB";
        public static string JTX_TABLE_TRANSACTIONS = "JTX_TRANSACTIONS";
        public static string JTX_TABLE_PROP_RELATIONSHIPS = "JTX_PROP_RELATIONSHIPS";
        public static string JTX_TABLE_JOB_TYPES = "JTX_JOB_TYPES";
        #endregion

        #region Field Names
        /// <summary>
        /// Column names, some of which repeat across tables. FIELD_JOBTYPEID and
        /// FIELD_JTX_JOB_TYPES_ID both hold "JOB_TYPE_ID", and FIELD_CATEGORY equals
        /// FIELD_JTX_JOB_TYPES_CATEGORY, so either field of such a pair gives the same column name.
        /// </summary>
        public static string FIELD_JOBID = "JOB_ID";
        public static string FIELD_JOBNAME = "JOB_NAME";
        public static string FIELD_JOBDESC = "DESCRIPTION";
        public static string FIELD_STAGE = "STAGE";
        public static string FIELD_JOBTYPEID = "JOB_TYPE_ID";
        public static string FIELD_CATEGORY = "CATEGORY";
        public static string FIELD_GENERAL_GUID = "OBJECT_GUID";
        public static string FIELD_GENERAL_MODIFIED = "OBJECT_MODIFIED";
        /// <summary>
        /// Three fields here hold the same "NAME" text (status, property relationship and activity
        /// type), so the value alone cannot show which table a column reference was meant for.
        /// FIELD_JOBDESC and FIELD_JTX_ACTIVITY_TYPES_DESCRIPTION likewise both hold "DESCRIPTION".
        /// </summary>
        public static string FIELD_JTX_STATUS_NAME = "NAME";
        public static string FIELD_JTX_STATUS_CAPTION = "CAPTION";
        public static string FIELD_JTX_PROP_RELATIONSHIPS_NAME = "NAME";
        public static string FIELD_JTX_PROP_RELATIONSHIPS_TABLE_NAME = "TABLE_NAME";
        public static string FIELD_JTX_ACTIVITY_TYPES_ID = "ACT_ID";
        public static string FIELD_JTX_ACTIVITY_TYPES_NAME = "NAME";
        public static string FIELD_JTX_ACTIVITY_TYPES_DESCRIPTION = "DESCRIPTION";
        public static string FIELD_JTX_ACTIVITY_TYPES_MESSAGE = "MESSAGE";   
        /// <summary>
        /// FIELD_JTX_PRIVILEGES_PRIV_ID and FIELD_JTX_PRIV_XREF_PRIV_ID both hold "PRIV_ID", and
        /// FIELD_JTX_PRIV_XREF_GROUP_ID and FIELD_JTX_USER_GROUPS_GROUP_ID both hold "GROUP_ID".
        /// The cross-reference set also has the separate PRIV_UID and GROUP_UID columns.
        /// </summary>
        public static string FIELD_JTX_PRIVILEGES_PRIV_ID = "PRIV_ID";
        public static string FIELD_JTX_PRIVILEGES_PRIV_NAME = "PRIV_NAME";
        public static string FIELD_JTX_PRIVILEGES_PRIV_DESC = "PRIV_DESCRIPTION";
        public static string FIELD_JTX_PRIV_XREF_PRIV_ID = "PRIV_ID";
        public static string FIELD_JTX_PRIV_XREF_GROUP_ID = "GROUP_ID";
        public static string FIELD_JTX_PRIV_XREF_PRIV_UID = "PRIV_UID";
        public static string FIELD_JTX_PRIV_XREF_GROUP_UID = "GROUP_UID";
        public static string FIELD_JTX_USER_GROUPS_GROUP_ID = "GROUP_ID";
        public static string FIELD_JTX_STEP_TYPE_PLATFORM = "PLATFORM";
        public static string FIELD_JTX_JOB_TYPES_DEFAULT_DATA_WS_ID = "DEFAULT_DATA_WS_ID";
        public static string FIELD_JTX_JOB_TYPES_CAN_CHANGE_DATA_WS = "CAN_CHANGE_DATA_WS";
        public static string FIELD_JTX_JOB_TYPES_STATE = "STATE";
        public static string FIELD_JTX_JOB_TYPES_CATEGORY = "CATEGORY";
        public static string FIELD_JTX_JOB_TYPES_ID = "JOB_TYPE_ID";
        public static string FIELD_JTX_PROPERTIES_PROP_NAME = "PROP_NAME";
        public static string FIELD_JTX_PROPERTIES_VALUE = "VALUE";
        public static string FIELD_JTX_DATABASE_SCHEMA_DB_UID = "DATABASE_UID";
        public static string FIELD_JTX_DATABASE_SCHEMA_MAJOR_VERSION = "MAJOR_VERSION";
        public static string FIELD_JTX_DATABASE_SCHEMA_MINOR_VERSION = "MINOR_VERSION";
        public static string FIELD_JTX_DATABASE_SCHEMA_NAME = "DATABASE_NAME";
        public static string FIELD_JTX_QUERY_EDIT_MODE = "EDIT_MODE";
        public static string FIELD_JTX_DEP_JOB_ID = "DEP_JOB_ID";
        public static string FIELD_JOB_BLOB = "JOB_BLOB";
        public static string FIELD_JOBTYPE_BLOB = "JOBTYPE_BLOB";
        public static string FIELD_WORKFLOW_CATEGORY = "WORKFLOW_CATEGORY";
        #endregion

        #region System Properties
        /// <summary>
        /// Keys of repository-wide settings. Early keys run words together in upper case
        /// ("AOIOVERLAP"), while later ones use underscores ("JOB_ID_START_VALUE"). Some values
        /// also differ from their identifiers: JTX_PROPERTY_SHOW_WORKFLOW_STEP_IDS holds
        /// "SHOW_STEP_IDS". A key must therefore be taken from its field, not rebuilt from the
        /// identifier.
        /// </summary>
        public static string JTX_PROPERTY_AOI_OVERLAP = "AOIOVERLAP";
        public static string JTX_PROPERTY_SMTP_SERVER = "SMTP_SERVER";
        public static string JTX_PROPERTY_DEFAULT_SENDER_EMAIL = "DEFAULT_SENDER_EMAIL";
        public static string JTX_PROPERTY_DEFAULT_SENDER_NAME = "DEFAULT_SENDER_NAME";
        public static string JTX_PROPERTY_AUTO_STATUS_ASSIGN = "AUTOSTATUSASSIGN";
        public static string JTX_PROPERTY_USE_STEP_STATUS = "USE_STEP_STATUS";
        public static string JTX_PROPERTY_PROMPT_SDE_PASSWORD = "PROMPTSDEPWD";	
        public static string JTX_PROPERTY_AUTO_ASSIGN_JOB = "AUTOASSIGNJOB";
        /// <summary>
        /// The SHOW...TAB keys in this run are read again by TabPropertyKeys below, which pairs
        /// each with a tab page name by array index.
        /// </summary>
        public static string JTX_PROPERTY_SHOW_AOI_TAB = "SHOWAOITAB";
        public static string JTX_PROPERTY_TRANSACTION_SNAPSHOT = "TRANSACTIONSNAPSHOT";
        public static string JTX_PROPERTY_AUTO_COMMIT_WORKFLOW = "AUTOCOMMITWORKFLOW";
        public static string JTX_PROPERTY_ABORT_POST_UNREG_LAYERS = "ABORTPOSTFORUNREGLAYERS";
        public static string JTX_PROPERTY_JOB_ID_START = "JOB_ID_START_VALUE";
        public static string JTX_PROPERTY_HTML_SUPPORT = "HTML_SUPPORT";
        public static string JTX_PROPERTY_SHOW_WORKFLOW_STEP_IDS = "SHOW_STEP_IDS";
        public static string JTX_PROPERTY_SHOW_EXTPROP_TAB = "SHOWEXTPROPTAB";
        public static string JTX_PROPERTY_SHOW_LINKPROP_TAB = "SHOWLINKPROPTAB";
        public static string JTX_PROPERTY_SHOW_ATTACH_TAB = "SHOWATTACHTAB";
        public static string JTX_PROPERTY_SHOW_HOLDS_TAB = "SHOWHOLDSTAB";
        public static string JTX_PROPERTY_SHOW_DEPENDS_TAB = "SHOWDEPENDSTAB";
        public static string JTX_PROPERTY_SHOW_NOTES_TAB = "SHOWNOTESTAB";
        public static string JTX_PROPERTY_SHOW_HISTORY_TAB = "SHOWHISTORYTAB";
        public static string JTX_PROPERTY_SHOW_MAPVIEW_TAB = "SHOWMAPVIEWTAB";
        public static string JTX_PROPERTY_SHOW_STEPDESC_TAB = "SHOWSTEPDESCTAB";
        /// <summary>
        /// These differ from SHOWEXTPROPTAB and SHOWLINKPROPTAB only by the SHOW prefix, so
        /// mistyping one addresses the other setting without any error.
        /// </summary>
        public static string JTX_PROPERTY_EXTPROP_TABNAME = "EXTPROPTAB";
        public static string JTX_PROPERTY_LINKPROP_TABNAME = "LINKPROPTAB";
        public static string JTX_PROPERTY_CONFIRM_PROCEDURAL_CHECK = "CONFIRMPROCEDURALCHECK";
        public static string JTX_PROPERTY_AUTO_CLOSE_JOB = "AUTOCLOSEJOB";
        public static string JTX_PROPERTY_AOI_SELECTION_COLOR = "AOISELECTIONCOLOR";
        public static string JTX_PROPERTY_ZOOM_TO_AOI = "ZOOMTOAOI";
        public static string JTX_PROPERTY_REQUIRE_PROCEDURAL_CHECK_START = "REQUIREPROCEDURALCHECKSTART";
        public static string JTX_PROPERTY_USE_USER_DOMAIN = "USEUSERDOMAIN";
        public static string JTX_PROPERTY_MAPVIEW_MAP_GUID = "MAPVIEW_MAP_GUID";
        /// <summary>
        /// The four WF_SEL_STEP keys, and AOISELECTIONCOLOR above, match by name the fields in the
        /// Default property values region further down. This class does not link a key to its
        /// default.
        /// </summary>
        public static string JTX_PROPERTY_SELECTED_STEP_OUTLINE_COLOR = "WF_SEL_STEP_OUTLINE_COLOR";
        public static string JTX_PROPERTY_SELECTED_STEP_OUTLINE_WIDTH = "WF_SEL_STEP_OUTLINE_WIDTH";
        public static string JTX_PROPERTY_SELECTED_STEP_FILL_COLOR = "WF_SEL_STEP_FILL_COLOR";
        public static string JTX_PROPERTY_SELECTED_STEP_TEXT_COLOR = "WF_SEL_STEP_TEXT_COLOR";
        public static string JTX_PROPERTY_DATA_WORKSPACE_SELECTOR = "DATA_WORKSPACE_SELECTOR";
        public static string JTX_PROPERTY_SEND_SPAT_NOTIF_CUSTOM_POST = "SEND_SN_CUSTOM_POST";
        public static string JTX_PROPERTY_SHOW_STEP_PERCENT = "SHOW_STEP_PERCENT_COMPLETE";
        public static string JTX_PROPERTY_RESTRICT_AOI_OPTION = "RESTRICT_AOI_OPTION";
        public static string JTX_PROPERTY_RESTRICT_AOI_OPERATOR = "RESTRICT_AOI_OPERATOR";
        public static string JTX_PROPERTY_SMTP_USERNAME = "SMTP_USERNAME";
        public static string JTX_PROPERTY_SMTP_PASSWORD = "SMTP_PASSWORD";
        public static string JTX_PROPERTY_SMTP_PORT = "SMTP_PORT";
        public static string JTX_PROPERTY_SMTP_PROTOCOL = "SMTP_PROTOCOL";
        public static string JTX_PROPERTY_SHOW_PENDING_DAYS = "SHOW_PENDING_DAYS";
        public static string JTX_PROPERTY_PENDING_DAYS_USE_HOLDS = "PENDING_DAYS_USE_HOLDS";
        #endregion

        #region User Properties
        /// <summary>
        /// User property names are written in mixed case, unlike the upper-case system keys above,
        /// and no array in this class lists them.
        /// </summary>
        public static string USER_PROPERTY_AUTO_FIT_WORKFLOW = "AutoFitWorkflow";
        public static string USER_PROPERTY_AUTO_SELECT_STEP = "AutoSelectStep";
        #endregion

        #region Registry Keys
        /// <summary>
        /// The two paths differ only in the letter case of the first segment. Windows registry key
        /// names are case-insensitive, so the text alone names the same subkey path, and the hive
        /// each is opened under is chosen by the caller. The 10.1 segment also appears in
        /// JTXRegLicense, ARCCATALOG_TEMP_PATH, APPDATA_FOLDER, SOFTWARE_ARCGIS_KEY and
        /// ARCMAP_USER_SETTINGS, and nothing derives one of these from another.
        /// </summary>
        public static string CURRENT_USER_JTX_KEY = "Software\\ESRI\\WMX\\10.1";
        public static string LOCALMACHINE_JTX_KEY = "SOFTWARE\\ESRI\\WMX\\10.1";

        /// <summary>
        /// These entries contain no backslash, so each is a single name rather than a path.
        /// INSTALLDIR_KEY and ARCGIS_INSTALLDIR_KEY below both hold "InstallDir".
        /// </summary>
        public static string INSTALLDIR_KEY = "InstallDir";
        public static string CONNPATH_KEY = "ConnPath";
        public static string JOBSPATH_KEY = "JobsPath";
        public static string PACKAGESPATH_KEY = "PackagesPath";
        public static string LOGLEVEL_KEY = "LogLevel";
        /// <summary>
        /// A relative folder path with no root. Its text equals CURRENT_USER_JTX_KEY with the
        /// leading Software segment removed, so it must be joined onto a base folder to form a full
        /// path.
        /// </summary>
        public static string APPDATA_FOLDER = "ESRI\\WMX\\10.1";
        public static string EnvESRISoftwareClass = "ESRI_SOFTWARE_CLASS";

        public static string SOFTWARE_ARCGIS_KEY = "SOFTWARE\\ESRI\\Desktop10.1";
        public static string ARCMAP_USER_SETTINGS = "Software\\ESRI\\Desktop10.1\\ArcMap\\Settings";
        public static string ARCGIS_INSTALLDIR_KEY = "InstallDir";
        public static string ARCMAP_LAYERVIS_KEY = "LayerVisibility";
        /// <summary>
        /// Lacks the 10.1 segment, so it is a different path from ARCMAP_USER_SETTINGS rather than
        /// another spelling of it.
        /// </summary>
        public static string ARCMAP_USER_SETTINGS_OLD = "Software\\ESRI\\ArcMap\\Settings";
        public static string REPLICATION_TIMEOUT_KEY = "ReplicationTimeout";
        public static string SHOW_INFRACUSTOMIZE_KEY = "InfragisticsCustomize";
        public static string WMX_CONN_FACTORY_KEY = "ConnectionSettings";
                
        /// <summary>
        /// ARCGIS_TOOLBOXES_FOLDER and WMX_TOOLBOXES_FOLDER are both relative paths; the second is
        /// the first with a Geoprocessing segment in front. JTX_TOOLBOX contains spaces, which
        /// matters wherever it is placed unquoted on a command line.
        /// </summary>
        public static string ARCGIS_TOOLBOXES_FOLDER = "ArcToolbox\\Toolboxes";        
        public static string JTX_TOOLBOX = "Workflow Manager Tools";
        public static string JTX_CREATEJOBDATAREAPLICA = "CreateJobDataReplica";
        public static string JTX_SYNCHRONIZEJOBDATA = "SynchronizeJobData";
        public static string JTX_CLEARREPLICATIONINFO = "ClearJobReplicationInfo";
        public static string WMX_TOOLBOXES_FOLDER = @"Geoprocessing\ArcToolbox\Toolboxes";       

        #endregion

        #region Privilege names
        /// <summary>
        /// PRIV_MANAGE_ATTACHMENTS and PRIV_CAN_MANAGE_ATTACHMENTS below both hold
        /// "ManageAttachments", so a check against either field matches the same privilege.
        /// </summary>
        public static string PRIV_CAN_CHANGE_JOB_OWNER = "CanChangeJobOwner";
        public static string PRIV_MANAGE_QUERY = "ManageQuery";
        public static string PRIV_MANAGE_VERSION = "ManageVersion";
        public static string PRIV_MANAGE_AOI = "ManageAOI";
        public static string PRIV_CREATE_VERSION = "CreateVersion";
        public static string PRIV_MANAGE_HOLDS = "ManageHolds";
        public static string PRIV_MANAGE_DEPENDENCIES = "ManageDependencies";
        public static string PRIV_INDIVIDUAL_JOB_ASSIGN = "IndividualJobAssign";
        public static string PRIV_GROUP_JOB_ASSIGN = "GroupJobAssign";
        public static string PRIV_ASSIGN_ANY_JOB = "AssignAnyJob";
        public static string PRIV_MANAGE_WORKFLOW = "ManageWorkflow";
        public static string PRIV_CAN_SET_STEP = "CanSetStep";
        public static string PRIV_ASSIGN_ANY_STEP = "AssignAnyStep";
        public static string PRIV_GROUP_STEP_ASSIGN = "GroupStepAssign";
        public static string PRIV_INDIVIDUAL_STEP_ASSIGN = "IndividualStepAssign";
        public static string PRIV_UPDATE_PROPS = "UpdateProperties";
        public static string PRIV_MANAGE_ATTACHMENTS = "ManageAttachments";
        public static string PRIV_MANAGE_LINKED_PROPS = "ManageLinkedProperties";
        public static string PRIV_MANAGE_EXT_PROPS = "ManageExtendedProperties";
        public static string PRIV_MANAGE_DATA_WORKSPACE = "ManageDataWorkspace";
        public static string PRIV_CAN_MANAGE_ATTACHMENTS = "ManageAttachments";
        public static string PRIV_CAN_UPDATE_PROPS_FOR_HELD_JOBS = "CanUpdatePropsForHeldJobs";
        public static string PRIV_CAN_ADD_COMMENTS_FOR_HELD_JOBS = "CanAddCommentsForHeldJobs";
        public static string PRIV_CAN_ADD_ATTACHES_FOR_HELD_JOBS = "CanAddAttachesForHeldJobs";
        /// <summary>
        /// Some privilege names equal history activity names further down: "CreateVersion",
        /// "CreateJob", "CloseJob" and "UpdateProperties" each appear in both sets. A bare string
        /// therefore cannot show which set it came from.
        /// </summary>
        public static string PRIV_CREATE_JOB = "CreateJob";
        public static string PRIV_CLOSE_JOB = "CloseJob";
        public static string PRIV_DELETE_JOBS = "DeleteJobs";
        public static string PRIV_CAN_SET_DB_LOGIN = "CanSetDatabaseLogin";
        public static string PRIV_CAN_EXPORT_TRANSACTIONS = "CanExportTransactions";
        public static string PRIV_DELETE_VERSION = "DeleteVersion";
        public static string PRIV_DELETE_MXD = "DeleteMXD";
        public static string PRIV_AOI_OVERLAP_OVERRIDE = "AOIOverlapOverride";
        public static string PRIV_MANAGE_REPLICATION = "ManageReplication";
        public static string PRIV_CAN_UPDATE_USER_PROFILE = "CanUpdateUserProfile";
        public static string PRIV_CAN_SUBSCRIBE_NOTIFICATIONS = "CanSubscribeToNotifications";
        public static string PRIV_CAN_RECREATE_WORKFLOW = "CanRecreateWorkflow";
        public static string PRIV_EXPORT_JOBS = "ExportJobs";
        public static string PRIV_REOPEN_CLOSED_JOBS = "CanReopenClosedJobs";
        #endregion

        #region Job & workflow history entry types
        /*
        The following activity types are used to populate the HISTORY table.
        */
        public static string ACTTYPE_CREATE_VERSION = "CreateVersion";
        /// <summary>
        /// ACTTYPE_STEP_COMPLETED, ACTTYPE_STEP_STARTED and ACTTYPE_STEP_SET hold the same text as
        /// NOTIF_STEP_COMPLETED, NOTIF_STEP_STARTED and NOTIF_STEP_SET. Other pairs are worded
        /// differently, for example "UpdateExProperties" against "ExtendedPropsUpdated", so no
        /// single rule turns an activity name into a notification name.
        /// </summary>
        public static string ACTTYPE_ADD_ATTACHMENT = "AddAttachment";
        public static string ACTTYPE_DEL_ATTACHMENT = "DeleteAttachment";
        public static string ACTTYPE_COMMENT = "Comment";
        public static string ACTTYPE_UPDATE_AOI = "UpdateAOI";
        public static string ACTTYPE_ADD_HOLD = "AddHold";
        public static string ACTTYPE_RELEASE_HOLD = "ReleaseHold";
        public static string ACTTYPE_ADD_DEPENDENCY = "AddDependency";
        public static string ACTTYPE_DEL_DEPENDENCY = "DeleteDependency";
        public static string ACTTYPE_CREATE_JOB = "CreateJob";
        public static string ACTTYPE_CLONE_JOB = "CloneJob";
        /// <summary>
        /// Because these values are written into history rows, renaming one here leaves the
        /// existing rows with the old text, which then no longer matches the field.
        /// </summary>
        public static string ACTTYPE_CLOSE_JOB = "CloseJob";
        public static string ACTTYPE_ASSIGN_JOB = "AssignJob";
        public static string ACTTYPE_ASSIGN_STEP = "AssignStep";
        public static string ACTTYPE_COMMIT_WORKFLOW = "CommitWorkflow";
        public static string ACTTYPE_STEP_COMPLETED = "StepCompleted";
        public static string ACTTYPE_UPDATE_WORKFLOW = "UpdateWorkflow";
        public static string ACTTYPE_STEP_SET = "StepSet";
        public static string ACTTYPE_START_STEP_EXEC = "StartStepExec";
        public static string ACTTYPE_STOP_STEP_EXEC = "StopStepExec";
        public static string ACTTYPE_UPDATE_PROPS = "UpdateProperties";
        public static string ACTTYPE_UPDATE_EXT_PROPS = "UpdateExProperties";
        public static string ACTTYPE_ADD_LINK_PROP = "AddLinkProperty";
        public static string ACTTYPE_DELETE_LINK_PROP = "DeleteLinkProperty";
        public static string ACTTYPE_UPDATE_LINK_PROP = "UpdateLinkProperty";
        public static string ACTTYPE_STEP_STARTED = "StepStarted";
        public static string ACTTYPE_CLOSEDJOB_REOPEN = "ReopenClosedJob";
        public static string ACTTYPE_UPDATE_VERSION = "UpdateVersion";
		
		// history entries related to database switching
		public static string OVERRIDE_ASSIGNED_MODE = "[ASSIGNED_MODE]";
		/// <summary>
		/// The token includes its square brackets, so matching it in text needs the whole bracketed
		/// string. AUTO and MANU hold the two alternative words grouped with it.
		/// </summary>
		public static string OVERRIDE_ASSIGNED_MODE_AUTO = "automatically";
		public static string OVERRIDE_ASSIGNED_MODE_MANU = "manually";
        #endregion

        #region Notification names
        /*
        The following notification names are used to send event data for notification
        subscriptions and spatial notifications.  These names are stored in the 
        JTX_NOTIFICATIONS and JTX_SPAT_NOTIF_RULE_CONDITIONS tables. 
        */
        public static string NOTIF_AOI_UPDATED = "AOIUpdated";
        /// <summary>
        /// Since these names are kept in table rows, changing a value here leaves the earlier rows
        /// and subscriptions with the old text, and they then no longer equal the field.
        /// </summary>
        public static string NOTIF_VERSION_CREATED = "VersionCreated";
        public static string NOTIF_HOLD_ADDED = "HoldAdded";
        public static string NOTIF_HOLD_RELEASED = "HoldReleased";
        public static string NOTIF_JOB_CREATED = "JobCreated";
        public static string NOTIF_JOB_CLONED = "JobCloned";
        public static string NOTIF_JOB_CLOSED = "JobClosed";
        public static string NOTIF_JOB_ASSIGNED = "JobAssigned";
        public static string NOTIF_STEP_ASSIGNED = "StepAssigned";
        public static string NOTIF_WORKFLOW_UPDATED = "WorkflowUpdated";
        public static string NOTIF_WORKFLOW_COMMITTED = "WorkflowCommitted";
        public static string NOTIF_STEP_COMPLETED = "StepCompleted";
        public static string NOTIF_STEP_STARTED = "StepStarted";
        public static string NOTIF_STEP_EXECUTION_FINISHED = "StepExecutionFinished";
        public static string NOTIF_STEP_SET = "StepSet";
        public static string NOTIF_PROPS_UPDATED = "PropertiesUpdated";
        public static string NOTIF_EX_PROPS_UPDATED = "ExtendedPropsUpdated";
        public static string NOTIF_LINK_PROP_ADDED = "LinkPropertyAdded";
        public static string NOTIF_LINK_PROP_DELETED = "LinkPropertyDeleted";
        public static string NOTIF_LINK_PROP_UPDATED = "LinkPropertyUpdated";
        public static string NOTIF_DEP_ADD = "DependencyAdded";
        public static string NOTIF_DEP_DELETED = "DependencyDeleted";
        public static string NOTIF_ATTACHMENT_ADDED = "AttachmentAdded";
        public static string NOTIF_ATTACHMENT_DELETED = "AttachmentDeleted";
        public static string NOTIF_NOTES_UPDATED = "NotesUpdated";
        public static string NOTIF_CLOSEDJOB_REOPENED = "ClosedJobReopened";
        public static string NOTIF_VERSION_UPDATED = "VersionUpdated";
        #endregion

        #region Job Panel
        /*
        The following constants are used to signify type of object being activated
        */
        public static string JTX_OBJTYPE_REPORT = "Report";
        public static string JTX_OBJTYPE_JOBPANEL = "JobPanel";
        public static string JTX_OBJTYPE_RESULTSPANEL = "ResultsPanel";

        /// <summary>
        /// This is also the value DateTime.FromOADate(0) returns, the origin of the OLE Automation
        /// date scale. DateTime equality compares ticks only, so a value matches only if it is
        /// exactly midnight of this day.
        /// </summary>
        public static DateTime NullDate = new DateTime(1899, 12, 30); // the JET db NULL date value

        /// <summary>
        /// Five stage names, so a valid index runs from 0 to 4. Array.IndexOf uses ordinal,
        /// case-sensitive string equality and returns -1 for any text not listed, including the
        /// same word in another letter case.
        /// </summary>
        public static string[] STAGES = new string[] {
            "Created",
            "ReadyToWork",
            "Working",
            "DoneWorking",
            "Closed" };
        #endregion

        #region Hold status
        /// <summary>
        /// Hold activity is carried as the words "Yes" and "No" rather than a bool, so readers
        /// compare text, and any other value matches neither.
        /// </summary>
        public static string HOLD_STATUS_ACTIVE_YES = "Yes";
        public static string HOLD_STATUS_ACTIVE_NO = "No";
        #endregion

        #region Default property values        
        /// <summary>
        /// Defaults for the selected-step and AOI colour keys, stored as 32-bit integers written in
        /// hex. Workflow_DefaultSelectedStepOutlineWidth is a plain number, not a colour.
        /// </summary>
        public static int Workflow_DefaultSelectedStepFillColor = 0x00FFFF9B;
        public static int Workflow_DefaultSelectedStepOutlineColor = 0x00000000;
        public static int Workflow_DefaultSelectedStepOutlineWidth = 1;
        public static int Workflow_DefaultSelectedStepTextColor = 0x00000000;
        public static int AOI_DefaultSelectionFillColor = 0x000000ff;
        #endregion

        #region Miscellaneous
        /// <summary>
        /// Uses Oracle format-model elements (MM, DD, YYYY, HH24, MI, SS), not .NET format
        /// specifiers. Passed to DateTime.ToString, it would not give the intended text.
        /// </summary>
        public static string OracleDateFormatString = "MM-DD-YYYY HH24:MI:SS";
        /// <summary>
        /// A .NET custom format, where letter case matters: "MM" is the month, "dd" the day and
        /// "yyyy" the year. For example, the fifth day of the third month formats as 03-05 followed
        /// by a dash and the four-digit year.
        /// </summary>
        public static string QUERY_SHORT_DATE_FORMAT = "MM-dd-yyyy";
        /// <summary>
        /// Here "mm" means minutes, not month, and "HH" is the 24-hour hour. In .NET custom formats
        /// ":" is the culture's time separator, so a colon is guaranteed only when formatting with
        /// CultureInfo.InvariantCulture or a culture that uses one.
        /// </summary>
        public static string QUERY_SHORT_TIME_FORMAT = "HH:mm:ss";
        #endregion

        #region Log levels
        // message types and levels passed to IJTXDatabase.LogMessage; the log level
        // (GetJTXLogLevel, 3 by default) must reach JTX_LOGLEVEL_DEBUG for debug output
        public static int JTX_LOGLEVEL_DEBUG = 4;
        public static int JTX_LOGLEVEL_ERROR = 5;
        public static int JTX_LOGLEVEL_LOW = 100;
        public static int JTX_LOGLEVEL_HIGH = 500;
        #endregion

        #region Storage keys
        /// <summary>
        /// Storage key names in mixed case. ZOOM_TO_AOI_KEY ("ZoomToAOI") differs from
        /// JTX_PROPERTY_ZOOM_TO_AOI ("ZOOMTOAOI") only in letter case, so a case-insensitive lookup
        /// over a store holding both could not tell them apart.
        /// </summary>
        public static string STORE_MAPS_KEY = "StoreMaps";
        public static string SHARED_FOLDER_KEY = "SharedFolder";
        public static string STORE_TA_HISTORY_KEY = "StoreTAHistory";
        public static string REPOINT_KEY = "RepointMXD";
        public static string CHANGE_VERSION_KEY = "ChangeVersion";
        public static string CHANGE_USER_KEY = "ChangeUser";
        public static string ZOOM_TO_AOI_KEY = "ZoomToAOI";
        public static string CLIP_TO_AOI_KEY = "ClipToAOI";
        public static string AOI_FACTOR_KEY = "AOIFactor";
        public static string EXECUTE_GUID_KEY = "ExecuteGUID";
        public static string TA_WORKFLOWS_KEY = "TAWorkflows";
        public static string JOB_ID_KEY = "JobID";
        public static string FIRE_EVENTS_KEY = "FireEvents";
        public static string SHOW_AOI_KEY = "ShowAOI";
        public static string ENABLED_WMX_EXT_KEY = "EnabledWMXExt";
        #endregion

        #region Tab Pages
        /*
        The tab page names and names of related properties that determine if the 
        tab page should be shown.
        */
        public static string[] TabNames = new string[] {
            "ESRI.ArcGIS.JTXUI.subpanelResultsList",
            "ESRI.ArcGIS.JTXUI.subpanelResultsMap",
            "ESRI.ArcGIS.JTXUI.subpanelProperties",
            "ESRI.ArcGIS.JTXUI.subpanelExProperties",
            "ESRI.ArcGIS.JTXUI.subpanelLinkedProperties",
            "ESRI.ArcGIS.JTXUI.subpanelHistory",
            "ESRI.ArcGIS.JTXUI.subpanelNotes",
            "ESRI.ArcGIS.JTXUI.subpanelAOI",
            "ESRI.ArcGIS.JTXUI.subpanelAttachments",
            "ESRI.ArcGIS.JTXUI.subpanelHolds",
            "ESRI.ArcGIS.JTXUI.subpanelDependencies",
            "ESRI.ArcGIS.JTXUI.subpanelStepDescription",
            "ESRI.ArcGIS.JTXUI.subpanelWorkflow" };

        /// <summary>
        /// Parallel to TabNames: both arrays have 13 entries, and element i here is the
        /// show-setting key for tab page i. For example, index 1 pairs subpanelResultsMap with
        /// SHOWMAPVIEWTAB. Indexes 0, 2 and 12 (ResultsList, Properties, Workflow) hold null, so a
        /// lookup must test for null before using the key. Inserting a tab into one array and not
        /// the other shifts every later pairing. The entries are the property fields' values when
        /// the initializer ran.
        /// </summary>
        public static string[] TabPropertyKeys = new string[] {
            null,
            JTX_PROPERTY_SHOW_MAPVIEW_TAB,
            null,
            JTX_PROPERTY_SHOW_EXTPROP_TAB,
            JTX_PROPERTY_SHOW_LINKPROP_TAB,
            JTX_PROPERTY_SHOW_HISTORY_TAB,
            JTX_PROPERTY_SHOW_NOTES_TAB,
            JTX_PROPERTY_SHOW_AOI_TAB,
            JTX_PROPERTY_SHOW_ATTACH_TAB,
            JTX_PROPERTY_SHOW_HOLDS_TAB,
            JTX_PROPERTY_SHOW_DEPENDS_TAB,
            JTX_PROPERTY_SHOW_STEPDESC_TAB,
            null
        };
        #endregion

        #region Workflow package file extension
        /// <summary>
        /// Includes the leading dot, the same form Path.GetExtension returns, so the two can be
        /// compared directly.
        /// </summary>
        public static string WORKFLOW_MGR_PKG_EXT = ".wpk";
        #endregion

        #region Task Assistant name resource names
        /*
        These strings correspond to the string table entries in the 
        ArcGIS.JTX.Utilities.Resources.resx file.
        */
        public static string JOBTYPE_STATE_ACTIVE = ESRI.ArcGIS.JTX.Utilities.Properties.Resources.JobTypeStateActive;
        /// <summary>
        /// These take their values from the generated resource class when the static initializer
        /// runs. They hold the text for the UI culture current at that moment and do not follow
        /// later culture changes. They are the only string fields here that are not set from a
        /// literal.
        /// </summary>
        public static string JOBTYPE_STATE_DRAFT = ESRI.ArcGIS.JTX.Utilities.Properties.Resources.JobTypeStateDraft;
        public static string JOBTYPE_STATE_RETIRED = ESRI.ArcGIS.JTX.Utilities.Properties.Resources.JobTypeStateRetired;
       
        #endregion

        #region Publish Server Object

        /// <summary>
        /// Service setting names mix PascalCase ("MinInstances") with camelCase
        /// ("recycleInterval"), so each is kept exactly as written. JTXSO_SERVICE_NAME holds the
        /// same "ServiceName" text as PUBLISH_SERVICE_NAME below.
        /// </summary>
        public static string JTXSO_TYPE_NAME = "WMServer";

        public static string JTXSO_SERVICE_NAME = "ServiceName";
        public static string JTXSO_SERVICE_FOLDER = "FolderName";
        public static string JTXSO_SERVICE_RECYCLE_INT = "recycleInterval";
        public static string JTXSO_SERVICE_RECYCLE_START = "recycleStartTime";
        public static string JTXSO_SERVICE_CLUSTER = "Cluster";
        public static string JTXSO_SERVICE_CONNECTIONSTR = "connectionString";

        public static string JTXSO_SERVICE_MANUALTXN = "manualTransactions";
        public static string JTXSO_SERVICE_OUTDIR = "outputDir";
        public static string JTXSO_SERVICE_OUTLINK = "virtualOutputDir";        
        public static string JTXSO_SERVICE_REPONAME = "repositoryName";
        public static string JTXSO_SERVICE_REPODESC = "description";

        public static string JTXSO_SERVICE_MININSTANCES = "MinInstances";
        public static string JTXSO_SERVICE_MAXINSTANCES = "MaxInstances";
        public static string JTXSO_SERVICE_INSTANCES_PER_CONTAINER = "InstancesPerContainer";
        public static string JTXSO_SERVICE_WAITTIMEOUT="WaitTimeout";
        public static string JTXSO_SERVICE_IDLETIMEOUT="IdleTimeout";        
        public static string JTXSO_SERVICE_USAGETIMEOUT ="UsageTimeout";
        public static string JTXSO_SERVICE_CLEANUPTIMEOUT = "CleanupTimeout";
        public static string JTXSO_SERVICE_KEEPALIVE ="keepAliveInterval";
        public static string JTXSO_SERVICE_STARTUPTIMEOUT ="StartupTimeout";
        public static string JTXSO_SERVICE_ISOLATION = "Isolation";        
        public static string JTXSO_SERVICE_STARTUPTYPE = "StartupType";
        /// <summary>
        /// The value "configuredState" is unrelated to the identifier, as is "virtualOutputDir" for
        /// JTXSO_SERVICE_OUTLINK, so search by value when tracing where a setting is used.
        /// </summary>
        public static string JTXSO_SERVICE_STARTAFTERCREATE ="configuredState";
        public static string JTXSO_SERVICE_OVERWRITE="OverwriteExisting";        

        #endregion
    
        #region Publich Service Object

        /// <summary>
        /// The publishing names overlap only partly with the server-object names above:
        /// PUBLISH_SERVICE_FOLDER is "ServiceFolder", whereas JTXSO_SERVICE_FOLDER is "FolderName".
        /// The two groups are not interchangeable even where one name repeats.
        /// </summary>
        public static string PUBLISH_SERVICE_DEF_TYPE = "ServiceDefinitionType";
        public static string PUBLISH_SERVICE_NAME = "ServiceName";
        public static string PUBLISH_SERVICE_FOLDER = "ServiceFolder";
        public static string PUBLISH_SERVICE_CONN_NAME = "ServiceConnectionName";
        public static string PUBLISH_SERVICE_SD_LOCATION = "ServiceDefinitionLocation";
        #endregion

        #region Property Names
		public static string PROPERTY_USER = "USER";
        public static string PROPERTY_PASSWORD = "PASSWORD";
        public static string PROPERTY_SERVER = "SERVER";
        public static string PROPERTY_INSTANCE = "INSTANCE";
        public static string PROPERTY_DATABASE = "DATABASE";
        public static string PROPERTY_VERSION = "VERSION";
        public static string PROPERTY_DBCLIENT = "DBCLIENT";
        public static string PROPERTY_DBCONN = "DB_CONNECTION_PROPERTIES";
        public static string PROPERTY_PROJ_INSTANCE = "PROJECT_INSTANCE";
        public static string PROPERTY_AUTHMODE = "AUTHENTICATION_MODE";
        public static string PROPERTY_HISTORICAL_TIMESTAMP = "HISTORICAL_TIMESTAMP";
        public static string PROPERTY_HISTORICAL_NAME = "HISTORICAL_NAME";

        /// <summary>
        /// Built when the static initializer runs from four of the fields above, so it holds their
        /// values as of then: DBCLIENT, DB_CONNECTION_PROPERTIES, DATABASE and USER. PASSWORD,
        /// SERVER, INSTANCE, VERSION, PROJECT_INSTANCE, AUTHENTICATION_MODE and the two HISTORICAL
        /// names are not in it, so a loop over this array skips them.
        /// </summary>
        public static string[] PROPERTY_STORED_PROPS = new string[] 
        {
            PROPERTY_DBCLIENT,
            PROPERTY_DBCONN,
            PROPERTY_DATABASE,  
			PROPERTY_USER
        };
        #endregion

        #region Help properties
        /// <summary>
        /// Both are relative names with no root: PATH_TO_HELP is a folder name and HELPCHM_NAME a
        /// file name. A full path comes from joining them onto a base folder, which this class does
        /// not supply.
        /// </summary>
        public static string PATH_TO_HELP = "Help";
        public static string HELPCHM_NAME = "arcgis_workflow_manager.chm";
        #endregion
    }
}
