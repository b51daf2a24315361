/*
 * Wraps an XML node as an error parameter value; a null node is skipped, so nothing is set from
 * XML.
 */
using System.Xml;

namespace Lornevia.EquipmentManagement {
	public class Error : ParmeterValueIntBase  {
		public Error(XmlNode ErrorNode) {
			if (ErrorNode != null) {
				SetParmeterValues(ErrorNode);
			}
		}
	}
}
