using System.Xml;

namespace Lornevia.EquipmentManagement {
	public class StateTimeMinutes : ParmeterValueIntBase  {
		/// <summary>
		/// A null node leaves the base class defaults unchanged.
		/// </summary>
		public StateTimeMinutes(XmlNode StateTimeMinutesNode) {
			if (StateTimeMinutesNode != null) {
				SetParmeterValues(StateTimeMinutesNode);
			}
		}
	}
}
