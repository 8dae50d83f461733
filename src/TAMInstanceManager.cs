/*
 * Caches one RuntimeAssembly per TAMClassType, loading each assembly file from the folder returned
 * by TAMUtilities.GetTAMBinPath on first request. GetInstance creates the dictionary lazily and
 * fills it under a lock, so concurrent callers share a single load per type.
 * IsTaskAssistantInstalled and IsDesigner each read the same registry key once and cache the
 * answer in a nullable field. Any failure, such as a missing key, is cached as false, and later
 * calls return the cached value without reading the registry again.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;

namespace ESRI.ArcGIS.JTX.Utilities
{
    public static class TAMInstanceManager
    {
        /// <summary>
        /// Compared as a string with the ProductType registry value.
        /// </summary>
        private const string TAMDesignerProductType = "2";

        /// <summary>
        /// Stays null until the first GetInstance call; entries are never removed, so each loaded
        /// assembly is reused for the life of the process.
        /// </summary>
        private static Dictionary<TAMClassType, RuntimeAssembly> m_instanceMap = null;

        private static bool? m_tamExists = null;
        private static bool? m_isDesigner = null;

        /// <summary>
        /// Lock object for GetInstance only; the two property getters take no lock.
        /// </summary>
        private static string mutex = "";
        
        public static RuntimeAssembly GetInstance(TAMClassType classType)
        {
            lock (mutex)
            {
                if (m_instanceMap == null)
                {
                    m_instanceMap = new Dictionary<TAMClassType, RuntimeAssembly>();
                }
                // A load that throws happens before Add, so nothing is stored and the next call
                // for that type tries again.
                if (!m_instanceMap.ContainsKey(classType))
                {
                    // An unknown class type maps to "", so the path is the bin folder itself and
                    // the load throws.
                    string path = Path.Combine(TAMUtilities.GetTAMBinPath(), TAMClassTypeToString(classType));
                    m_instanceMap.Add(classType, ReflectionUtilities.GetRuntimeAssembly(path));
                }

                return m_instanceMap[classType];
            }
        }

        public static bool IsTaskAssistantInstalled
        {
            get
            {
                if (m_tamExists == null)
                {
                    try
                    {
                        // OpenSubKey returns null for a missing key; GetValue then throws and the
                        // catch caches false.
                        RegistryKey key = Registry.LocalMachine.OpenSubKey(ESRI.ArcGIS.JTX.Utilities.Properties.Resources.RegTAMInstall);
                        // A present key whose InstallDir is missing or names a folder that no
                        // longer exists also gives false, since Directory.Exists returns false for
                        // null or absent paths.
                        m_tamExists = Directory.Exists((string)key.GetValue("InstallDir"));
                        key.Close();
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Debug.WriteLine(ex.Message);
                        m_tamExists = false;
                    }
                }
                if (m_tamExists == null)
                {
                    return false;
                }
                else
                {
                    return m_tamExists.Value;
                }
            }
        }

        public static bool IsDesigner
        {
            get
            {
                if (m_isDesigner == null)
                {
                    try
                    {
                        RegistryKey key = Registry.LocalMachine.OpenSubKey(ESRI.ArcGIS.JTX.Utilities.Properties.Resources.RegTAMInstall);
                        // A missing ProductType value casts to null and compares unequal, giving
                        // false; a non-string value makes the cast throw, which also ends as
                        // false.
                        m_isDesigner = (string)key.GetValue("ProductType") == TAMDesignerProductType;
                        key.Close();
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Debug.WriteLine(ex.Message);
                        m_isDesigner = false;
                    }
                }
                if (m_isDesigner == null)
                {
                    return false;
                }
                else
                {
                    return m_isDesigner.Value;
                }
            }
        }

        /// <summary>
        /// Maps each class type to the assembly file name that GetInstance combines with the bin
        /// folder.
        /// </summary>
        static string TAMClassTypeToString(TAMClassType classType)
        {
            switch (classType)
            {
                case TAMClassType.SDK_ARCGIS_COMMANDPARAMS:
                    return "Esri.Apf.Apps.TaskAssistantSDK.ArcGIS.CommandParams.dll";
                case TAMClassType.SDK_ARCGIS_COMMON:
                    return "Esri.Apf.Apps.TaskAssistantSDK.ArcGIS.Common.dll";
                case TAMClassType.SDK_ARCMAP:
                    return "Esri.Apf.Apps.TaskAssistantSDK.Arcmap.dll";
                case TAMClassType.SDK_ARCMAP_DOCKABLEWINDOW:
                    return "Esri.Apf.Apps.TaskAssistantSDK.Arcmap.DockableWindow.dll";
                case TAMClassType.SDK_ARCMAP_STEPEXECUTION:
                    return "Esri.Apf.Apps.TaskAssistantSDK.Arcmap.StepExecution.dll";
                case TAMClassType.SDK_STEPDESIGNER:
                    return "Esri.Apf.Apps.TaskAssistantSDK.StepDesigner.dll";
                case TAMClassType.SDK_STEPINFO:
                    return "Esri.Apf.Apps.TaskAssistantSDK.StepInfo.dll";
                case TAMClassType.SDK_TASKASSISTANTCONTROL:
                    return "Esri.Apf.Apps.TaskAssistantSDK.TaskAssistantControl.dll";
                default:
                    return "";

            }
        }
    }
}
