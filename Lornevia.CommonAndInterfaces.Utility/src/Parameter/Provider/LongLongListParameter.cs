using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    #region LongLongListParameter
    /// <summary>
    /// LongLongListParameter.
    /// </summary>
    public class LongLongListParameter : ListParameter<ulong>
    {
        /// <summary>
        /// Constructs a long long list parameter
        /// </summary>
        public LongLongListParameter()
            : base(System.Runtime.InteropServices.VarEnum.VT_I8, 0, StringToLongLong, ValueEqual)
        {
        }

        /// <summary>
        /// Converts a string to an unsigned long
        /// </summary>
        /// <param name="val">The string which will be converted to an unsigned long</param>
        internal static ulong StringToLongLong(string val)
        {
            // Parsing is invariant-culture. A sign, or a value above ulong.MaxValue, throws.
            return ulong.Parse(val, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Checks if an array of ints is equal to the curVal long list
        /// </summary>
        /// <param name="val">The array of ints to be compared with the parameterValue string</param>
        /// <param name="paramValue">An array of ints</param>
        /// <returns>True if the two are equal, false if they are not</returns>
        internal static bool ValueEqual(ulong[] val, List<ulong> paramValue)
        {
            // Only val's length is checked, so a longer list with a matching prefix counts as
            // equal. A longer val throws ArgumentOutOfRangeException.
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
    #endregion
}
