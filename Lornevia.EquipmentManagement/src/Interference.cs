/*
 * Wraps an XML node as an interference parameter value; a null node is skipped, so nothing is set
 * from XML.
 */
using System.Xml;

namespace Lornevia.EquipmentManagement {
	public class Interference : ParmeterValueIntBase  {
		public Interference(XmlNode InterferenceNode) {
			if (InterferenceNode != null) {
				SetParmeterValues(InterferenceNode);
			}
		}
	}
}
