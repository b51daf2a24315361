/*
 * Wraps an XML node as a rate parameter value; a null node is skipped, so nothing is set from XML.
 */
using System.Xml;

namespace Lornevia.EquipmentManagement {
	public class RateValue : ParmeterValueDoubleBase  {
		public RateValue(XmlNode RateValueNode) {
			if (RateValueNode != null) {
				SetParmeterValues(RateValueNode);
			}
		}
	}
}
