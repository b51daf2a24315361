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
        /// Lengths must match before items are compared.
        /// </summary>
        internal static bool ValueEqual(string[] val, List<string> paramValue)
        {
            if (val.Length != paramValue.Count)
            {
                return false;
            }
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
