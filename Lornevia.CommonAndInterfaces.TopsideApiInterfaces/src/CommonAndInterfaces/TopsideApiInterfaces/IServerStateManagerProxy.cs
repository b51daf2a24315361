namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary> Interface for hot state </summary>
    [ComVisible (true), Guid ("3A347182-E3A7-490F-8DAA-6625AC6F83F8"), InterfaceType (ComInterfaceType.InterfaceIsIUnknown)]
    public interface IServerStateManagerProxy
    {
        /// <summary> Activate a server state with specified state name </summary>
        /// <param name="stateName"> Name of the state to be activated </param>
        /// <returns> True if successfully activated </returns>
        bool ActivateServerState(string stateName);

        /// <summary> Store the current server state as a named state </summary>
        /// <param name="stateName">State name to be used </param>
        /// <returns> True if successfully stored </returns>
        bool SaveCurrentServerStateAs(string stateName);

        /// <summary> Retrives configuration information for current state as an xml-file </summary>
        /// <returns> An xml-file string</returns>
        string GetServertState();

        /// <summary> Subscribe for state changes </summary>
        /// <param name="theSubscriber"> subscriber </param>
        /// <returns> True if subscription was successful </returns>
        bool SubscribeServerStateChanges (IServerStateManagerServiceClient theSubscriber);

        /// <summary> Unsubscribe from state changes </summary>
        /// <param name="theSubscriber"> subscriber </param>
        /// <returns> True if unsubscription was successful </returns>
        bool UnsubscribeServerStateChanges (IServerStateManagerServiceClient theSubscriber);
    }
}
