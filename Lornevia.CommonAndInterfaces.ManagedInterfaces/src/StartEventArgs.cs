/*
 * Event argument carrying one integer start value, fixed at construction.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class StartEventArgs : EventArgs
    {
        public StartEventArgs(int startValue)
        {
            StartValue = startValue;
        }

        public int StartValue { get; private set; }
    }
}
