/*
 * Wraps an XML node as a gain parameter value; a null node is skipped, so nothing is set from XML.
 */
using System.Xml;

namespace Lornevia.EquipmentManagement {
	public class Gain : ParmeterValueIntBase  {
		public Gain(XmlNode GainNode) {
			if (GainNode != null) {
				SetParmeterValues(GainNode);
			}
		}
	}
}
