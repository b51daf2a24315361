using System;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// =======================================================================
    /// Summary description for IRxFan interface.
    /// =======================================================================
    /// </summary>
    [ComVisible(true),
    Guid("C10CD332-7F53-4D8C-9535-6403F8819D3C")]    
    public interface IRxFan
    {
	    /// <summary>
	    /// Id is a Guid; Name is the readable key.
	    /// </summary>
	    Guid Id { get; }

        string Name { get; }

        /// <summary>
        /// updates the Fan configuration using the passed in config
        /// if the config == null, reloads the config based on current PingName and FanName.
        /// </summary>
        /// <param name="config">Config passed in from the Ping Manager.</param>
        /// <returns>true if successful, false otherwise.</returns>
        bool UpdateParameters(FanConfig config);
    }
}
