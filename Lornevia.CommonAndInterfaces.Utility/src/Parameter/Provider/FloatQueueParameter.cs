using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    #region FloatQueueParameter
    /// <summary>
    /// FloatQueueParameter.
    /// </summary>
    public class FloatQueueParameter : QueueParameter<float>
    {
        #region Private attributes
        private int _precision;
        #endregion

        /// <summary>
        /// Constructs a float queue parameter.
        /// </summary>
        public FloatQueueParameter()
            : base(System.Runtime.InteropServices.VarEnum.VT_R4, 0.0f, StringToFloat, ValueEqual)
        {
            // Precision defaults to 8 and goes through the property setter so the Precision
            // attribute is published at construction, not just stored.
            Precision = 8;
        }

        #region Public properties
        /// <summary>
        /// Sets/gets the the precision
        /// </summary>
        public int Precision
        {
            get { return _precision; }
            set
            {
                _precision = value;
                // Every assignment republishes the attribute, even when the value is unchanged; no
                // range is checked, so zero or negative values pass through.
                UpdateAttribute(ParamAttributes.Precision, Precision);
            }
        }
        #endregion

        #region Private functions
        /// <summary>
        /// Converts a string to float
        /// </summary>
        /// <param name="val">The string which will be converted to a float value</param>
        /// <returns>The float representation of the string</returns>
        internal static float StringToFloat(string val)
        {
            // Parsing uses the invariant culture, so "1.5" parses the same on every machine and
            // "1,5" is rejected whatever the local settings.
            return float.Parse(val, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Checks if an array of floats is equal to the value of a float queue
        /// The value of the float queue is enqueued into the array one at a time
        /// </summary>
        /// <param name="val">The array of floats to be compared with the parameterValue string</param>
        /// <param name="paramValue">An array of floats</param>
        /// <returns>True if the two are equal, false if they are not</returns>
        internal static bool ValueEqual(float[] val, Queue<float> paramValue)
        {
            // Only the first val.Length elements are compared, so a queue holding extra trailing
            // items still counts as equal. A val longer than the queue makes ElementAt throw.
            for (int i = 0; i < val.Length; i++)
            {
                // ElementAt walks the queue from the front on each call, so the whole comparison
                // costs time quadratic in the length.
                if (val[i] != paramValue.ElementAt(i))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
    #endregion
}
