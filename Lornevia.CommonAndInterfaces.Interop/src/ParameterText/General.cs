/*
 * Wraps the general-purpose texts from CommonTexts.General as static string properties. Each
 * returns null for a null source field and a freshly copied managed string otherwise.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    public class General
    {
        public static unsafe string DepthString
        {
            get { return CommonTexts.General.DepthString == null ? null : new string( CommonTexts.General.DepthString);
            }
        }

        public static unsafe string DebugFlagString
        {
            get { return CommonTexts.General.DebugFlagString == null ? null : new string(CommonTexts.General.DebugFlagString);
            }
        }

        public static unsafe string NoneString
        {
            get { return CommonTexts.General.NoneString == null ? null : new string(CommonTexts.General.NoneString); }
        }
        /// <summary>
        /// A new string is built on every read, so two reads of the same property need not give the
        /// same object. Compare results with string equality rather than by reference.
        /// </summary>
        public static unsafe string AssemblyNameString
        {
            get
            {
                return CommonTexts.General.AssemblyNameString == null ? null : new string(CommonTexts.General.AssemblyNameString);
            }
        }

        public static unsafe string AssemblyTypeString
        {
            get
            {
                return CommonTexts.General.AssemblyTypeString == null ? null : new string(CommonTexts.General.AssemblyTypeString);
            }
        }
    }
}
