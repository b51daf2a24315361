using System.Xml;

namespace Lornevia.EquipmentManagement {
	public class SignalLevel : ParmeterValueDoubleBase  {
		/// <summary>
		/// A null node leaves the base class defaults unchanged.
		/// </summary>
		public SignalLevel(XmlNode SignalLevelNode) {
			if (SignalLevelNode != null) {
				SetParmeterValues(SignalLevelNode);
			}
		}
	}
}
