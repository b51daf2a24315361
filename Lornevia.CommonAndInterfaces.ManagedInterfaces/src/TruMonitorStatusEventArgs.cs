/*
 * Carries one integer status with an event; the status is set in the constructor and read through
 * Status.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class TruMonitorStatusEventArgs : EventArgs
    {
        private readonly int _status;

        public TruMonitorStatusEventArgs(int status)
        {
            _status = status;
        }

        public int Status { get { return _status; } }
    }
}
