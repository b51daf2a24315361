// Stand-in for the native core's text module as far as the parameter attribute keys go (a host): the
// parameters of every component key their attributes by the names in CommonTexts.ParamAttributes (036),
// which the core's module fills in. Those texts are the core's and are not known here; the stand-in gives
// each key that is still unset a distinct opaque value ("@<n>", no text), so that the keys stay apart.
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.SonarCoreStandIns
{
    internal static class ParameterAttributeKeys
    {
        internal static unsafe void Supply()
        {
            FieldInfo[] fields = typeof(CommonTexts.ParamAttributes).GetFields(BindingFlags.Public | BindingFlags.Static);
            for (int i = 0; i < fields.Length; i++)
            {
                if (Pointer.Unbox(fields[i].GetValue(null)) == null)
                {
                    // Reflection cannot store a pointer field under Mono: a small setter does.
                    var setter = new DynamicMethod("Set" + fields[i].Name, null, new[] { typeof(IntPtr) }, typeof(ParameterAttributeKeys).Module, true);
                    ILGenerator il = setter.GetILGenerator();
                    il.Emit(OpCodes.Ldarg_0);
                    il.Emit(OpCodes.Stsfld, fields[i]);
                    il.Emit(OpCodes.Ret);
                    ((Action<IntPtr>)setter.CreateDelegate(typeof(Action<IntPtr>)))(Marshal.StringToHGlobalAnsi("@" + i));
                }
            }
        }
    }
}
