/*
 * Connects a JTX job to the task assistant running in the host application: it reads its history,
 * waits for it to start, opens workflows and changes the extension state. Each history and
 * workflow method loads the dockable-window assembly through TAMInstanceManager, constructs a
 * TaskAssistantDockWinHelper around the IApplication, and calls that helper's interface members by
 * reflection. A call proceeds only after IsTAInitialized reports true. StoreAsAttachment writes
 * the string history to a temporary file, attaches it to the job and logs an action;
 * StoreInJobHistory logs one job action per history record.
 */
using System;
using System.IO;
using System.Reflection;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.esriSystem;
using System.Collections.Specialized;
using Microsoft.Win32;

namespace ESRI.ArcGIS.JTX.Utilities
{
    public static class TAMUtilities
    {
        /// <summary>
        /// Used by both extension methods to identify the extension.
        /// </summary>
        private const string TAM_EXT_CLSID = "{A9B14990-7D97-4fd6-9717-7017700F386E}";

        public static string GetTAMInstallPath()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ESRI.ArcGIS.JTX.Utilities.Properties.Resources.RegTAMInstall))
            {
                // Doubled backslashes in the stored value collapse to single ones, so C:\\A\\B
                // becomes C:\A\B. A missing key or value throws here with no catch.
                return key.GetValue("InstallDir").ToString().Replace("\\\\", "\\");
            }
        }

        public static string GetTAMBinPath()
        {
            string tamPath = GetTAMInstallPath();
            // This folder is where TAMInstanceManager.GetInstance looks for every SDK assembly.
            return Path.Combine(tamPath, "bin");
        }

        public static string GetTAHistory(ESRI.ArcGIS.Framework.IApplication app)
        {
            // Stays empty when the helper object is null, and StoreAsAttachment stops on an empty
            // result.
            string currentHistory = "";
            try
            {        
                RuntimeAssembly tamExecutionAssembly = TAMInstanceManager.GetInstance(TAMClassType.SDK_ARCMAP_DOCKABLEWINDOW);
                RuntimeAssembly tamUIAssembly = TAMInstanceManager.GetInstance(TAMClassType.SDK_ARCMAP);

                // GetType ignores case and throws when the type is absent, which lands in the
                // catch below.
                Type taDockWinHelperType = tamExecutionAssembly.GetType("Esri.Apf.Apps.TaskAssistantSDK.Arcmap.TaskAssistantDockWinHelper");
                ConstructorInfo constructor = taDockWinHelperType.GetConstructor(new Type[] { typeof(IApplication) });
                object valueTAHelper = constructor.Invoke(new object[] { app });
                if (valueTAHelper != null)
                {
                    // Looked up by short name; GetInterface returns null when the type has no such
                    // interface, and the next call then throws.
                    Type executionInterface = taDockWinHelperType.GetInterface("ITaskAssistantHelper");
                    bool isTAInitialized = (bool)executionInterface.GetProperty("IsTAInitialized").GetValue(valueTAHelper, null);
                    if (isTAInitialized)
                    {
                        Type TAControlInterface = taDockWinHelperType.GetInterface("ITaskAssistantForm");
                        currentHistory = (string)TAControlInterface.GetMethod("GetHistoryAsString").Invoke(valueTAHelper, null);
                    }
                    else
                    {
                        // Thrown inside the try, so the catch wraps it: the caller sees the
                        // history error text, then ": ", then the not-initialized text.
                        throw new Exception(ESRI.ArcGIS.JTX.Utilities.Properties.Resources.TAMNotInitialized);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
                // Every failure leaves as one plain Exception that combines the resource text with
                // the inner message; the inner exception and its type are not attached.
                throw new Exception(ESRI.ArcGIS.JTX.Utilities.Properties.Resources.TAMHistoryError + ": " + ex.Message);
            }

            return currentHistory;
        }

        public static StringCollection GetTAHistoryCollection(ESRI.ArcGIS.Framework.IApplication app)
        {
            StringCollection currentHistory = null;
            try
            {
                RuntimeAssembly tamExecutionAssembly = TAMInstanceManager.GetInstance(TAMClassType.SDK_ARCMAP_DOCKABLEWINDOW);
                RuntimeAssembly tamUIAssembly = TAMInstanceManager.GetInstance(TAMClassType.SDK_ARCMAP);

                System.Type taDockWinHelperType = tamExecutionAssembly.GetType("Esri.Apf.Apps.TaskAssistantSDK.Arcmap.TaskAssistantDockWinHelper");
                ConstructorInfo constructor = taDockWinHelperType.GetConstructor(new Type[] { typeof(IApplication) });
                object valueTAHelper = constructor.Invoke(new object[] { app });
                if (valueTAHelper != null)
                {
                    Type executionInterface = taDockWinHelperType.GetInterface("ITaskAssistantHelper");
                    bool isTAInitialized = (bool)executionInterface.GetProperty("IsTAInitialized").GetValue(valueTAHelper, null);
                    if (isTAInitialized)
                    {
                        Type TAControlInterface = taDockWinHelperType.GetInterface("ITaskAssistantForm");
                        // Each entry is read by StoreInJobHistory as semicolon-separated fields.
                        currentHistory = (StringCollection)TAControlInterface.GetMethod("GetHistory").Invoke(valueTAHelper, null);
                    }
                    else
                    {
                        throw new Exception(ESRI.ArcGIS.JTX.Utilities.Properties.Resources.TAMNotInitialized);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
                throw new Exception(ESRI.ArcGIS.JTX.Utilities.Properties.Resources.TAMHistoryError + ": " + ex.Message);
            }

            return currentHistory;
        }

        /// <summary>
        /// Blocks the calling thread, checking every 500 ms with no timeout, so it returns true
        /// only once IsTAInitialized is true; it returns false if the helper is null or any
        /// reflection step throws.
        /// </summary>
        public static bool WaitUntilTALoaded(ESRI.ArcGIS.Framework.IApplication app)
        {
            try
            {
                RuntimeAssembly tamExecutionAssembly = TAMInstanceManager.GetInstance(TAMClassType.SDK_ARCMAP_DOCKABLEWINDOW);

                Type taDockWinHelperType = tamExecutionAssembly.GetType("Esri.Apf.Apps.TaskAssistantSDK.Arcmap.TaskAssistantDockWinHelper");
                ConstructorInfo constructor = taDockWinHelperType.GetConstructor(new Type[] { typeof(IApplication) });
                object valueTAHelper = constructor.Invoke(new object[] { app });
                if (valueTAHelper != null)
                {
                    Type executionInterface = taDockWinHelperType.GetInterface("ITaskAssistantHelper");

                    bool stillWaiting = true;
                    while (stillWaiting)
                    {
                        // The property is looked up again on every poll.
                        bool isTAInitialized = (bool)executionInterface.GetProperty("IsTAInitialized").GetValue(valueTAHelper, null);
                        if (isTAInitialized)
                        {
                            stillWaiting = false;
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(500);
                        }
                    }
                    return true;
                }
            }
            catch(Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Unlike the history methods, this one has no catch, so exceptions reach the caller
        /// unwrapped.
        /// </summary>
        public static void LoadTAWorkflow(ESRI.ArcGIS.Framework.IApplication app, string taWorkflowPath)
        {
            RuntimeAssembly tamExecutionAssembly = TAMInstanceManager.GetInstance(TAMClassType.SDK_ARCMAP_DOCKABLEWINDOW);

            Type taDockWinHelperType = tamExecutionAssembly.GetType("Esri.Apf.Apps.TaskAssistantSDK.Arcmap.TaskAssistantDockWinHelper");
            ConstructorInfo constructor = taDockWinHelperType.GetConstructor(new Type[] { typeof(IApplication) });
            object valueTAHelper = constructor.Invoke(new object[] { app });
            if (valueTAHelper != null)
            {
                Type executionInterface = taDockWinHelperType.GetInterface("ITaskAssistantHelper");
                bool isTAInitialized = (bool)executionInterface.GetProperty("IsTAInitialized").GetValue(valueTAHelper, null);
                if (isTAInitialized)
                {
                    // This interface is looked up by its full name, unlike the short names used by
                    // the history methods.
                    Type TAControlInterface = taDockWinHelperType.GetInterface("Esri.Apf.Apps.TaskAssistantSDK.ArcGIS.ITaskAssistantControl");
                    // OpenWorkflow receives the path unchanged as its only argument.
                    TAControlInterface.GetMethod("OpenWorkflow").Invoke(valueTAHelper, new Object[] { taWorkflowPath });
                }
                else
                {
                    throw new Exception(ESRI.ArcGIS.JTX.Utilities.Properties.Resources.TAMNotInitialized);
                }
            }
        }

        public static void StoreAsAttachment(ESRI.ArcGIS.Framework.IApplication ipApp, IJTXJob pJob, IJTXConfiguration pJTXConfig)
        {
            // Exceptions from GetTAHistory propagate; an empty history means nothing is written,
            // attached or logged.
            string currentHistory = GetTAHistory(ipApp);
            if (string.IsNullOrEmpty(currentHistory))
            {
                return;
            }

            // Create file
            string friendlyName = "TAMHistory_" + DateTime.Now.ToString("yyyyMMdd_HHmmtt") + ".txt";
            // The TMP environment variable must be set; Path.Combine throws when it is null.
            string dir = System.Environment.GetEnvironmentVariable("TMP");
            string tmpPath = Path.Combine(dir, friendlyName);
            // Creates the file, or appends when a file of the same name already exists.
            System.IO.File.AppendAllText(tmpPath, currentHistory);

            // The finally block deletes the temporary file whether attaching and logging succeed
            // or throw; the attachment call stores the file in the database, so the local copy is
            // not needed afterwards.
            try
            {
                // Add as attachment to job
                pJob.AddAttachment(tmpPath, jtxFileStorageType.jtxStoreInDB, "Embedded");

                // Query for a job action
                IJTXActivityType pActType = pJTXConfig.GetActivityType("AddAttachment");
                IPropertySet pProperties = new PropertySetClass();
                pProperties.SetProperty("[ATTACHMENT]", "TAM History");
                // Without an AddAttachment activity type the file is still attached, but no job
                // action is logged.
                if (pActType != null)
                {
                    pJob.LogJobAction(pActType, pProperties, friendlyName);
                }
            }
            finally
            {
                // remove temp file
                if (System.IO.File.Exists(tmpPath))
                {
                    System.IO.File.Delete(tmpPath);
                }
            }
        }

        public static void StoreInJobHistory(ESRI.ArcGIS.Framework.IApplication ipApp, IJTXJob pJob, IJTXConfiguration pJTXConfig)
        {
            StringCollection history = GetTAHistoryCollection(ipApp);
            // Uses the TaskAssistant activity type, falls back to Comment, and throws when neither
            // is configured.
            IJTXActivityType pActType = pJTXConfig.GetActivityType("TaskAssistant");
            if (pActType == null)
            {
                pActType = pJTXConfig.GetActivityType("Comment");
            }
            if (pActType == null)
            {
                throw new Exception(ESRI.ArcGIS.JTX.Utilities.Properties.Resources.UnableToFindActType);
            }

            // store the records in the job...
            foreach (string record in history)
            {
                // Each record needs at least three fields: activity, user and date-time. For
                // example, "Open;u1;10:00" gives items ["Open","u1","10:00"]. Fields beyond the
                // third are ignored, and fewer than three raise IndexOutOfRangeException partway
                // through, after the earlier records have already been logged.
                char[] delimiters = { ';' };
                string[] items = record.Split(delimiters);
                IPropertySet pProperties = new PropertySetClass();
                pProperties.SetProperty("[TAActivity]", items[0]);
                pProperties.SetProperty("[TAUser]", items[1]);
                pProperties.SetProperty("[TADateTime]", items[2]);
                // The comment argument is empty because the property set carries the values.
                pJob.LogJobAction(pActType, pProperties, "");
            }
        }

        public static bool SetTAMExtensionState(ESRI.ArcGIS.Framework.IApplication pApp, esriExtensionState state)
        {
            // Passes the task assistant CLSID to JTXUtilities.SetExtensionState and returns its
            // result.
            return JTXUtilities.SetExtensionState(pApp, TAM_EXT_CLSID, state);
        }

        public static ESRI.ArcGIS.esriSystem.IExtension GetTAMExtension(ESRI.ArcGIS.Framework.IApplication pApp)
        {
            ESRI.ArcGIS.esriSystem.UID taa_uid = new ESRI.ArcGIS.esriSystem.UIDClass();
            taa_uid.Value = TAM_EXT_CLSID;
            // Returns whatever FindExtensionByCLSID yields for this CLSID.
            return pApp.FindExtensionByCLSID(taa_uid);
        }
    }
}
