using System;

namespace Lornevia.TopsideApiInterfaces.HullUnitControl
{
    /// <summary>
    /// Arguments of IHullUnitControl.ConnectionUpdate.
    /// </summary>
    public class ConnectionStatusEventArgs : EventArgs
    {
    }
}
