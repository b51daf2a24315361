using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    /// <summary>
    /// Concrete implementation of the ParameterBase class for a string list.
    /// </summary>
    public class StringListParameter : ListParameter<string>
    {
        public StringListParameter()
            : base(VarEnum.VT_BSTR, string.Empty, StringToString, ValueEqual)
        {
        }

        internal static string StringToString(string val)
        {
            return val;
        }

        /// <summary>
        /// Only a prefix is compared, as for the other list parameters.
        /// </summary>
        internal static bool ValueEqual(string[] val, List<string> paramValue)
        {
            for (int i = 0; i < val.Length; i++)
            {
                if (val[i] != paramValue[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
