// Stand-in for the native sonar core (a host): the COM enumerator its services hand out.
using System;
using Lornevia.CommonAndInterfaces.InteropInterfaces;

namespace Lornevia.SonarCoreStandIns
{
    /// <summary>
    /// Hands out the given objects one per RemoteNext call.
    /// </summary>
    internal class ObjectEnum : IEnumUnknown
    {
        private readonly object[] items;
        private int index;

        public ObjectEnum(object[] items)
        {
            this.items = items;
        }

        public void RemoteNext(uint celt, out object rgelt, out uint pceltFetched)
        {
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
            index = (int)Math.Min((long)index + celt, items.Length);
        }

        public void Reset()
        {
            index = 0;
        }

        public void Clone(out IEnumUnknown ppenum)
        {
            ObjectEnum clone = new ObjectEnum(items);
            clone.index = index;
            ppenum = clone;
        }
    }
}
