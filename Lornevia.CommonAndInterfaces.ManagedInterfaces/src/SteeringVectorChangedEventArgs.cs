/*
 * Event argument passing a new steering vector. The vector is stored by reference, not copied.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class SteeringVectorChangedEventArgs : EventArgs
    {
        public SteeringVectorChangedEventArgs(IVector3 steeringVector)
        {
            SteeringVector = steeringVector;
        }
        public IVector3 SteeringVector { get; private set; }
    }
}
