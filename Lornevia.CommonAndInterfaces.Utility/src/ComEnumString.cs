using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices.ComTypes;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Help to get com objects supporting IEnumString using C# IEnumerator or foreach
    /// </summary>
    public class ComEnumString : IEnumerable, IEnumerator
    {
        private readonly IEnumString enumerator;
        private string current;

        /// <summary>
        /// An object without IEnumString acts as an empty sequence; IsOK tells that apart.
        /// </summary>
        public ComEnumString(object o)
        {
            enumerator = o as IEnumString;
            if (enumerator != null)
                enumerator.Reset();
        }

        /// <summary>
        /// False when the object given is no IEnumString.
        /// </summary>
        public bool IsOK()
        {
            return enumerator != null;
        }

        /// <summary>
        /// The next string, or null at the end; COM exceptions are traced and end the sequence.
        /// </summary>
        public string Next()
        {
            current = null;
            var fetched = new string[1];
            try
            {
                if (enumerator != null && enumerator.Next(1, fetched, IntPtr.Zero) == 0)
                    current = fetched[0];
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
            }
            return current;
        }

        public IEnumerator GetEnumerator()
        {
            return this;
        }

        public void Reset()
        {
            if (enumerator != null)
                enumerator.Reset();
            current = null;
        }

        public bool MoveNext()
        {
            return Next() != null;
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
    }
}
