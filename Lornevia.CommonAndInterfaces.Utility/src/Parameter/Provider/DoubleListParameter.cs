/*
 * Gives ListParameter<Double> its VT_R8 type code, invariant-culture parser and element
 * comparison, and mirrors Precision into the parameter's attributes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    /// <summary>
    /// Concrete implementation of the ParameterBase class for a Double list.
    /// </summary>
    public class DoubleListParameter : ListParameter<Double>
    {
        private int _precision;

        /// <summary>
        /// Precision starts at 16, so the precision attribute is present from construction.
        /// </summary>
        public DoubleListParameter() : base(VarEnum.VT_R8, 0, StringToDouble, ValueEqual)  { Precision = 16; }

        public int Precision
        {
            get { return _precision; }
            set
            {
                _precision = value;
                UpdateAttribute(ParamAttributes.Precision, Precision);
            }
        }

        internal static Double StringToDouble(string val)
        {
            // The invariant culture keeps '.' as the decimal separator whatever the thread
            // culture; invalid text throws FormatException.
            return Double.Parse(val, CultureInfo.InvariantCulture);
        }

        internal static bool ValueEqual(Double[] val, List<Double> paramValue)
        {
            // Only the first val.Length items are compared, so val {1, 2} matches list {1, 2, 3};
            // a NaN element never matches.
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
