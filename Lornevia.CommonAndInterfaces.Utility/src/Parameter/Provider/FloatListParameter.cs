/*
 * Gives ListParameter<float> its VT_R4 type code, invariant-culture parser and element comparison,
 * and mirrors Precision into the parameter's attributes.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    /// <summary>
    /// Concrete implementation of the ParameterBase class for a float list.
    /// </summary>
    public class FloatListParameter : ListParameter<float>
    {
        private int _precision;

        /// <summary>
        /// Precision starts at 8, so the precision attribute is present from construction.
        /// </summary>
        public FloatListParameter() : base(VarEnum.VT_R4, 0, StringToFloat, ValueEqual)  { Precision = 8; }

        public int Precision
        {
            get { return _precision; }
            set
            {
                _precision = value;
                UpdateAttribute(ParamAttributes.Precision, Precision);
            }
        }

        internal static float StringToFloat(string val)
        {
            return float.Parse(val, CultureInfo.InvariantCulture);
        }

        internal static bool ValueEqual(float[] val, List<float> paramValue)
        {
            // This is an exact comparison of the first val.Length items only: val {0.5f} matches
            // list {0.5f, 2f}, while a list shorter than val makes the indexer throw.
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
