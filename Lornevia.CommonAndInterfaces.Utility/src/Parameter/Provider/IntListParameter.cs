using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    #region IntListParameter
    /// <summary>
    /// IntListParameter.
    /// </summary>
    public class IntListParameter : ListParameter<int>
    {
        /// <summary>
        /// Constructs an int list parameter
        /// </summary>
        public IntListParameter()
            : base(System.Runtime.InteropServices.VarEnum.VT_I4, 0, StringToInt, ValueEqual)
        {
        }

        /// <summary>
        /// Initializes a parameter with a name, a description, and a value.
        /// </summary>
        /// <param name="name">The name of the parameter</param>
        /// <param name="description">The description of the parameter</param>
        /// <param name="initialValue">The initial value of the parameter</param>
        public IntListParameter(string name, string description, int[] initialValue)
            : base(System.Runtime.InteropServices.VarEnum.VT_I4, 0, StringToInt, ValueEqual)
        {
            // Initialize is ListParameter's; the base constructor has already registered
            // the parser and comparer it relies on.
            Initialize(name, description, initialValue);
        }

        /// <summary>
        /// Converts a string to an int
        /// </summary>
        /// <param name="val">The string which will be converted to an int</param>
        internal static int StringToInt(string val)
        {
            // The invariant culture keeps parsing the same on every machine. Overflow and text
            // that is not a number throw to the caller.
            return int.Parse(val, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Checks if an array of ints is equal to the curVal int list
        /// </summary>
        /// <param name="val">The array of ints to be compared with the parameterValue string</param>
        /// <param name="paramValue">An array of ints</param>
        /// <returns>True if the two are equal, false if they are not</returns>
        internal static bool ValueEqual(int[] val, List<int> paramValue)
        {
            // Only a prefix is compared, so a list with extra items still matches. A val longer
            // than the list makes the indexer throw.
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
