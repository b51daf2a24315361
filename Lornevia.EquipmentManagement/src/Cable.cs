/*
 * Wraps an XML node as a cable parameter value; a null node is skipped, so nothing is set from
 * XML.
 */
using System.Xml;

namespace Lornevia.EquipmentManagement {
	public class Cable : ParmeterValueIntBase  {
		public Cable(XmlNode CableNode) {
			if (CableNode != null) {
				SetParmeterValues(CableNode);
			}
		}
	}
}
