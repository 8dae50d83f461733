using System;
using System.Collections.Generic;
using System.IO;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.Framework;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace ESRI.ArcGIS.JTX.Utilities
{
  /// <summary>
  /// System level utilities.  This includes utilities pertaining to file manipulation, system
  /// calls, etc.
  /// </summary>
  public static class SystemUtilities
  {
     /// <summary>
     /// Fields map by position onto the native shell execute structure. Their order and types must
     /// not change, and Size is filled from Marshal.SizeOf of this layout.
     /// </summary>
     [Serializable]
     [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct ShellExecuteInfo
        {
            public int Size;
            public uint Mask;
            public IntPtr hwnd;
            public string Verb;
            public string File;
            public string Parameters;
            public string Directory;
            public uint Show;
            public IntPtr InstApp;
            public IntPtr IDList;
            public string Class;
            public IntPtr hkeyClass;
            public uint HotKey;
            public IntPtr Icon;
            public IntPtr Monitor;
        }

        //Contains information about a file object. Used with the SHGetFileInfo function.
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SHFILEINFO
        {
            public IntPtr hIcon;
            public IntPtr iIcon;
            public uint dwAttributes;
            /// <summary>
            /// The fixed lengths 260 and 80 are part of the marshalled size passed as
            /// cbSizeFileInfo, so they must match the native structure.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }
        //Performs an action on a file or folder shell. Similar to double-clicking a file.
        [DllImport("shell32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool ShellExecuteEx(ref ShellExecuteInfo lpExecInfo);


        private class Win32
        {
            public const uint SHGFI_ICON = 0x100;
            /// <summary>
            /// This flag is 0, so OR-ing it in changes nothing; a large icon is what the call
            /// returns without SHGFI_SMALLICON.
            /// </summary>
            public const uint SHGFI_LARGEICON = 0x0; // 'Large icon
            public const uint SHGFI_SMALLICON = 0x1; // 'Small icon
            public const int SHGFI_USEFILEATTRIBUTES = 0x10;
            
            //Retrieves information about an object in the file system, such as a file, folder, directory, or drive root.
            [DllImport("shell32.dll", CharSet = CharSet.Auto)]
            public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags);

            [DllImport("user32.dll")]
            public static extern bool DestroyIcon(IntPtr hIcon);
        }

        //Shows dialog suggesting programs that can open the file based on
        //file name extensions and allows manipulation of default program associations.

        public static void OpenFileUsingOpenWithDialog(string file)
        {
            ShellExecuteInfo info = new ShellExecuteInfo();

            // The shell reads Size to recognise the structure, so it must be set before the call.
            info.Size = Marshal.SizeOf(info);
            info.Verb = "openas";
            info.File = file;
            info.Show = SW_NORMAL;

            if (ShellExecuteEx(ref info) == false)
            {
                // The parameterless constructor picks up the last Win32 error, which the import
                // records because SetLastError is true.
                throw new System.ComponentModel.Win32Exception();
            }
        }

        public const uint SW_NORMAL = 1;

        /// <summary>
        /// Only pairs whose name and value are both strings are kept. A repeated name throws on Add
        /// and is swallowed, so the first value wins.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, string> PropertySetToDictionary(IPropertySet propSet)
        {
            object names, values;
            propSet.GetAllProperties(out names, out values);

            System.Collections.Generic.Dictionary<string, string> pDictionary = new System.Collections.Generic.Dictionary<string, string>();
            
            object[] namesObj = (object[])names;
            object[] valueObj = (object[])values;
            int nLength = namesObj.Length;
            for (int i = 0; i < nLength; i++)
            {
                try
                {
                    if (namesObj[i] is string && valueObj[i] is string)
                    {
                        pDictionary.Add((string)namesObj[i], (string)valueObj[i]);
                    }
                }
                catch (Exception)
                {
                }
                
            }
            return pDictionary;
        }

        /// <summary>
        /// Takes a file path and loads the icon of the file type of that path into a bitmap.
        /// </summary>
        public static System.Drawing.Bitmap LoadFileIcon(string strFilePath)
        {
            SHFILEINFO shinfo = new SHFILEINFO();

            // With SHGFI_USEFILEATTRIBUTES the file need not exist; the icon follows from the
            // path's extension and the attributes passed.
            System.IntPtr hIL =
           Win32.SHGetFileInfo(/* path */ strFilePath,
            /* attributes ignored */0,
            ref shinfo, (uint)Marshal.SizeOf(shinfo),
            Win32.SHGFI_USEFILEATTRIBUTES | Win32.SHGFI_ICON |
            Win32.SHGFI_LARGEICON);

            System.Drawing.Bitmap pBitmap = System.Drawing.Bitmap.FromHicon(shinfo.hIcon);
            // The icon handle belongs to this method and is released once the bitmap has been made
            // from it.
            Win32.DestroyIcon(shinfo.hIcon);
            return pBitmap;
        }

        /// <summary>
        /// Converts any text to a valid esriFieldType.
        /// </summary>
        /// <param name="strText">The text string to evaluate</param>
        /// <param name="fieldType">The esriFieldType to convert to type to</param>
        /// <param name="retVal">The converted object to return</param>
        /// <returns>True if the conversion was successful, otherwise false</returns>
        public static bool ConvertTextToValue(string strText, esriFieldType fieldType, ref object retVal)
        {
            // Null or empty text becomes DBNull and succeeds for every field type, including ones
            // the switch below rejects.
            if (strText == "" || strText == null)
            {
                retVal = System.DBNull.Value;
                return true;
            }

            //Indcates the operation was successful
            bool expreval = false;

            try
            {

                // Numbers and dates are parsed with the current culture. Any format or overflow
                // exception makes the method return false.
                switch (fieldType)
                {
                    case esriFieldType.esriFieldTypeSmallInteger:
                        retVal = Convert.ToInt16(strText);
                        break;
                    case esriFieldType.esriFieldTypeInteger:
                        retVal = Convert.ToInt32(strText);
                        break;
                    case esriFieldType.esriFieldTypeSingle:
                        retVal = Convert.ToSingle(strText);
                        break;
                    case esriFieldType.esriFieldTypeDouble:
                        retVal = Convert.ToDouble(strText);
                        break;
                    case esriFieldType.esriFieldTypeString:
                        retVal = strText;
                        break;
                    case esriFieldType.esriFieldTypeDate:
                        retVal = Convert.ToDateTime(strText);
                        break;
                    case esriFieldType.esriFieldTypeOID:
                        retVal = Convert.ToInt32(strText);
                        break;
                    case esriFieldType.esriFieldTypeGUID:
                        Guid guid = new Guid(strText);
                        // Only the uppercase braced form is accepted,
                        // "{XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX}". Lowercase or unbraced text
                        // parses but returns false.
                        if (strText == guid.ToString("B").ToUpper())
                          retVal = strText;
                        else
                          return false;
                        break;
                    case esriFieldType.esriFieldTypeGlobalID:
                        retVal = strText;
                        break;
                    // Unlisted types return false and leave retVal unchanged.
                    default:
                        return false;
                }
                expreval = true;
            }
            catch
            {
                expreval = false;
            }
            return expreval;
        }

        // translate field type to associated System.Type
        public static System.Type TypeFromFieldType(esriFieldType eFieldType)
        {
          switch (eFieldType)
          {
            case esriFieldType.esriFieldTypeDate:
              return typeof(System.DateTime);
            case esriFieldType.esriFieldTypeDouble:
              return typeof(System.Double);
            case esriFieldType.esriFieldTypeInteger:
              return typeof(System.Int32);
            case esriFieldType.esriFieldTypeOID:
              return typeof(System.Int64);
            case esriFieldType.esriFieldTypeSingle:
              return typeof(System.Single);
            case esriFieldType.esriFieldTypeSmallInteger:
              return typeof(System.Int16);
            // String, GUID, GlobalID and every other unlisted type map to String.
            default:
              return typeof(System.String);
          }
        }

        /// <summary>
        /// Loads any ICommand.  This can be used to dynamically load a command specified at runtime from the GUID of the CommandId.
        /// </summary>
        /// <param name="strClassID">The string GUID of the ICommand to load.</param>
        /// <returns>The ICommand of the specified GUID.</returns>
        public static ICommand GetCOMToolbarItem(string strClassID)
        {
            //Create an instance of the marked type
            object pCOMCommand = null;

            try
            {
                // The text is tried as a CLSID first. If it is not a GUID or cannot be created, it
                // is treated as a ProgID, and failures there propagate to the caller.
                Guid classGUID = new Guid(strClassID);
                Type command = Type.GetTypeFromCLSID(classGUID);
                pCOMCommand = Activator.CreateInstance(command);
            }
            catch
            {
                System.Type command = Type.GetTypeFromProgID(strClassID);
                pCOMCommand = Activator.CreateInstance(command);

            }
            if (pCOMCommand == null)
                return null;

            //Cast the ICommand from the instance 
            ICommand pICommand = pCOMCommand as ICommand;
            return pICommand;
        }


        /// <summary>
        /// Loads any ICommand.  This can be used to dynamically load a command specified at runtime from an assembly file and class name.
        /// </summary>
        /// <returns>The ICommand loaded from the assembly.</returns>
        public static ICommand GetDotNetToolbarItem(string assembly, string className)
        {
            object pDotNetCommand = ReflectionUtilities.LoadAssemblyFromFile(assembly, className);

            if (pDotNetCommand == null)
                return null;

            //Cast the ICommand from the instance 
            ICommand pICommand = pDotNetCommand as ICommand;
            return pICommand;
        }

        /// <summary>
        /// Creates a component category with the given name and UID
        /// </summary>
        public static void CreateComponentCategory(string strName, UID uid)
        {
            IComponentCategoryManager componentCategoryManager =
                new ComponentCategoryManagerClass();
            componentCategoryManager.Create(strName, uid);
        }

        // creates a temp file name based on a file name and a new extension
        public static string GetTemporaryFileLocation(string strFile, string strNewExtension)
        {
          // get the file name
          string strFName = Path.GetFileName(Path.ChangeExtension(strFile, strNewExtension));
          // If TEMP is unset, Path.Combine throws. Example: "C:\data\job.xml" with "tmp" gives
          // "job.tmp" inside the TEMP folder.
          string strTempDir = Environment.GetEnvironmentVariable("TEMP");
          string strFullPath = Path.Combine(strTempDir, strFName);
          return strFullPath;
        }

        // given a registry subtree value name, changes it to the specified value
        // note that an exception will be thrown if the mentioned environment
        // variable doesn't exist
        public static void ChangeEnvironmentVariable(string envvar, object value)
        {
          // Environment variables are stored in the registry
          RegistryKey HKCUval = Registry.CurrentUser.OpenSubKey("Environment", true);
          // Only a variable already present under the per-user Environment key is changed. The
          // registry value is written, but the environment of running processes, including this
          // one, is not updated.
          object oValue = HKCUval.GetValue(envvar, null);
          if (oValue != null)
          {
            HKCUval.SetValue(envvar, value);
            HKCUval.Close();
          }
          else
          {
            HKCUval.Close();
            throw new Exception(String.Format(Properties.Resources.UnableToFindEnvVar, envvar));
          }
        }
    }
}
