/*
 * Read-only view of the settings decoded from a button's XML, generic over the parameter's value
 * type. Load fills the settings, and UpdateSubstituteList can later replace only the value-to-text
 * map.
 */
using System.Collections.Generic;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// The settings a menu button's Parameter node gives its display value.
    /// </summary>
    public interface IButtonXmlNodeDecoder<T>
    {
        T Command { get; }
        T Step { get; }
        T MultiplyFactor { get; }
        bool ChangeSign { get; }
        bool WrapEnabled { get; }
        string Unit { get; }
        string Format { get; }
        /// <summary>
        /// Maps a value's text to the text shown in its place; null when none were given.
        /// </summary>
        Dictionary<string, string> ValueSubstituteList { get; }
        List<string> NoCloseList { get; }
        Dictionary<string, PlusMinusState> PlusMinusStates { get; }
        void Load(XmlNode buttonNode, string parameterName);
        void UpdateSubstituteList(Dictionary<string, string> substituteList);
    }
}
