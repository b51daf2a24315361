/*
 * Wraps an XML node as a quality parameter value; a null node is skipped, so nothing is set from
 * XML.
 */
using System.Xml;

namespace Lornevia.EquipmentManagement {
	public class Quality : ParmeterValueIntBase  {
		public Quality(XmlNode QualityNode) {
			if (QualityNode != null) {
				SetParmeterValues(QualityNode);
			}
		}
	}
}
