// Stand-in for ArcObjects' ESRI.ArcGIS.esriSystem (property sets, UIDs, extensions, component
// categories, licence product codes, ArcGIS's own locale), written from what src/ calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace ESRI.ArcGIS.esriSystem
{
    public interface IPropertySet
    {
        int Count { get; }
        object GetProperty(string strName);
        void SetProperty(string strName, object value);
        void GetAllProperties(out object names, out object values);
    }

    /// <summary>
    /// A name-to-value store; names compare without case, as ArcGIS connection properties do.
    /// </summary>
    public class PropertySet : IPropertySet
    {
        private readonly List<string> m_names = new List<string>();
        private readonly List<object> m_values = new List<object>();

        public int Count
        {
            get { return m_names.Count; }
        }

        public object GetProperty(string strName)
        {
            int nIndex = IndexOf(strName);
            if (nIndex < 0)
            {
                throw new COMException("Property not found: " + strName);
            }
            return m_values[nIndex];
        }

        public void SetProperty(string strName, object value)
        {
            int nIndex = IndexOf(strName);
            if (nIndex < 0)
            {
                m_names.Add(strName);
                m_values.Add(value);
            }
            else
            {
                m_values[nIndex] = value;
            }
        }

        // the names are a string[], which callers may also read as object[]
        public void GetAllProperties(out object names, out object values)
        {
            names = m_names.ToArray();
            values = m_values.ToArray();
        }

        private int IndexOf(string strName)
        {
            return m_names.FindIndex(n => String.Equals(n, strName, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class PropertySetClass : PropertySet
    {
    }

    public interface UID
    {
        object Value { get; set; }
    }

    public class UIDClass : UID
    {
        public object Value { get; set; }
    }

    public interface IExtension
    {
    }

    public enum esriExtensionState
    {
        esriESEnabled = 1,
        esriESDisabled = 2
    }

    public interface IExtensionConfig
    {
        esriExtensionState State { get; set; }
    }

    public enum esriLicenseProductCode
    {
        esriLicenseProductCodeBasic = 40,
        esriLicenseProductCodeStandard = 50,
        esriLicenseProductCodeAdvanced = 60
    }

    public interface IComponentCategoryManager
    {
        void Create(string strName, UID uid);
    }

    /// <summary>
    /// Registers a component category as Windows does: HKEY_CLASSES_ROOT\Component Categories\{CATID},
    /// its description under the locale "409".
    /// </summary>
    public class ComponentCategoryManagerClass : IComponentCategoryManager
    {
        public void Create(string strName, UID uid)
        {
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(@"Component Categories\" + uid.Value))
            {
                key.SetValue("409", strName);
            }
        }
    }

    public interface IArcGISLocale
    {
        void SetLocale();
        void SetThreadLocale();
        void SetThreadUILocale();
    }

    /// <summary>
    /// ArcGIS's own locale: it takes the calling thread's culture and UI culture.
    /// </summary>
    public class ArcGISLocale : IArcGISLocale
    {
        public static string Locale { get; private set; }
        public static string ThreadLocale { get; private set; }
        public static string ThreadUILocale { get; private set; }

        public void SetLocale()
        {
            Locale = CultureInfo.CurrentCulture.Name;
        }

        public void SetThreadLocale()
        {
            ThreadLocale = CultureInfo.CurrentCulture.Name;
        }

        public void SetThreadUILocale()
        {
            ThreadUILocale = CultureInfo.CurrentUICulture.Name;
        }
    }
}
