/*
 * Wraps an XML node as a channel parameter value; a null node is skipped, so nothing is set from
 * XML.
 */
using System.Xml;

namespace Lornevia.EquipmentManagement {
	public class Channel : ParmeterValueIntBase  {
		public Channel(XmlNode ChannelNode) {
			if (ChannelNode != null) {
				SetParmeterValues(ChannelNode);
			}
		}
	}
}
