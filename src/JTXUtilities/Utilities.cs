using System;
using System.Data;
using System.Configuration;
using System.Text;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Data.Common;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;
using System.Collections.Generic;
using System.Security;
using System.Security.AccessControl;
using System.Security.Cryptography;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Display;
using Microsoft.Win32;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.Version;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.Utilities.Properties;

namespace ESRI.ArcGIS.JTX.Utilities
{
    /// <summary>
    /// A set of general purpose functions used in JTX
    /// </summary>
    public static class JTXUtilities
    {
        #region Private Instance Vars
        //Used by JTXCATIDType
        private static Dictionary<JTXUtilities.JTXCATIDType, bool> m_createdCategories = new Dictionary<JTXUtilities.JTXCATIDType, bool>();
        #endregion

        #region Type Declarations
        /// <summary>
        /// Enumeration for JTX Category Type
        /// </summary>
        public enum JTXCATIDType
        {
            /// <summary>
            /// Custom Step Type
            /// </summary>
            CustomSteps,
            /// <summary>
            /// Job Callback Type
            /// </summary>
            JobCallbacks,
            /// <summary>
            /// Spatial Notifier Types
            /// </summary>
            SpatialNotifiers,
            /// <summary>
            /// Spatial Notifier Editor Type
            /// </summary>
            SpatialNotifierEditors
        };
        #endregion

        #region Registration Utility Methods

        /// <summary>
        /// Registers JTX-specific component category guids
        /// </summary>
        public static void RegisterJTXCustomStep(string strRegKey)
        {
            // Custom steps, spatial notifier editors and spatial notifiers each register under
            // their own CATID from GetJTXCATIDString.
            RegisterCATID(strRegKey, JTXUtilities.JTXCATIDType.CustomSteps);
        }

        /// <summary>
        /// Registers JTX-specific component category guids
        /// </summary>
        public static void RegisterSpatialNotifierEditor(string strRegKey)
        {
            RegisterCATID(strRegKey, JTXUtilities.JTXCATIDType.SpatialNotifierEditors);
        }

        /// <summary>
        /// Registers JTX-specific component category guids
        /// </summary>
        public static void RegisterSpatialNotifier(string strRegKey)
        {
            RegisterCATID(strRegKey, JTXUtilities.JTXCATIDType.SpatialNotifiers);
        }

