/*
 * Decodes the XML of a number parameter as doubles. Numbers are parsed with the invariant culture.
 * Its Load also creates the engineering unit named by unitType, using the Format that the base
 * Load has already read, and builds the per-unit pick list from the List children. Unit-change
 * events from that engineering unit are passed on as OnChangedUnit.
 */
using System;
using System.Globalization;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// Decoder of a number parameter: besides the common settings, the engineering unit of its
    /// "unitType" attribute and its List children (the pick list per unit).
    /// </summary>
    public class DoubleButtonXmlNodeDecoder : ButtonXmlNodeDecoder<double>, IDoubleButtonXmlNodeDecoder
    {
        private readonly IServiceProvider _serviceProvider;

        public event Action OnChangedUnit;

        public DoubleButtonXmlNodeDecoder(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public IEngineeringUnit EngineeringUnit { get; private set; }

        public ButtonListNode ListNode { get; private set; }

        protected override void Load(XmlNode parameterNode)
        {
            // The base must run first because Format, used just below, is set there.
            base.Load(parameterNode);
            string unitType = XmlUtilities.GetXmlAttribute(parameterNode, "unitType");
            if (!string.IsNullOrEmpty(unitType))
            {
                EngineeringUnit = string.IsNullOrEmpty(Format)
                    ? new EngineeringUnit(unitType, _serviceProvider)
                    : new EngineeringUnit(unitType, _serviceProvider, Format);
                EngineeringUnit.Subscribe(OnUnitChange);
            }
            if (parameterNode.SelectSingleNode("List") != null)
            {
                // EngineeringUnit is null when unitType is missing. In that case the list node
                // takes the List without a unit attribute, or else the first List.
                ListNode = new ButtonListNode(parameterNode, EngineeringUnit);
            }
        }

        protected override double ConvertValue(string text)
        {
            double value;
            // With the invariant culture, "2.5" parses to 2.5 while "2,5" fails. Failing, empty or
            // null text gives 0.0.
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0.0;
        }

        private void OnUnitChange(object sender, EventSubscriptionArgs eventArgs)
        {
            // Only events named "UnitChange" are passed on. With no subscriber, nothing happens.
            if (eventArgs.Name == "UnitChange" && OnChangedUnit != null)
                OnChangedUnit();
        }
    }
}
