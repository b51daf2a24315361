namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    using System;
    using System.Collections.Generic;
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

    /// <summary>
    /// Interface to be used towards the port list manager.
    /// </summary>
    public interface IPortListManager
    {
        /// <summary> Event raised if the port list is updated </summary>
        event EventHandler PortListChanged;

        /// <summary> Get the list of available ports </summary>
        /// <returns> A list of available ports </returns>
        List<string> GetAvailablePorts();

        /// <summary> Get translated control surface port name </summary>
        /// <param name="s">Non-translated serial port name.</param>
        /// <returns>Translated serial port name.</returns>
        string TranslateIO(string s);

        /// <summary> Get untranslated control surface port name from translated name </summary>
        /// <param name="translatedVal">Translated control surface port name.</param>
        /// <returns>Untranslated control surface port name.</returns>
        string UntranslateIO(string translatedVal);

        /// <summary> Gets or sets translated control surface port name. </summary>
        string TranslatedPort { get; set; }

        /// <summary>
        /// Get displayname from uniquelayername
        /// </summary>
        /// <param name="s">uniquename</param>
        /// <returns>displayname or unmodified string if not found</returns>
        string TranslateDisplayIO(string s);

        /// <summary>
        /// Get lan port
        /// </summary>
        /// <param name="displayName">Display name</param>
        /// <returns>Lan port</returns>
        LanPortInfo GetLanPort(string displayName);

        /// <summary>
        /// Get protocol
        /// </summary>
        /// <param name="displayName">Display name</param>
        /// <returns>Protocol identifying string</returns>
        string GetProtocol(string displayName);
    }
}