        private static void RegisterCATID(string strRegKey, JTXUtilities.JTXCATIDType CATIDType)
        {
            // The flag is kept per process, so the category is created at most once per type per
            // process. Later calls only write the Implemented Categories key.
            if (!m_createdCategories.ContainsKey(CATIDType) || !m_createdCategories[CATIDType])
            {
                // For Desktop registration, bind to the ArcMap Engine runtimeto make the assembly
                // available to the current application if we're not currently in an ESRI application
                bool bReturn = false;

                // Binding is tried in the order Desktop, EngineOrDesktop, Server, and stops at the
                // first success. The result is not checked after the last attempt.
                bReturn = RuntimeManager.Bind(ProductCode.Desktop);
                if (!bReturn) bReturn = RuntimeManager.Bind(ProductCode.EngineOrDesktop);
                if (!bReturn) bReturn = RuntimeManager.Bind(ProductCode.Server);

                // An ESRI UID object is needed to provide the ID for the component category
                UID CategoryID = new UIDClass();
                CategoryID.Value = GetJTXCATIDString(CATIDType);

                // Register the component category to make it usable
                SystemUtilities.CreateComponentCategory("JTX Custom Steps", CategoryID);

                // When we've created the original category, add the CATID to the Categories local variable
                // so we don't do repetitive calls to DoesComponentCategoryExists in the future
                if (!m_createdCategories.ContainsKey(CATIDType))
                {
                    m_createdCategories.Add(CATIDType, true);
                }
                else
                {
                    m_createdCategories[CATIDType] = true;
                }
            }

            // Register the class object as a member of the component category
            RegistryKey regKey = Registry.ClassesRoot;
            // Drops the first 18 characters of strRegKey, which is the length of
            // "HKEY_CLASSES_ROOT\", and opens the rest relative to Registry.ClassesRoot. A key
            // shorter than 18 characters throws ArgumentOutOfRangeException.
            regKey.CreateSubKey(strRegKey.Substring(18) + @"\Implemented Categories\" + JTXUtilities.GetJTXCATIDString(CATIDType)).Close();
        }


        /// <summary>
        /// Unregisters JTX-specific component category guids
        /// </summary>
        public static void UnregisterJTXCustomStep(string strRegKey)
        {
            RegistryKey regKey = Registry.ClassesRoot;
            // DeleteSubKey throws ArgumentException if the category key is missing, so
            // unregistering an unregistered class fails.
            regKey.DeleteSubKey(strRegKey.Substring(18) + @"\Implemented Categories\" + JTXUtilities.GetJTXCATIDString(JTXUtilities.JTXCATIDType.CustomSteps));
        }

        /// <summary>
        /// Unregisters JTX-specific component category guids
        /// </summary>
        public static void UnregisterSpatialNotifierEditor(string strRegKey)
        {
            RegistryKey regKey = Registry.ClassesRoot;
            regKey.DeleteSubKey(strRegKey.Substring(18) + @"\Implemented Categories\" + JTXUtilities.GetJTXCATIDString(JTXUtilities.JTXCATIDType.SpatialNotifierEditors));
        }

        /// <summary>
        /// Unregisters JTX-specific component category guids
        /// </summary>
        public static void UnregisterSpatialNotifier(string strRegKey)
        {
            RegistryKey regKey = Registry.ClassesRoot;
            regKey.DeleteSubKey(strRegKey.Substring(18) + @"\Implemented Categories\" + JTXUtilities.GetJTXCATIDString(JTXUtilities.JTXCATIDType.SpatialNotifiers));
        }

        /// <summary>
        /// Returns the CATID String for the given JTXCATIDType enum
        /// </summary>
        public static string GetJTXCATIDString(JTXUtilities.JTXCATIDType eCATID)
        {
            //since jtx currently has a 1-1 mapping between this enum and the CATID required, this was
            //easy to implement.  However, if the guid registered with the component ctageory
            // ever changes or jtx needs to support other guids for these 4 component categories
            //then this mapping has to be updated.
            switch (eCATID)
            {
                case JTXCATIDType.CustomSteps:
                    return "{55B90903-2384-481e-98A4-E787431E4A49}";
                case JTXCATIDType.JobCallbacks:
                    return "{8DB27BC6-F7FA-4C12-9880-B9FEBB3729DD}";
                case JTXCATIDType.SpatialNotifiers:
                    return "{AE97F1E7-72F3-477f-8882-A6AB28B01C42}";
                case JTXCATIDType.SpatialNotifierEditors:
                    return "{BA0CB1BF-028F-4624-AC2F-724445E61688}";
            }

            // Reached only for a value outside the four enum members.
            throw new System.Exception("Requested Invalid CATID");
        }
        #endregion

        #region System Utility Methods

        /// <summary>
        /// Returns the folder where JTX was installed to
        /// </summary>
        public static string GetJTXInstallDirectory()
        {
            try
            {
                using (RegistryKey jtxKey = Registry.LocalMachine.OpenSubKey(Constants.LOCALMACHINE_JTX_KEY))
                {
                    // If the key exists but the value does not, this returns null rather than
                    // "..". Only a missing key, through the NullReferenceException it causes,
                    // reaches the fallback.
                    return (string)jtxKey.GetValue(Constants.INSTALLDIR_KEY);
                }
            }
            catch (System.Exception)
            {
                // Callers combine this with relative subpaths, so a failed lookup resolves against
                // the parent of the current directory.
                return @"..";
            }
        }

        /// <summary>
        /// Reads the TC registry key to get the default JTXUI configuration file path
        /// </summary>
        /// 
        public static string GetJTXConfigFilePath()
        {
            string culture = "";
            string strFolder;

            try
            {
                IJTXSystemUtilities2 systemUtils = new JTXUtility() as IJTXSystemUtilities2;

                // strFolder is written by the call but only the returned UI culture is used to
                // choose the folder.
                culture = systemUtils.GetCurrentUICulture(out strFolder); 

                string jtxInstallDirectory = JTXUtilities.GetJTXInstallDirectory();
                string ConfFile;
                // A null install directory makes Path.Combine throw ArgumentNullException, which
                // the outer catch turns into a null return.
                ConfFile = Path.Combine(Path.Combine(jtxInstallDirectory, "config", culture), "jtxuiconfig.xml");
                try
                {
                    if (File.Exists(ConfFile))
                    {
                        return ConfFile;
                    }
                    else
                    {
                        string strNewCulture;
                        if (culture.Contains("-"))//if culture was something like es-mx then maybe the config was last saved with es-ES (by the native speaker of es-mx)
                        {
                            // Example: "es-MX" falls back to the neutral "es" folder. A culture
                            // without a hyphen skips straight to the culture-neutral file.
                            strNewCulture = culture.Substring(0, culture.IndexOf("-"));
                            ConfFile = Path.Combine(Path.Combine(jtxInstallDirectory, "config", strNewCulture), "jtxuiconfig.xml");
                            if (File.Exists(ConfFile))
                            {
                                return ConfFile;
                            }
                        }
                        ConfFile = Path.Combine(Path.Combine(jtxInstallDirectory, "config"), "jtxuiconfig.xml");
                        // The culture-neutral path is returned without checking that the file
                        // exists.
                        return ConfFile;
                    }
                }
                catch (System.Exception)
                {
                    return Path.Combine(Path.Combine(jtxInstallDirectory, "config"), "jtxuiconfig.xml");
                }
            }
            catch (System.Exception)
            {
                // Callers must handle null, which is returned when the culture lookup or the
                // install directory lookup fails.
                return null;
            }
        }

        /// <summary>
        /// Returns the JTX Connection directory currently set in the TC registry key
        /// </summary>
        public static string GetJTXConnectionDirectory()
        {
            try
            {
                RegistryKey jtxKey = Registry.LocalMachine.OpenSubKey(Constants.LOCALMACHINE_JTX_KEY);
                // A missing value passes null to ExpandEnvironmentVariables, which throws
                // ArgumentNullException and leads to the ".." fallback.
                string strConnPath = System.Environment.ExpandEnvironmentVariables(
                    (string)jtxKey.GetValue(Constants.CONNPATH_KEY));
                jtxKey.Close();
                if (!System.IO.Directory.Exists(strConnPath))
                {
                    // The directory is created on first use, so callers can rely on it existing
                    // whenever a configured path is returned.
                    Directory.CreateDirectory(strConnPath);
                }

                return strConnPath;
            }
            catch (System.Exception)
            {
                return @"..";
            }
        }

        /// <summary>
        /// Returns the JTX Jobs directory currently set in the TC registry key.
        /// (Note: This is same path where MXDs and other job attachments will be stored)
        /// </summary>
        public static string GetJTXJobsDirectory()
        {
            try
            {
                RegistryKey jtxKey = Registry.LocalMachine.OpenSubKey(Constants.LOCALMACHINE_JTX_KEY);
                string strJobsPath = System.Environment.ExpandEnvironmentVariables(
                    (string)jtxKey.GetValue(Constants.JOBSPATH_KEY));
                jtxKey.Close();
                if (!System.IO.Directory.Exists(strJobsPath))
                {
                    Directory.CreateDirectory(strJobsPath);
                }

                return strJobsPath;
            }
            catch (System.Exception)
            {
                return @"..";
            }
        }

        /// <summary>
        /// Returns the JTX Packages directory currently set in the TC registry key.
        /// </summary>
        public static string GetJTXPackagesDirectory()
        {
            try
            {
                RegistryKey jtxKey = Registry.LocalMachine.OpenSubKey(Constants.LOCALMACHINE_JTX_KEY);
                object value = jtxKey.GetValue(Constants.PACKAGESPATH_KEY);
                jtxKey.Close();
                if (value == null)
                {
                    // When no packages path is configured, packages share the jobs directory.
                    return GetJTXJobsDirectory();
                }
                string strPackagesPath = Environment.ExpandEnvironmentVariables((string)value);
                if (!Directory.Exists(strPackagesPath))
                {
                    Directory.CreateDirectory(strPackagesPath);
                }

                return strPackagesPath;
            }
            catch (System.Exception)
            {
                return @"..";
            }
        }

        /// <summary>
        /// Attemps to save the MXD attached to a Job to a known location
        /// </summary>
        /// <param name="jobID">The Job ID</param>
        /// <returns>The filepath of the MXD file</returns>
        public static string SaveJobMXD(int jobID)
        {
            IJTXDatabaseManager ipManager = new JTXDatabaseManager();
            IJTXDatabase ipDB = ipManager.GetActiveDatabase(false);

            return SaveJobMXD(ipDB, jobID);
        }

        /// <summary>
        /// Attemps to save the MXD attached to a Job to a known location
        /// </summary>
        /// <param name="ipDatabase">The JTX Database instance</param>
        /// <param name="jobID">The Job ID</param>
        /// <returns>The filepath of the MXD file</returns>
        public static string SaveJobMXD(IJTXDatabase ipDatabase, int jobID)
        {
            IJTXLocalSettings ipLocalSetting = ipDatabase.ConfigurationManager as IJTXLocalSettings;
            IJTXJob ipJob = ipDatabase.JobManager.GetJob(jobID);
            // The path comes from the database's local settings, not from GetJTXJobsDirectory, so
            // the two locations can differ.
            String jobsPath = ipLocalSetting.JobsPath;

            String filePath = Path.Combine(jobsPath, ipJob.MXDName);

            FileInfo fi = new FileInfo(filePath);
            // Any existing file is deleted before the MXD is retrieved, so the file always holds
            // the job's current MXD.
            if (fi.Exists)
            {
                fi.Delete();
            }

            if (!fi.Directory.Exists)
            {
                // The jobs directory is created if needed, because RetrieveMXD writes to filePath
                // directly.
                fi.Directory.Create();
            }
            ipJob.RetrieveMXD(filePath);

            return filePath;
        }
        #endregion

        #region Job Utilities
        /// <summary>
        /// Add a file link or file as blob to a give job
        /// </summary>
        public static void AddAttachmentToJob(int jobID, string strFile, jtxFileStorageType eStorageType)
        {
            IJTXDatabaseManager ipManager = new JTXDatabaseManager();
            IJTXDatabase ipDB = ipManager.GetActiveDatabase(false);
            AddAttachmentToJob(ipDB, jobID, strFile, eStorageType);
        }

        /// <summary>
        /// Add a file link or file as blob to a give job with a specified IJTXDatabase
        /// i.e. This function allows the correct IJTXDatabase to be specified to allow for transactionality
        /// </summary>
        public static void AddAttachmentToJob(IJTXDatabase ipDatabase, int jobID, string strFile, jtxFileStorageType eStorageType)
        {
            IJTXConfiguration ipConfig = ipDatabase.ConfigurationManager;
            IJTXJob ipJob = ipDatabase.JobManager.GetJob(jobID);

            ipJob.AddAttachment(strFile, eStorageType, "");

            //Add to history log
            IJTXActivityType jobActivityType = ipConfig.GetActivityType(Constants.ACTTYPE_ADD_ATTACHMENT);
            // The history entry and the notification are both skipped when the activity type is
            // not configured. The attachment itself is still added.
            if (jobActivityType != null)
            {
                IPropertySet jobActivityParameters = new PropertySet();
                // Local storage is recorded as a link; every other storage type is recorded as
                // stored in the database.
                if (eStorageType == jtxFileStorageType.jtxFileStorageLocal)
                {
                    jobActivityParameters.SetProperty("[ATTACHMENT]", "As Link"); //Resource string.
                }
                else
                {
                    jobActivityParameters.SetProperty("[ATTACHMENT]", "In DB"); //Resource string.
                }

                ipJob.LogJobAction(jobActivityType, jobActivityParameters, "");
                
                //Send a notification
                SendNotification(Constants.NOTIF_ATTACHMENT_ADDED, ipDatabase, ipJob, jobActivityParameters);
            }
        }

        /// <summary>
        /// Tries to send a notification 
        /// </summary>
        /// <param name="strType"></param>
        /// <param name="ipDatabase"></param>
        /// <param name="ipJob"></param>
        public static void SendNotification(string strType, IJTXDatabase ipDatabase, IJTXJob ipJob, IPropertySet ipOverrides)
        {
            try
            {
                IJTXNotificationType ipNotificationType = (ipDatabase.ConfigurationManager as IJTXNotificationConfiguration).GetNotificationType(strType);
                // No notification is built unless at least one subscriber exists.
                if ((ipNotificationType != null) && (ipNotificationType.Subscribers.Length > 0))
                {
                    IJTXNotificationManager ipNotificationManager = ipDatabase.NotificationManager;
                    IJTXNotification ipNotification = ipNotificationManager.GetNotification(ipNotificationType.Type, ipJob, ipOverrides);
                    ipNotificationManager.Send(ipNotification, null);
                }
            }
            catch (System.Exception)
            {
                //Try to continue if possible.
            }
        }
        #endregion

        #region String Utilities

        /// <summary>
        /// Return resource string for appropriate value of JTXJobTypeState.
        /// </summary>
        /// <param name="eJobTypeState"></param>
        /// <returns></returns>
        public static string JobTypeStateToString(jtxJobTypeState eJobTypeState)
        {
            switch (eJobTypeState)
            {
                case jtxJobTypeState.jtxJobTypeStateActive:
                    return Resources.JobTypeStateActive;
                case jtxJobTypeState.jtxJobTypeStateDraft:
                    return Resources.JobTypeStateDraft;
                case jtxJobTypeState.jtxJobTypeStateRetired:
                    return Resources.JobTypeStateRetired;
                default:
                    return Resources.Unknown;
            }
        }

        /// <summary>
        /// Returns appropriate JTXJobTypeState value for string.
        /// </summary>
        /// <param name="strState"></param>
        /// <returns></returns>
        public static jtxJobTypeState JobTypeStateFromString(string strState)
        {
            if (strState == Resources.JobTypeStateActive)
            {
                return jtxJobTypeState.jtxJobTypeStateActive;
            }
            else if (strState == Resources.JobTypeStateDraft)
            {
                return jtxJobTypeState.jtxJobTypeStateDraft;
            }
            else if (strState == Resources.JobTypeStateRetired)
            {
                return jtxJobTypeState.jtxJobTypeStateRetired;
            }
            else
            {
                // Any unrecognised string, including Resources.Unknown from JobTypeStateToString,
                // maps to Active.
                return jtxJobTypeState.jtxJobTypeStateActive;
            }
        }

        #region Obsolete Methods - In 10.0
        /// <summary>
        /// Attempts to change characters that don't load XML correctly to their corresponding Unicode character ids
        /// </summary>
        /// <param name="strXML">StringBuilder containing string to convert</param>
        /// <remarks>One's that fail to load (as of 9.3): 
        /// Chr(01) - Chr(08)
        /// ChrW(11) - ChrW(12)
        /// ChrW(14) - ChrW(31)
        /// http://www.w3.org/TR/REC-xml/#charsets
        /// </remarks>
        [Obsolete("This function is no longer necessary and doesn't do anything")]
        public static void MakeStringXMLSafe(StringBuilder strXML)
        {
        }
        #endregion

        /// <summary>
        /// Attempts to change characters that don't load XML correctly to their corresponding Unicode character ids
        /// </summary>
        /// <param name="strXMLBuilder">StringBuilder containing string to convert</param>
        /// <param name="pTextReader">TextReader to pass to the XmlDocument loadxml method</param>
        /// <remarks>One's that fail to load (as of 9.3): 
        /// Chr(01) - Chr(08)
        /// ChrW(11) - ChrW(12)
        /// ChrW(14) - ChrW(31)
        /// http://www.w3.org/TR/REC-xml/#charsets
        /// </remarks>
        public static void GetXMLSafeString(StringBuilder strXMLBuilder, TextReader pTextReader)
        {
            // A null builder or reader is a no-op.
            if(strXMLBuilder == null || pTextReader == null)
            {
                return;
            }

            int nextChar = pTextReader.Read();
            Char Input;

            // Read returns -1 only at the end of input.
            while(nextChar != -1)
            {
                Input = (Char)nextChar;
                switch(Input)
                {
                    //Illegal values
                    case (char)1:
                        strXMLBuilder.Append("&#x1;");
                        break;
                    case (char)2:
                        strXMLBuilder.Append("&#x2;");
                        break;
                    case (char)3:
                        strXMLBuilder.Append("&#x3;");
                        break;
                    case (char)4:
                        strXMLBuilder.Append("&#x4;");
                        break;
                    case (char)5:
                        strXMLBuilder.Append("&#x5;");
                        break;
                    case (char)6:
                        strXMLBuilder.Append("&#x6;");
                        break;
                    case (char)7:
                        strXMLBuilder.Append("&#x7;");
                        break;
                    case (char)8:
                        strXMLBuilder.Append("&#x8;");
                        break;
                    case (char)11:
                        strXMLBuilder.Append("&#xB;");
                        break;
                    case (char)12:
                        strXMLBuilder.Append("&#xC;");
                        break;
                    case (char)14:
                        strXMLBuilder.Append("&#xE;");
                        break;
                    case (char)15:
                        strXMLBuilder.Append("&#xF;");
                        break;
                    case (char)16:
                        strXMLBuilder.Append("&#x10;");
                        break;
                    case (char)17:
                        strXMLBuilder.Append("&#x11;");
                        break;
                    case (char)18:
                        strXMLBuilder.Append("&#x12;");
                        break;
                    case (char)19:
                        strXMLBuilder.Append("&#x13;");
                        break;
                    case (char)20:
                        strXMLBuilder.Append("&#x14;");
                        break;
                    case (char)21:
                        strXMLBuilder.Append("&#x15;");
                        break;
                    case (char)22:
                        strXMLBuilder.Append("&#x16;");
                        break;
                    case (char)23:
                        strXMLBuilder.Append("&#x17;");
                        break;
                    case (char)24:
                        strXMLBuilder.Append("&#x18;");
                        break;
                    case (char)25:
                        strXMLBuilder.Append("&#x19;");
                        break;
                    case (char)26:
                        strXMLBuilder.Append("&#x1A;");
                        break;
                    case (char)27:
                        strXMLBuilder.Append("&#x1B;");
                        break;
                    case (char)28:
                        strXMLBuilder.Append("&#x1C;");
                        break;
                    case (char)29:
                        strXMLBuilder.Append("&#x1D;");
                        break;
                    case (char)30:
                        strXMLBuilder.Append("&#x1E;");
                        break;
                    case (char)31:
                        strXMLBuilder.Append("&#x1F;");
                        break;
                    // Tab, line feed and carriage return are not in the replaced set and pass
                    // through unchanged, as does every character above 31.
                    default:
                        strXMLBuilder.Append(Input);
                        break;
                }

                nextChar = pTextReader.Read();
            }
        }
        #endregion

        #region Dates

        /// <summary>
        /// Generates a query-friendly date string for the DBMS you're using
        /// </summary>
        /// <param name="ipWorkspace">Workspace, pass in the JTXConfiguration object's workspace</param>
        /// <param name="dtValue">The date to stringify</param>
        /// <returns>a date string suitable for use in a query</returns>
        public static string GenerateDBMSDate(IWorkspace ipWorkspace, DateTime dtValue)
        {
            // Only a null workspace reaches the branch below. The direct cast throws
            // InvalidCastException for a workspace that does not implement
            // IDatabaseConnectionInfo2.
            IDatabaseConnectionInfo2 ipConn2 = (IDatabaseConnectionInfo2)ipWorkspace;
            if(ipConn2 == null)
            {
                return dtValue.ToString();
            }

            esriConnectionDBMS theDBMS = ipConn2.ConnectionDBMS;

            string strDatePart = dtValue.ToString(Constants.QUERY_SHORT_DATE_FORMAT);
            string strTimePart = dtValue.ToString(Constants.QUERY_SHORT_TIME_FORMAT);

            string theDate = "";

            switch(theDBMS)
            {
                case esriConnectionDBMS.esriDBMS_Oracle:
                    {
                        // Produces TO_DATE('<date> <time>', '<format>'). GenerateDateString relies
                        // on this 9-character prefix.
                        theDate = String.Format("TO_DATE('{0} {1}', '" + Constants.OracleDateFormatString + "')", strDatePart, strTimePart);
                    }
                    break;
                case esriConnectionDBMS.esriDBMS_Informix:
                case esriConnectionDBMS.esriDBMS_DB2:
                    {
                        // Produces date('<date> <time>'). GenerateDateString relies on this
                        // 6-character prefix.
                        theDate = String.Format("date('{0} {1}')", strDatePart, strTimePart);
                    }
                    break;
                case esriConnectionDBMS.esriDBMS_SQLServer:
                case esriConnectionDBMS.esriDBMS_PostgreSQL:
                case esriConnectionDBMS.esriDBMS_Unknown:
                default:
                    {
                        // Every other DBMS, Unknown included, gets a single-quoted literal with a
                        // 1-character prefix.
                        theDate = String.Format("'{0} {1}'", strDatePart, strTimePart);
                    }
                    break;
            }

            return theDate;
        }

        /// <summary>
        /// Parses a database date literal and returns it as a System.DateTime
        /// </summary>
        /// <param name="ipWorkspace">Workspace, pass in the JTXConfiguration object's workspace</param>
        /// <param name="strDBMSDateTime">A date literal returned from the database in a data reader</param>
        /// <param name="bFullFormat">Set to True if necessary to have the all the date components.  If time of day is 
        /// not going to be needed, set to false.  (10.0)</param>
        /// <returns>Date parsed from supplied string</returns>
        public static DateTime GenerateDateString(IWorkspace ipWorkspace, string strDBMSDateTime, Boolean bFullFormat)
        {
            IDatabaseConnectionInfo2 ipConn2 = (IDatabaseConnectionInfo2)ipWorkspace;
            if(ipConn2 == null)
            {
                try
                {
                    // Without connection info the string is parsed with the current culture. Any
                    // parse failure returns the current time instead of throwing.
                    return DateTime.Parse(strDBMSDateTime);
                }
                catch (System.Exception)
                {
                    return DateTime.Now;
                }
            }
                
            esriConnectionDBMS theDBMS = ipConn2.ConnectionDBMS;

            string theDate = "";
            if (bFullFormat)
            {
                switch (theDBMS)
                {
                    case esriConnectionDBMS.esriDBMS_Oracle:
                        {
                            // The offsets match the prefixes GenerateDBMSDate writes. "TO_DATE('"
                            // is 9 characters, so the literal starts at index 9. Exactly 19
                            // characters are taken, so the date part, the space and the time part
                            // together must be 19 characters long. An input shorter than the
                            // offset plus 19 throws ArgumentOutOfRangeException here, because this
                            // runs outside the try below.
                            theDate = strDBMSDateTime.Substring(9, 19);
                        }
                        break;
                    case esriConnectionDBMS.esriDBMS_Informix:
                    case esriConnectionDBMS.esriDBMS_DB2:
                        {
                            // "date('" is 6 characters long, so the literal starts at index 6.
                            theDate = strDBMSDateTime.Substring(6, 19);
                        }
                        break;
                    case esriConnectionDBMS.esriDBMS_SQLServer:
                    case esriConnectionDBMS.esriDBMS_PostgreSQL:
                    case esriConnectionDBMS.esriDBMS_Unknown:
                    default:
                        {
                            // A plain quoted literal has a single leading quote, so the literal
                            // starts at index 1.
                            theDate = strDBMSDateTime.Substring(1, 19);
                        }
                        break;
                }

            }
            else
            {
                // Starting after the first quote works for all three forms GenerateDBMSDate
                // produces. If there is no quote, IndexOf returns -1 and the substring starts at
                // index 0.
                theDate = strDBMSDateTime.Substring(strDBMSDateTime.IndexOf('\'') + 1, 19);
            }

            try
            {
                DateTimeFormatInfo dtFormatInfo = new DateTimeFormatInfo();
                dtFormatInfo.ShortDatePattern = Constants.QUERY_SHORT_DATE_FORMAT;
                dtFormatInfo.ShortTimePattern = Constants.QUERY_SHORT_TIME_FORMAT;

                // Parsing uses the same short date and time patterns that GenerateDBMSDate writes
                // with. An unparsable string returns DateTime.Now, so callers cannot tell a bad
                // value from the current time.
                DateTime dtReturn = DateTime.Parse(theDate, dtFormatInfo);

                return dtReturn;
            }
            catch (System.Exception)
            {
                return DateTime.Now;
            }
        }

        #endregion

        #region Registry Utilities
        /// <summary>
        /// Determines whether or not the user has opted in to seeing Infragistics elements in the UI Customize dialog
        /// </summary>
        /// <returns></returns>
        public static bool GetShowInfragisticsCustomize()
        {
            bool bReturn = false;

            RegistryKey jtxKey = Registry.LocalMachine.OpenSubKey(Constants.LOCALMACHINE_JTX_KEY);

            try
            {
                //If the registry entry doesn't exist, default is False
                string strShowCustomize = (string)jtxKey.GetValue(Constants.SHOW_INFRACUSTOMIZE_KEY);
                jtxKey.Close();
                // The option is on only for a value of "Yes" in any letter case. A missing key
                // makes jtxKey null, and the resulting exception is caught as false.
                if (!String.IsNullOrEmpty(strShowCustomize) && strShowCustomize.Equals("Yes",StringComparison.OrdinalIgnoreCase))
                {
                    bReturn = true;
                }
            }
            catch(System.Exception)
            {
                bReturn = false;
            }

            return bReturn;
        }

        #endregion

        #region Database Utilities

        /// <summary>
        /// Widens an existing string field to the expected length while keeping its values
        /// </summary>
        /// <param name="ipWorkspace">Geodatabase Workspace</param>
        /// <param name="ipTable">Table that holds the field</param>
        /// <param name="ipExpectedField">Expected field definition</param>
        /// <param name="ipExistingField">Field as it currently exists in the table</param>
        /// <param name="bReportErrors">Show errors in a message box instead of throwing them</param>
        /// <returns>False if an error was reported</returns>
        public static bool UpgradeTableField(IWorkspace ipWorkspace, ITable ipTable,
            IField ipExpectedField, IField ipExistingField, Boolean bReportErrors)
        {
            try
            {
                // Only a string field with the same name (compared case-insensitively) that is
                // shorter than expected is widened. In every other case nothing changes and the
                // method returns true.
                if (ipExpectedField.Name.Equals(ipExistingField.Name, StringComparison.OrdinalIgnoreCase) &&
                    ipExpectedField.Type == esriFieldType.esriFieldTypeString && ipExistingField.Type == esriFieldType.esriFieldTypeString &&
                    ipExistingField.Length < ipExpectedField.Length)
                {
                    //Populate the query filter.
                    IQueryFilter ipQFilter = new QueryFilterClass();
                    ipQFilter.AddField("OBJECTID");
                    ipQFilter.AddField(ipExistingField.Name);
                    ipQFilter.WhereClause = "";
                    //for each row get the field value
                    ICursor ipCursor = ipTable.Search(ipQFilter, false);
                    //row data to track.
                    Dictionary<int, object> jobValues = new Dictionary<int, object>();
                    IRow ipRow = null;
                    int oid;
                    object value;
                    while ((ipRow = ipCursor.NextRow()) != null)
                    {
                        oid = ipRow.OID;
                        value = ipRow.get_Value(ipCursor.FindField(ipExpectedField.Name));
                        // Add throws if the cursor returns the same OID twice.
                        jobValues.Add(oid, value);
                    }
                    //Delete the old field.
                    ipTable.DeleteField(ipExistingField);
                    //Create new field.
                    IFieldEdit ipEditField = (IFieldEdit)ipExistingField;
                    ipEditField.Length = ipExpectedField.Length;
                    ipTable.AddField(ipExistingField);
                    //Now search and update every row.
                    ipQFilter = null;
                    ipQFilter = new QueryFilterClass();
                    ipQFilter.AddField("OBJECTID");
                    ipQFilter.AddField(ipExistingField.Name);
                    ipQFilter.WhereClause = "";
                    ipCursor = ipTable.Update(ipQFilter, false);
                    while ((ipRow = ipCursor.NextRow()) != null)
                    {
                        oid = ipRow.OID;
                        // Every row seen here must have been read in the first pass. A row
                        // inserted between the two passes throws KeyNotFoundException.
                        value = jobValues[oid];
                        ipRow.set_Value(ipCursor.FindField(ipExpectedField.Name), value);
                        ipRow.Store();
                    }
                }
            }
            catch (System.Exception ex)
            {

                // When bReportErrors is true the error goes to a message box and the method
                // returns false; otherwise the exception reaches the caller.
                if (bReportErrors)
                {
                    string strMsg = string.Format(Resources.UpgradeTableFieldError, ipExpectedField.Name, ((IDataset)ipTable).Name, ex.Message);
                    MessageBox.Show(strMsg);
                    return false;
                }
                else
                {
                    throw ex;
                }
            }

            return true;
        }

        /// <summary>
        /// Upgrades a table to have all the fields in the given fields collection
        /// </summary>
        /// <param name="ipWorkspace">The geodatabase workspace that contains the table</param>
        /// <param name="ipTable">The table to be upgraded</param>
        /// <param name="ipExpectedFields"></param>
        public static void UpgradeTable(IWorkspace ipWorkspace, ITable ipTable, IFields ipExpectedFields)
        {
            IFields ipFields = ipTable.Fields;
            int nCount = ipExpectedFields.FieldCount;
            for (int i = 0; i < nCount; i++)
            {
                IField ipField = ipExpectedFields.get_Field(i);
                int nFindField = ipTable.FindField(ipField.Name);
                if (nFindField < 0)
                {
                    if (ipField.Type == esriFieldType.esriFieldTypeGlobalID)
                    {
                        //Being a managed member, we should use an IClassSchemaEdit3 version.  However, that's only
                        //documented for a SchemaEdit class not an Objectclass (as of 9.3.1).  It may work still, 
                        //but we'd have to use the special Class edit one.
                        IClassSchemaEdit3 ipEdit = (IClassSchemaEdit3)ipTable;

                        // A GlobalID field is added through AddGlobalID instead of AddField.
                        ipEdit.AddGlobalID(ipField.Name);
                    }
                    else if (ipField.Type == esriFieldType.esriFieldTypeGeometry)
                    {
                        //If this table has no shape field and the expected fields has one, should we bother to add it?
                        throw new Exception(Resources.UpgradeTableAddShapeError);
                    }
                    else
                    {
                        ipTable.AddField(ipField);
                    }
                }
                else
                {
                    IField ipExistingField = ipTable.Fields.get_Field(nFindField);

                    // bReportErrors is true here, so a failure to widen one field is shown to the
                    // user and the loop goes on to the remaining fields.
                    UpgradeTableField(ipWorkspace, ipTable, ipField, ipExistingField, true);
                }
            }
        }
        #endregion

        #region Crypto

        /// <summary>
        /// Encrypts the clear data.
        /// </summary>
        /// <param name="clearData">The clear data.</param>
        /// <param name="Key">The key.</param>
        /// <param name="IV">The IV.</param>
        /// <returns>encrypted data</returns>
        public static byte[] Encrypt(byte[] clearData, byte[] Key, byte[] IV)
        {
            MemoryStream memoryStream = new MemoryStream();
            Rijndael rijndael = Rijndael.Create();

            rijndael.Key = Key;
            rijndael.IV = IV;

            CryptoStream cryptoStream = new CryptoStream(memoryStream,
                rijndael.CreateEncryptor(), CryptoStreamMode.Write);
            cryptoStream.Write(clearData, 0, clearData.Length);
            // Closing the CryptoStream flushes the final padded block into memoryStream. ToArray
            // is called after Close, so it still returns the whole buffer.
            cryptoStream.Close();

            byte[] encryptedData = memoryStream.ToArray();

            return encryptedData;
        }//end Encrypt

        /// <summary>
        /// Encrypts the specified clear text.
        /// </summary>
        /// <param name="clearText">The clear text.</param>
        /// <param name="Password">The password.</param>
        /// <returns></returns>
        public static string Encrypt(string clearText, string Password)
        {
            byte[] clearBytes = System.Text.Encoding.Unicode.GetBytes(clearText);

            //can't use a salt on the same value or the encrypted string will come out the same
            byte[] salt = {0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06,
                              0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C};

            // The key and the IV are read in sequence from the same PasswordDeriveBytes stream: 32
            // bytes first for the key, then the next 16 bytes for the IV. Decrypt must use the
            // same salt, order and sizes, or it derives a different key and IV.
            PasswordDeriveBytes secPassKey = new PasswordDeriveBytes(Password, salt);
            // A 32-byte key selects a 256-bit key, and a 16-byte IV matches the 128-bit block that
            // Rijndael.Create uses. With the default PKCS7 padding, a 5-character string becomes
            // 10 UTF-16 bytes, then 16 cipher bytes, then 24 Base64 characters.
            byte[] encryptedData = Encrypt(clearBytes,
              secPassKey.GetBytes(32), secPassKey.GetBytes(16));

            return Convert.ToBase64String(encryptedData);
        }//end Encrypt

        /// <summary>
        /// Decrypts the cipher data.
        /// </summary>
        /// <param name="cipherData">The cipher data.</param>
        /// <param name="Key">The key.</param>
        /// <param name="IV">The IV.</param>
        /// <returns></returns>
        public static byte[] Decrypt(byte[] cipherData, byte[] Key, byte[] IV)
        {
            MemoryStream memoryStream = new MemoryStream();
            Rijndael rijndael = Rijndael.Create();

            rijndael.Key = Key;
            rijndael.IV = IV;

            CryptoStream cryptoStream = new CryptoStream(memoryStream,
                rijndael.CreateDecryptor(), CryptoStreamMode.Write);
            cryptoStream.Write(cipherData, 0, cipherData.Length);
            // Padding is checked when the stream is closed. A wrong password or damaged cipher
            // bytes can throw CryptographicException here.
            cryptoStream.Close();

            byte[] decryptedData = memoryStream.ToArray();

            return decryptedData;
        }//end Decrypt

        /// <summary>
        /// Decrypts the specified cipher text.
        /// </summary>
        /// <param name="cipherText">The cipher text.</param>
        /// <param name="Password">The password.</param>
        /// <returns></returns>
        public static string Decrypt(string cipherText, string Password)
        {
            // Input that is not valid Base64 throws FormatException before any key is derived.
            byte[] cipherBytes = Convert.FromBase64String(cipherText);
            byte[] salt = {0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06,
                              0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C};
            PasswordDeriveBytes secPassKey = new PasswordDeriveBytes(Password, salt);
            byte[] decryptedData = Decrypt(cipherBytes,
              secPassKey.GetBytes(32), secPassKey.GetBytes(16));

            return System.Text.Encoding.Unicode.GetString(decryptedData);
        }//end Decrypt

        #endregion

        #region Enumeration Utility Methods

        /// <summary>
        /// Returns a string representaion of the given jtxExecutionType enum value.
        /// </summary>
        public static string ExecutionTypeToString(jtxExecutionType jtxExecutionType)
        {
            switch (jtxExecutionType)
            {
                case jtxExecutionType.jtxExecutionTypeExecutable:
                    return Resources.ExecutableExecutionType;
                case jtxExecutionType.jtxExecutionTypeFile:
                    return Resources.FileExecutionType;
                case jtxExecutionType.jtxExecutionTypeCustomStep:
                    return Resources.CustomStepObjectExecutionType;
                case jtxExecutionType.jtxExecutionTypeProcedural:
                    return Resources.ProceduralExecutionType;
                case jtxExecutionType.jtxExecutionTypeQuestion:
                    return Resources.QuestionExecutionType;
                case jtxExecutionType.jtxExecutionTypeURL:
                    return Resources.URLExecutionType;
                default:
                    return Resources.Unknown;
            }
        }

        /// <summary>
        /// Returns a string representaion of the given jtxStepTypePlatform enum value.
        /// </summary>
        public static string StepTypePlatformToString(jtxStepTypePlatform jtxStepTypePlatform)
        {
            switch (jtxStepTypePlatform)
            {
                case jtxStepTypePlatform.jtxStepPlatformBoth:
                    return Resources.BothPlatformType;
                case jtxStepTypePlatform.jtxStepPlatformDesktop:
                    return Resources.DesktopPlatformType;
                case jtxStepTypePlatform.jtxStepPlatformServer:
                    return Resources.ServerPlatformType;
                default:
                    return Resources.Unknown;
            }
        }
        #endregion

        /// <summary>
        /// Gets the default ESRI license to be used
        /// </summary>
        /// <returns>esriLicenseProductCode - the default license</returns>
        public static esriLicenseProductCode GetDefaultProductCode()
        {
            // Find out what license to use if one isn't specified
            string softwareclass = System.Environment.GetEnvironmentVariable(Constants.EnvESRISoftwareClass);
            if (softwareclass == null || softwareclass == "")
            {
                // Lookup our license type
                RegistryKey regEsriLic = Registry.LocalMachine.OpenSubKey("SOFTWARE\\ESRI\\License10.1");
                // The environment variable takes precedence over the registry. With neither set,
                // Basic is used.
                if (regEsriLic == null)
                    return esriLicenseProductCode.esriLicenseProductCodeBasic;
                else
                    softwareclass = (string)regEsriLic.GetValue("SOFTWARE_CLASS", "VIEWER");
            }
            // Comparison is on the trimmed, upper-cased value. Any class other than PROFESSIONAL
            // or EDITOR, including an empty one, maps to Basic.
            switch (softwareclass.Trim().ToUpper())
            {
                case "PROFESSIONAL":
                    return esriLicenseProductCode.esriLicenseProductCodeAdvanced;

                case "EDITOR":
                    return esriLicenseProductCode.esriLicenseProductCodeStandard;

                case "VIEWER":
                default:
                    return esriLicenseProductCode.esriLicenseProductCodeBasic;
            }
        }

        /// <summary>
        /// Sets the state of the extension
        /// </summary>
        /// <param name="pApp">The application hosting the extension</param>
        /// <param name="strCLSID">The extension GUID in string format</param>
        /// <param name="state">Extension state to set</param>
        /// <returns>true if the extension state was changed</returns>
        public static bool SetExtensionState(IApplication pApp, string strCLSID, esriExtensionState state)
        {
            // Look for the extension by CLSID
            ESRI.ArcGIS.esriSystem.UID uid = new ESRI.ArcGIS.esriSystem.UIDClass();
            uid.Value = strCLSID;
            ESRI.ArcGIS.esriSystem.IExtension pExtension = pApp.FindExtensionByCLSID(uid);
            ESRI.ArcGIS.esriSystem.IExtensionConfig pExtensionConfig = pExtension as ESRI.ArcGIS.esriSystem.IExtensionConfig;
            // An extension that is not found, or that does not implement IExtensionConfig, is
            // reported as an error rather than ignored.
            if (pExtensionConfig == null)
            {
                throw new Exception(Resources.ErrorExtState);
            }
            else if (pExtensionConfig.State != state)
            {
                pExtensionConfig.State = state;

                // did changing the state fail?
                if (pExtensionConfig.State != state)
                    throw new Exception(Resources.ErrorExtState);
                else
                {
                    //If changing the state succeeded, persist setting in registry.
                    try
                    {
                        using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(Resources.RegExtensions, true))
                        {
                            // 1 is written for enabled and 2 for any other state. A missing key or
                            // a write failure is ignored, because the state has already changed in
                            // the running application.
                            regKey.SetValue(strCLSID, state == esriExtensionState.esriESEnabled ? 1 : 2);
                        }
                    }
                    catch
                    {

                    }
                    return true;
                }
            }
            else
            {
                // False means the extension was already in the requested state and nothing was
                // written.
                return false;
            }
        }

        /// <summary>
        /// Gets the log level to use for logging entries written
        /// </summary>
        public static int GetJTXLogLevel()
        {
            try
            {
                using (RegistryKey jtxKey = Registry.LocalMachine.OpenSubKey(Constants.LOCALMACHINE_JTX_KEY))
                {
                    // The value must be stored as a DWORD. A string value, a missing value or a
                    // missing key falls back to level 3.
                    return (int)jtxKey.GetValue(Constants.LOGLEVEL_KEY);
                }
            }
            catch (System.Exception)
            {
                return 3;
            }
        }

        /// <summary>
        /// Stores the Workspace connection properties to the registry
        /// </summary>
        /// <remarks>Don't store PROPERTY_PASSWORD, PROPERTY_SDE_AUTHMODE (because it's inherited from CURRENT_USER_AUTHMODE),
        /// PROPERTY_AUTHMODE (not relevant?), or VERSION_NAME (must change every time)</remarks>
        /// <param name="pProps">Connection properties to store</param>
        /// <param name="pDB">Database used to log a failure, may be null</param>
        public static void StoreConnProp(IPropertySet pProps, IJTXDatabase pDB)
        {
            RegistryKey theKey = null;

            try
            {
                // The key is opened writable, and is created if it is missing.
                theKey = Registry.CurrentUser.OpenSubKey(Constants.CURRENT_USER_JTX_KEY + "\\" + Constants.WMX_CONN_FACTORY_KEY, true);
                if (theKey == null)
                {
                    theKey = Registry.CurrentUser.CreateSubKey(Constants.CURRENT_USER_JTX_KEY + "\\" + Constants.WMX_CONN_FACTORY_KEY);
                }

                Dictionary<string, string> dict = SystemUtilities.PropertySetToDictionary(pProps);
                string strVal;
                // Every stored property is written, and an absent one is written as an empty
                // string. This replaces any value left over from an earlier connection.
                foreach (string property in Constants.PROPERTY_STORED_PROPS)
                {
                    if (dict.ContainsKey(property))
                    {
                        strVal = dict[property];
                    }
                    else
                    {
                        strVal = "";
                    }

                    theKey.SetValue(property, strVal, RegistryValueKind.String);
                }
            }
            catch (System.Exception ex)
            {
                if (pDB != null)
                {
                    pDB.LogMessage(Constants.JTX_LOGLEVEL_ERROR, Constants.JTX_LOGLEVEL_HIGH, "Could not store last used connection properties to the registry: " + ex.Message);
                }
            }
            finally
            {
                if (theKey != null)
                {
                    // The key is closed whether or not the writes succeeded.
                    theKey.Close();
                }
            }
        }

        /// <summary>
        /// Retrieves the connection properties from the registry previously stored by StoreConnProp
        /// </summary>
        public static IPropertySet RetrieveConnProps(IJTXDatabase pDB)
        {
            IPropertySet theProperties = new PropertySet();

            RegistryKey theKey = null;
            
            try
            {
                theKey = Registry.CurrentUser.OpenSubKey(Constants.CURRENT_USER_JTX_KEY + "\\" + Constants.WMX_CONN_FACTORY_KEY);
                if (theKey == null)
                {
                    return theProperties;
                }

                string strTemp;
                foreach (string property in Constants.PROPERTY_STORED_PROPS)
                {
                    strTemp = theKey.GetValue(property) as string;
                    // An empty string written by StoreConnProp is not null, so it is restored as
                    // an empty property rather than skipped.
                    if (strTemp != null)
                    {
                        theProperties.SetProperty(property, strTemp);
                    }
                }

                //Gather some info from here
                if (theProperties.Count > 0)
                {
                    // An empty or missing user name is read as operating system authentication
                    // (OSA); otherwise DBMS authentication is assumed.
                    if (String.IsNullOrEmpty(theKey.GetValue(Constants.PROPERTY_USER) as string))
                    {
                        theProperties.SetProperty(Constants.PROPERTY_AUTHMODE, "OSA");
                    }
                    else
                    {
                        theProperties.SetProperty(Constants.PROPERTY_AUTHMODE, "DBMS");
                    }
                }
            }
            catch (System.Exception ex)
            {

                if (pDB != null)
                {
                    pDB.LogMessage(Constants.JTX_LOGLEVEL_ERROR, Constants.JTX_LOGLEVEL_HIGH, "Could not retrieve last used connection properties from the registry: " + ex.Message);
                }
            }
            finally
            {
                if (theKey != null)
                {
                    theKey.Close();
                }
            }

            return theProperties;
        }

        /// <summary>
        /// Sets the locale used for messages, culture, and UI culture
        /// </summary>
        public static void SetLocale()
        {
            // Connection files are seeded before the culture is changed. Any failure there is
            // swallowed inside the call.
            CopyExistingConnectionFiles();

            IJTXSystemUtilities2 systemUtils = new JTXUtility() as IJTXSystemUtilities2;
            string strFolder;
            string strUICulture = systemUtils.GetCurrentUICulture(out strFolder);


            

            try
            {
                // The thread culture comes from strFolder and the UI culture from the returned
                // name. An unknown culture name throws here, and then the ArcGIS locale calls
                // below are skipped as well.
                Thread.CurrentThread.CurrentCulture = new CultureInfo(strFolder);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(strUICulture);

                IArcGISLocale jtxLocale = new ArcGISLocale();
                jtxLocale.SetLocale();
                jtxLocale.SetThreadLocale();
                jtxLocale.SetThreadUILocale();
            }
            catch(System.Exception)
            {
                //Nothing really we can do here. If setting the locale still fails though, this means
                //the error resources for the exceptions won't load the user's locale
            }
        }

        /// <summary>
        /// Opens the help file for the current UI culture
        /// </summary>
        public static void InvokeHelp()
        {
            IJTXSystemUtilities2 systemUtils = new JTXUtility() as IJTXSystemUtilities2;

            string strFolder;
            string strCulture = systemUtils.GetCurrentUICulture(out strFolder);

            string strHelpPath = "";

            string strInstallDirectory = JTXUtilities.GetJTXInstallDirectory();

            string strHelpPathToUse = Path.Combine(Path.Combine(Path.Combine(strInstallDirectory, Constants.PATH_TO_HELP), strCulture), Constants.HELPCHM_NAME);

            try
            {
                if (System.IO.File.Exists(strHelpPathToUse))
                {
                    strHelpPath = strHelpPathToUse;

                    return;
                }

                if (strCulture.Contains("-"))//if culture was something like es-mx then maybe the help was installed as es (by the native speaker of es-mx)
                {
                    string strNewCulture = strCulture.Substring(0, strCulture.IndexOf("-"));
                    // Example: "es-MX" looks in the "es" help folder before falling back to the
                    // culture-neutral file.
                    strHelpPathToUse = Path.Combine(Path.Combine(Path.Combine(strInstallDirectory, Constants.PATH_TO_HELP), strNewCulture), Constants.HELPCHM_NAME);

                    if (System.IO.File.Exists(strHelpPathToUse))
                    {
                        strHelpPath = strHelpPathToUse;

                        return;
                    }
                }

                // The culture-neutral path is used without checking that the file exists.
                strHelpPath = Path.Combine(Path.Combine(strInstallDirectory, Constants.PATH_TO_HELP), Constants.HELPCHM_NAME);
            }
            catch
            {
            }
            finally
            {
                if (!String.IsNullOrEmpty(strHelpPath))
                {
                    // This runs from the finally block, so it also runs after either early return
                    // above. Any exception from Process.Start, such as a missing culture-neutral
                    // help file, goes to the caller because the empty catch does not cover the
                    // finally.
                    Process.Start(strHelpPath);
                }
            }
        }

        /// <summary>
        /// Returns the string literal marker for the specified workspace
        /// </summary>
        public static string GetLiteralMarker(IWorkspace ipWS)
        {
            string strMarker = "N'";

            try
            {
                // SQL Server is the default, so a workspace without connection info keeps the "N'"
                // marker.
                esriConnectionDBMS theDBMS = esriConnectionDBMS.esriDBMS_SQLServer;
                IDatabaseConnectionInfo2 theConnInfo = (IDatabaseConnectionInfo2)ipWS;
                theDBMS = theConnInfo.ConnectionDBMS;

                // Informix is the only DBMS that gets a plain quote. Every other DBMS, and any
                // failure to read the DBMS, keeps "N'".
                if (theDBMS == esriConnectionDBMS.esriDBMS_Informix)
                {
                    strMarker = "'";
                }
            }
            catch (System.Exception)
            {
            }

            return strMarker;
        }

        #region Private Methods

        private static void CopyExistingConnectionFiles()
        {
            try
            {
                string strConnPath = GetJTXConnectionDirectory();
                if (!System.IO.Directory.Exists(strConnPath))
                {
                    Directory.CreateDirectory(strConnPath);
                }

                string[] files = Directory.GetFiles(strConnPath);
                string[] dirs = Directory.GetDirectories(strConnPath);
                // Seeding happens only into a completely empty directory. One file or subdirectory
                // is enough to skip it, so user changes are never overwritten.
                if (files != null && files.Length > 0)
                {
                    return;
                }
                if(dirs != null && dirs.Length > 0)
                {
                    return;
                }

                // If ALLUSERSPROFILE is unset, Path.Combine throws ArgumentNullException, which
                // the catch below absorbs.
                string strAppData = System.Environment.GetEnvironmentVariable("ALLUSERSPROFILE");
                string strFirst = System.IO.Path.Combine(Path.Combine(Path.Combine(strAppData, "ESRI"), "WMX"), "Database");

                CopyConnectionFilesHelper(strConnPath, strFirst);

            }
            catch (System.Exception)
            {
                //We can ignore this, since this is just a convenience to users.
            }
        }

        private static void CopyConnectionFilesHelper(string strConnPath, string strFirst)
        {
            string[] jtfFiles = Directory.GetFiles(strFirst, "*.jtc");
            foreach(string strJTC in jtfFiles)
            {
               
                string strSource = strJTC;
                string strTarget = Path.Combine(strConnPath, Path.GetFileName(strJTC));
                // File.Copy does not overwrite. The first failure ends the loop, and files already
                // copied are kept.
                File.Copy(strSource, strTarget);

                // now fix permissions to allow users to change them, yes need in both places
                try
                {
                    FileInfo sourceFileInfo = new FileInfo(strSource);
                    FileInfo targetFileInfo = new FileInfo(strTarget);
                    FileSecurity sourceSecurity = sourceFileInfo.GetAccessControl();
                    // The source ACL is made protected, keeping inherited rules as explicit ones,
                    // and then applied to the copy. The copy therefore keeps the source
                    // permissions instead of inheriting from its new folder.
                    sourceSecurity.SetAccessRuleProtection(true, true);
                    targetFileInfo.SetAccessControl(sourceSecurity);
                }
                catch (PlatformNotSupportedException)
                {
                    // Mono has no file access control lists
                }
            }
        }
        #endregion
    }
}//end namespace
