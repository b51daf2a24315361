namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary> Interface for simple state </summary>
    [ComVisible (true), Guid ("297411EC-265C-40DA-8E9A-A08A52C72E2E"), InterfaceType (ComInterfaceType.InterfaceIsIUnknown)]
    public interface IServerStateManager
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
        string GetServerState();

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
