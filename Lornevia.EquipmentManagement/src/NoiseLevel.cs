/*
 * Wraps an XML node as a noise level parameter value; a null node is skipped, so nothing is set
 * from XML.
 */
using System.Xml;

namespace Lornevia.EquipmentManagement {
	public class NoiseLevel : ParmeterValueDoubleBase  {
		public NoiseLevel(XmlNode NoiseLevelNode) {
			if (NoiseLevelNode != null) {
				SetParmeterValues(NoiseLevelNode);
			}
		}
	}
}
