/*
 * Event argument carrying a single new depth value, fixed at construction in a readonly field and
 * exposed through a get-only property.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class DepthChangeEventArgs : EventArgs
    {
        private readonly double _newDepth;

        public DepthChangeEventArgs(double depth)
        {
            _newDepth = depth;
        }

        public double NewDepth
        {
            get { return _newDepth; }
        }
    }
}
