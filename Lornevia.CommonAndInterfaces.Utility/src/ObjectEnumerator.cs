/*
 * Enumerates a fixed object array for COM callers. It keeps one read position that RemoteNext
 * advances, Skip moves forward, Reset rewinds and Clone copies into a separate enumerator over the
 * same array.
 */
using System;
using Lornevia.CommonAndInterfaces.InteropInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Hands out the given objects one per RemoteNext call: the IEnumUnknown that providers and
    /// services hand to callers (ComEnumUnknown reads it).
    /// </summary>
    public class ObjectEnumerator : IEnumUnknown
    {
        private readonly object[] items;
        private int index;

        public ObjectEnumerator(object[] items)
        {
            this.items = items;
        }

        public void RemoteNext(uint celt, out object rgelt, out uint pceltFetched)
        {
            // Hands out at most one object per call, whatever celt asks for. A celt of 0 or an
            // exhausted array gives null and a count of 0.
            if (celt > 0 && index < items.Length)
            {
                rgelt = items[index];
                index++;
                pceltFetched = 1;
                return;
            }
            rgelt = null;
            pceltFetched = 0;
        }

        public void Skip(uint celt)
        {
            // Long arithmetic then clamping to the array length: index 3 with 5 items and Skip(10)
            // gives 5.
            index = (int)Math.Min((long)index + celt, items.Length);
        }

        public void Reset()
        {
            index = 0;
        }

        public void Clone(out IEnumUnknown ppenum)
        {
            ObjectEnumerator clone = new ObjectEnumerator(items);
            clone.index = index;
            ppenum = clone;
        }
    }
}
