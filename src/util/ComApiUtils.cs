/*
 * Finds which interfaces a COM object supports by querying it for every interface type in the
 * assembly that defines baseType, and returns the full names of the matching types.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreRia.util
{
    public class ComApiUtils
    {
        
        public static string FindRealComTypes(object comObj, Type baseType, Boolean lastTypeOnly)
        {
        
            IntPtr hUnk = Marshal.GetIUnknownForObject(comObj);
            System.Reflection.Assembly typesAssembly = System.Reflection.Assembly.GetAssembly(baseType);
            Type[] types = typesAssembly.GetTypes();
            String typeNames = "\n";
            foreach (var t in types)
            {
                Guid guid = t.GUID;
                // Classes and types without a GUID cannot be queried through QueryInterface, so
                // only interfaces with a non-empty GUID are tried.
                if (!t.IsInterface || guid == Guid.Empty)
                    continue;

                IntPtr ptr = System.IntPtr.Zero;
                Marshal.QueryInterface(hUnk, ref guid, out ptr);
            
                // A non-zero pointer means the object supports that interface. With lastTypeOnly,
                // only the last match in the assembly's type order is kept. Otherwise names are
                // appended one per line after a leading newline, and with no match the result is
                // just that newline.
                if (ptr != System.IntPtr.Zero)
                {
                    if (lastTypeOnly)
                        typeNames = t.FullName;
                    else
                        typeNames += t.FullName + "\n";
                }
            }

            return typeNames;
        }

        public static string FindComType(object comObj, Type baseType)
        {
            return FindRealComTypes(comObj, baseType, true);
        }
        
        public static string FindComAllTypes(object comObj, Type baseType)
        {
            return FindRealComTypes(comObj, baseType, false);
        }
    }
}
