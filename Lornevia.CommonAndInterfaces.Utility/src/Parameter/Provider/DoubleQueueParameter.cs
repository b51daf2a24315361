/*
 * Gives QueueParameter<Double> its VT_R8 type code, invariant-culture parser and element
 * comparison, and mirrors Precision into the parameter's attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    /// <summary>
    /// Concrete implementation of the ParameterBase class for a Double queue.
    /// </summary>
    public class DoubleQueueParameter : QueueParameter<Double>
    {
        private int _precision;

        /// <summary>
        /// Precision starts at 16, so the precision attribute is present from construction.
        /// </summary>
        public DoubleQueueParameter() : base(VarEnum.VT_R8, 0, StringToDouble, ValueEqual)  { Precision = 16; }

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
            return Double.Parse(val, CultureInfo.InvariantCulture);
        }

        internal static bool ValueEqual(Double[] val, Queue<Double> paramValue)
        {
            // Items are compared in dequeue order, and only the first val.Length of them, so val
            // {1, 2} matches queue {1, 2, 3}.
            for (int i = 0; i < val.Length; i++)
            {
                // ElementAt throws ArgumentOutOfRangeException when the queue holds fewer items
                // than val.
                if (val[i] != paramValue.ElementAt(i))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
