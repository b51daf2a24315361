using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    #region LongLongQueueParameter
    /// <summary>
    /// LongLongQueueParameter.
    /// </summary>
    public class LongLongQueueParameter : QueueParameter<ulong>
    {
        /// <summary>
        /// Constructs a long queue parameter
        /// </summary>
        public LongLongQueueParameter()
            : base(System.Runtime.InteropServices.VarEnum.VT_I8, 0, StringToLongLong, ValueEqual)
        {
        }

        /// <summary>
        /// Converts a string to an unsigned long
        /// </summary>
        /// <param name="val">The string which will be converted to an unsigned long</param>
        internal static ulong StringToLongLong(string val)
        {
            // Invariant-culture parse. Negative or overflowing text throws rather than wrapping
            // around.
            return ulong.Parse(val, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Checks if an array of ints is equal to the value of an long queue
        /// The value of the long queue is enqueued into the array one at a time
        /// </summary>
        /// <param name="val">The array of ints to be compared with the parameterValue string</param>
        /// <returns>True if the two are equal, false if they are not</returns>
        internal static bool ValueEqual(ulong[] val, Queue<ulong> paramValue)
        {
            // Only the first val.Length items are compared. ElementAt rescans the queue each time
            // and throws if val is the longer one.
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
