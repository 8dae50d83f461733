/*
 * Loads assemblies and creates objects or calls static methods by name through reflection.
 * LoadAssemblyFromFile and LoadAssemblyFromGAC first reset the current directory to the one
 * captured when the class was initialized, then load an assembly and create an instance of a named
 * type. GetRuntimeAssembly wraps a loaded assembly in RuntimeAssembly, which finds types by name
 * ignoring case and throws when a type is missing. RuntimeType then invokes a public static method
 * by name.
 */
using System;
using System.IO;
using System.Reflection;

namespace ESRI.ArcGIS.JTX.Utilities
{
    public static class ReflectionUtilities
    {
        /// <summary>
        /// Captured once during static initialization, so later directory changes by the host leave
        /// it unchanged; RestoreWorkingDir returns to this value.
        /// </summary>
        static string strWorkingDir = Directory.GetCurrentDirectory();

        static void RestoreWorkingDir()
        {
            // A failure is only written to debug output, so the load that follows still runs in
            // whatever directory is current.
            try
            {               
                Directory.SetCurrentDirectory(strWorkingDir);
                Environment.CurrentDirectory = strWorkingDir;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }
        }

        public static object LoadAssemblyFromFile(string strAssemblyFilePath, string strFullTypeName)
        {
            RestoreWorkingDir();

            // LoadFrom resolves a relative path against the current directory, which is why
            // RestoreWorkingDir runs first.
            Assembly assm = Assembly.LoadFrom(strAssemblyFilePath);
            // The true flag ignores case when matching the type name; the result is null when no
            // type matches.
            return assm.CreateInstance(strFullTypeName, true);
        }

        public static object LoadAssemblyFromGAC(string strAssemblyName, string strFullTypeName)
        {
            RestoreWorkingDir();

            Assembly assm = Assembly.Load(strAssemblyName);  
            // Unlike the file variant, the type name must match case exactly.
            return assm.CreateInstance(strFullTypeName);
        }

        public static bool IsAssemblyAvailable(string assemblyPath)
        {
            try
            {
                // Returns true only when the file exists and loads without throwing. The check
                // leaves the assembly loaded.
                if (File.Exists(assemblyPath))
                {
                    Assembly.LoadFile(assemblyPath);
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
                return false;
            }
        }

        public static RuntimeAssembly GetRuntimeAssembly(string assemblyPath)
        {
            return new RuntimeAssembly(Assembly.LoadFile(assemblyPath));
        }
    }

    public class RuntimeAssembly
    {
        readonly Assembly m_assm;

        public RuntimeAssembly(Assembly assm)
        {
            m_assm = assm;
        }

        public RuntimeType GetRuntimeType(string className)
        {
            // The two true flags make GetType throw on a missing type and ignore case.
            return new RuntimeType(m_assm.GetType(className, true, true));
        }

        public Type GetType(string className)
        {
            return m_assm.GetType(className, true, true);
        }
    }

    public class RuntimeType
    {
        readonly Type m_type;

        public RuntimeType(Type type)
        {
            m_type = type;
        }

        public object CallMethod(string methodName, params object[] args)
        {
            try
            {
                // Invoking with a null target works only for static methods. Any failure,
                // including a missing or ambiguous name, is replaced by one generic resource
                // message; the original text goes only to debug output.
                MethodInfo mi = m_type.GetMethod(methodName);
                return mi.Invoke(null, args);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
                throw new Exception(ESRI.ArcGIS.JTX.Utilities.Properties.Resources.InvalidMethodName);
            }
        }
    }
}
