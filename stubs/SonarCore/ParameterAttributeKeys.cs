// Stand-in for the native core's text module (a host): the parameters of every component key their
// attributes by the names in CommonTexts.ParamAttributes (036), and the components name their
// parameters, configuration nodes, telegram values and paths by the other texts of 036's tables
// (CommonTexts and its nested classes, NativeTexts, Module1 and CommonTextsManaged.Module1), which the
// core's module fills in. Those texts are the core's and are not known here; the stand-in gives each
// pointer that is still unset a distinct opaque value ("_<n>", no text, n counting the pointers of the
// tables in the order below), which is also a valid XML name and parameter path segment.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.SonarCoreStandIns
{
    public static class ParameterAttributeKeys
    {
        private static readonly object Lock = new object();

        /// <summary>
        /// The tables in the order their pointers are counted: the attribute keys first, then the
        /// other CommonTexts classes, NativeTexts and the two Module1 tables.
        /// </summary>
        private static IEnumerable<Type> Tables()
        {
            yield return typeof(CommonTexts.ParamAttributes);
            foreach (Type nested in typeof(CommonTexts).GetNestedTypes().Where(t => t != typeof(CommonTexts.ParamAttributes)))
            {
                yield return nested;
            }
            yield return typeof(CommonTexts);
            yield return typeof(NativeTexts);
            yield return typeof(Module1);
            yield return typeof(Lornevia.CommonTextsManaged.Module1);
        }

        public static unsafe void Supply()
        {
            lock (Lock)
            {
                int n = 0;
                foreach (Type table in Tables())
                {
                    foreach (FieldInfo field in table.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(sbyte*)))
                    {
                        if (Pointer.Unbox(field.GetValue(null)) == null)
                        {
                            // Reflection cannot store a pointer field under Mono: a small setter does.
                            var setter = new DynamicMethod("Set" + field.Name, null, new[] { typeof(IntPtr) }, typeof(ParameterAttributeKeys).Module, true);
                            ILGenerator il = setter.GetILGenerator();
                            il.Emit(OpCodes.Ldarg_0);
                            il.Emit(OpCodes.Stsfld, field);
                            il.Emit(OpCodes.Ret);
                            ((Action<IntPtr>)setter.CreateDelegate(typeof(Action<IntPtr>)))(Marshal.StringToHGlobalAnsi("_" + n));
                        }
                        n++;
                    }
                }
            }
        }
    }
}
