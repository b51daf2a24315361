using System;

namespace Lornevia.TopsideApiInterfaces.HullUnitControl
{
    /// <summary>
    /// Arguments of IHullUnitControl.StatusUpdate.
    /// </summary>
    public class HullUnitControlEventArgs : EventArgs
    {
    }
}
