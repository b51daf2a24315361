/*
 * Wraps an XML node as an offset parameter value; a null node is skipped, so nothing is set from
 * XML.
 */
using System.Xml;

namespace Lornevia.EquipmentManagement {
	public class Offset : ParmeterValueDoubleBase  {
		public Offset(XmlNode OffsetNode) {
			if (OffsetNode != null) {
				SetParmeterValues(OffsetNode);
			}
		}
	}
}
