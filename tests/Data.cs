using System;
using Microsoft.Win32;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.JTX.Utilities.Tests
{
    /// <summary>
    /// The host's part that the tests play: property sets, and registry keys removed after a test.
    /// </summary>
    internal static class Data
    {
        public static PropertySet Props(params object[] nameValues)
        {
            PropertySet pProps = new PropertySet();
            // The arguments are name, value pairs. An odd count throws IndexOutOfRangeException on
            // the last name.
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                pProps.SetProperty((string)nameValues[i], nameValues[i + 1]);
            }
            return pProps;
        }

        public static string TempFolder()
        {
            // The GUID in format N is 32 hex digits, so each call gives a new folder. Nothing here
            // deletes it.
            string strPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "jtx-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(strPath);
            return strPath;
        }

        // sets an environment variable; disposing gives it back its value
        public static IDisposable Environment(string strName, string strValue)
        {
            // The old value may be null; setting null on disposal removes the variable again.
            string strOld = System.Environment.GetEnvironmentVariable(strName);
            System.Environment.SetEnvironmentVariable(strName, strValue);
            return new Removal(() => System.Environment.SetEnvironmentVariable(strName, strOld));
        }

        // sets the values of a key under HKEY_LOCAL_MACHINE or HKEY_CURRENT_USER; disposing removes the key
        public static IDisposable RegistryKey(RegistryKey root, string strKey, params object[] nameValues)
        {
            // CreateSubKey also opens a key that already exists, and disposal then removes the
            // whole tree, including values that were there before.
            using (RegistryKey key = root.CreateSubKey(strKey))
            {
                for (int i = 0; i < nameValues.Length; i += 2)
                {
                    key.SetValue((string)nameValues[i], nameValues[i + 1]);
                }
            }
            // False means a key that is already gone doesn't throw.
            return new Removal(() => root.DeleteSubKeyTree(strKey, false));
        }

        private class Removal : IDisposable
        {
            private readonly Action m_remove;

            public Removal(Action remove)
            {
                m_remove = remove;
            }

            public void Dispose()
            {
                m_remove();
            }
        }
    }
}
