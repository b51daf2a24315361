using System;
using System.Collections;
using System.Diagnostics;
using Lornevia.CommonAndInterfaces.InteropInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Help to get com objects supporting IEnumUnknown using C# IEnumerator or foreach
    /// </summary>
    public class ComEnumUnknown : IEnumerable, IEnumerator
    {
        private readonly IEnumUnknown enumerator = null;  //stores the IEnumUnknown reference
        private object current = null;                    //stores the current item

        /// <summary>
        /// Initialises a new instance of ComEnumUnknown with IEnumUnknown reference
        /// </summary>
        /// <param name="o">this should be code casted to IEnumUnknown</param>
        public ComEnumUnknown(object o)
        {
            // A null argument or an object without IEnumUnknown leaves enumerator null, and every
            // member then acts as an empty sequence. Use IsOK() to tell that apart from a real
            // empty collection.
            enumerator = o as IEnumUnknown;
            if (enumerator != null)
                enumerator.Reset();
        }

        /// <summary>
        /// Use this function after new ComEnumUnknown(...) to check if enumerator is IEnumUnknown
        /// </summary>
        /// <returns>returns false if enumerator is not IEnumerator</returns>
        public bool IsOK()
        {
            if (enumerator == null)
                return false;
            return true;
        }

        /// <summary>
        /// Function to get next object after prior calls to Next() or Rest()
        /// </summary>
        /// <returns>returns current item after calling this function</returns>
        public object Next()
        {
            // Cleared first so that a failed or exhausted fetch returns null instead of the
            // previous item. COM exceptions are only traced, so they end iteration the same way
            // the end of the sequence does.
            current = null;
            uint c = 0;
            try
            {
                if (enumerator != null)
                    enumerator.RemoteNext(1, out current, out c);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
            }
            return current;
        }

        #region IEnumarable Members
        /// <summary>
        /// Returns itself, so each instance gives a single pass. A second foreach continues from
        /// the current position unless Reset is called.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return this;
        }
        #endregion

        #region IEnumerator Members
        public void Reset()
        {
            if (enumerator != null)
                enumerator.Reset();
            current = null;
        }

        public bool MoveNext()
        {
            // A null item ends the sequence, so a null element inside the collection also stops
            // iteration there.
            if (Next() == null)
                return false;
            return true;
        }

        public object Current
        {
            get
            {
                if (current == null)
                    throw new InvalidOperationException("The enumerator is positioned before the first element of the collection or after the last element");
                return current;
            }
        }
        #endregion
    }
}
