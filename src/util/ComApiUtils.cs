using System;
using System.Runtime.InteropServices;

namespace SyreRia.util
{
    public class ComApiUtils
    {
        
        public static string FindRealComTypes(object comObj, Type baseType, Boolean lastTypeOnly)
        {
        
            IntPtr hUnk = Marshal.GetIUnknownForObject(comObj);
            System.Reflection.Assembly flagsAssembly = System.Reflection.Assembly.GetAssembly(baseType);
            Type[] interfaces = flagsAssembly.GetTypes();
            String test = "\n";
            foreach (var t in interfaces)
            {
                Guid guid = t.GUID;
                if (!t.IsInterface || guid == Guid.Empty)
                    continue;

                IntPtr ptr = System.IntPtr.Zero;
                Marshal.QueryInterface(hUnk, ref guid, out ptr);
            
                if (ptr != System.IntPtr.Zero)
                {
                    if (lastTypeOnly)
                        test = t.FullName;
                    else
                        test += t.FullName + "\n";
                }
            }

            return test;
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
