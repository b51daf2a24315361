using System.Xml;

namespace Lornevia.EquipmentManagement {
	public class SensorValue : ParmeterValueDoubleBase  {
		/// <summary>
		/// A null node leaves the base class defaults unchanged.
		/// </summary>
		public SensorValue(XmlNode SensorValueNode) {
			if (SensorValueNode != null) {
				SetParmeterValues(SensorValueNode);
			}
		}
	}
}
