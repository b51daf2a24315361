/*
 * Adds a closest beam point query per fan, with optional axis ranges, and an echo erase request
 * event.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    #region Import from library
    public interface IRefractionManager : IRefractionManagerForCOM
    {
        IVector3 ClosestBeamPoint(string fanId, double? xRange, double? yRange, double? zRange);

        event EventHandler EraseEchoRequest;

    }
    #endregion
}
