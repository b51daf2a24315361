/*
 * Turns a menu button's XML into typed settings for its display value. The public Load records the
 * button's unit, finds the parameter node and passes it to the protected Load, which fills the
 * other settings. Subclasses turn attribute text into T by overriding ConvertValue, and they may
 * extend the protected Load. The substitute, no-close and pressed-state collections are set only
 * when their attribute yields entries, so otherwise they stay null. UpdateSubstituteList can
 * replace the substitute texts afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// Reads the Button node's unit and its Parameter node (or Dialog/Parameter, or the node named
    /// parameterName): command, step, multiplyFactor, changeSign, wrap, format, the substitute texts
    /// (falseTrueText or list, "value|text;..."), listItemsNoClose and the two pressedValue states.
    /// </summary>
    public class ButtonXmlNodeDecoder<T> : IButtonXmlNodeDecoder<T>
    {
        public T Command { get; private set; }
        public T Step { get; private set; }
        public T MultiplyFactor { get; private set; }
        public bool ChangeSign { get; private set; }
        public bool WrapEnabled { get; private set; }
        public string Unit { get; private set; }
        public string Format { get; private set; }
        public Dictionary<string, string> ValueSubstituteList { get; private set; }
        public List<string> NoCloseList { get; private set; }
        public Dictionary<string, PlusMinusState> PlusMinusStates { get; private set; }

        public ButtonXmlNodeDecoder()
        {
            // This calls the virtual ConvertValue, so each subclass gets its own identity factor,
            // for example 1.0 for double or true for bool. The base gives default(T).
            MultiplyFactor = ConvertValue("1");
        }

        public virtual void Load(XmlNode buttonNode, string parameterName)
        {
            // A null or empty parameterName means the child named "Parameter".
            string name = string.IsNullOrEmpty(parameterName) ? "Parameter" : parameterName;
            // A direct child wins over the node of the same name under Dialog.
            XmlNode parameterNode = buttonNode.SelectSingleNode(name) ?? buttonNode.SelectSingleNode("Dialog/" + name);
            // Unit is read before the null check, so it is set even when there is no parameter
            // node. In that case every other setting keeps its default.
            Unit = XmlUtilities.GetXmlAttribute(buttonNode, "unit");
            if (parameterNode == null)
                return;
            Load(parameterNode);
        }

        protected virtual void Load(XmlNode parameterNode)
        {
            Command = ConvertValue(XmlUtilities.GetXmlAttribute(parameterNode, "command"));
            Step = ConvertValue(XmlUtilities.GetXmlAttribute(parameterNode, "step"));
            // The "1" fallback makes a missing multiplyFactor an identity factor rather than
            // default(T).
            MultiplyFactor = ConvertValue(XmlUtilities.GetXmlAttribute(parameterNode, "multiplyFactor", "1"));
            // Only the exact text "true" counts, so "True" or "1" leave the flag false; the same
            // holds for wrap.
            ChangeSign = XmlUtilities.GetXmlAttribute(parameterNode, "changeSign") == "true";
            WrapEnabled = XmlUtilities.GetXmlAttribute(parameterNode, "wrap") == "true";
            Format = XmlUtilities.GetXmlAttribute(parameterNode, "format");

            // falseTrueText is read first, and list is its fallback.
            string substitutes = XmlUtilities.GetXmlAttribute(parameterNode, "falseTrueText", XmlUtilities.GetXmlAttribute(parameterNode, "list"));
            var substituteList = new Dictionary<string, string>();
            // For example, "0|Off;1|On" gives 0 to Off and 1 to On. An entry without exactly one
            // '|' is skipped, and a repeated value keeps its last text.
            foreach (var valueAndText in Split(substitutes).Select(entry => entry.Split('|')).Where(pair => pair.Length == 2))
                substituteList[valueAndText[0]] = valueAndText[1];
            // An attribute with no valid entry leaves ValueSubstituteList as it was.
            if (substituteList.Count > 0)
                ValueSubstituteList = substituteList;

            string noClose = XmlUtilities.GetXmlAttribute(parameterNode, "listItemsNoClose");
            if (!string.IsNullOrEmpty(noClose))
                NoCloseList = Split(noClose).ToList();

            // pressedValue "a;b" marks value a as plus active and b as minus active. Any other
            // number of entries leaves PlusMinusStates unset.
            string[] pressed = Split(XmlUtilities.GetXmlAttribute(parameterNode, "pressedValue"));
            if (pressed.Length == 2)
                PlusMinusStates = new Dictionary<string, PlusMinusState> { { pressed[0], PlusMinusState.PlusActive }, { pressed[1], PlusMinusState.MinusActive } };
        }

        /// <summary>
        /// Substitute texts the parameter's own value list brings replace those of the XML.
        /// </summary>
        public void UpdateSubstituteList(Dictionary<string, string> substituteList)
        {
            // The given dictionary reference is stored as is, and null clears the substitutes.
            ValueSubstituteList = substituteList;
        }

        /// <summary>
        /// Converts an attribute text to T; empty or unknown text gives default(T).
        /// </summary>
        protected virtual T ConvertValue(string text)
        {
            // The base decoder gives default(T) for every text, so a subclass must override this
            // to read real values.
            return default(T);
        }

        private static string[] Split(string text)
        {
            // Null becomes an empty array and empty entries are dropped, so "a;;b;" gives a and b.
            // Entries are not trimmed.
            return (text ?? "").Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
