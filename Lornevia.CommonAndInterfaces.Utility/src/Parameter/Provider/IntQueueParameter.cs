using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    #region IntQueueParameter
    /// <summary>
    /// IntQueueParameter
    /// </summary>
    public class IntQueueParameter : QueueParameter<int>
    {
        /// <summary>
        /// Constructs an intparameter
        /// </summary>
        public IntQueueParameter()
            : base(System.Runtime.InteropServices.VarEnum.VT_I4, 0, StringToInt, ValueEqual)
        {
        }

        /// <summary>
        /// Initializes a parameter with a name, a description, and a value.
        /// </summary>
        /// <param name="name">The name of the parameter</param>
        /// <param name="description">The description of the parameter</param>
        /// <param name="initialValue">The initial value of the parameter</param>
        public IntQueueParameter(string name, string description, int[] initialValue)
            : base(System.Runtime.InteropServices.VarEnum.VT_I4, 0, StringToInt, ValueEqual)
        {
            // The parser and comparer are wired in the base constructor before Initialize runs.
            Initialize(name, description, initialValue);
        }

        /// <summary>
        /// Converts a string to an int
        /// </summary>
        /// <param name="val">The string which will be converted to an int</param>
        internal static int StringToInt(string val)
        {
            // Invariant-culture parse. Bad or overflowing text throws.
            return int.Parse(val, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Checks if an array of ints is equal to the value of an int queue
        /// The value of the int queue is enqueued into the array one at a time
        /// </summary>
        /// <param name="val">The array of ints to be compared with the parameterValue string</param>
        /// <returns>True if the two are equal, false if they are not</returns>
        internal static bool ValueEqual(int[] val, Queue<int> paramValue)
        {
            // Only the first val.Length items are compared, and each ElementAt call rescans the
            // queue from the front. If val is longer than the queue, ElementAt throws.
            for (int i = 0; i < val.Length; i++)
            {
                if (val[i] != paramValue.ElementAt(i))
                {
                    return false;
                }
            }
            return true;
        }
    }
    #endregion
}
