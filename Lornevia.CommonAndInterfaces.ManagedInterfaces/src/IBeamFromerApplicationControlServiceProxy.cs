namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System;
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

    /// <summary>
    /// The beam former Application Control Service Proxy Interface is a proxy for the Beam Former BITE application. It shall 
    /// be called and contained by the TruViwBite, where various test and diagnostic controls shall exist. Currently the 
    /// main use shall be to disable transducer beams and not show them in the TruView waterfalls. 
    /// </summary>
    public interface IBeamFromerApplicationControlServiceProxy : IServiceProxy
    {
        /// <summary>
        /// Proxy for disabling boards, modules and elements; results arrive through the events
        /// below.
        /// </summary>
        int[] GetDisabledBoards();
        int[] GetDisabledModules(int boardNo);
        int[] GetDisabledElements();
        bool DisableBoard(int boardNo, bool disable);
        /// <summary>
        /// permanent chooses whether the element disabling is kept beyond the current session.
        /// </summary>
        bool DisableElement(int elementNo, bool disable, bool permanent);
        bool DisableModule(int boardNo, int moduleNo, bool disable);
        /// <summary>
        /// Enables one element and disables another in a single call.
        /// </summary>
        bool SwitchElements(int enableNo, int disableNo, bool permanent);

        event EventHandler<BiteDisablingArgs> DisablingElementsPerformedEvent;

        event EventHandler<BiteDisablingArgs> DisablingModulesPerformedEvent;

        event EventHandler<BiteDisablingArgs> DisablingBoardsPerformedEvent;
    }
}
