/*
 * Holds library-wide sensor settings. The queue size and the memory limit are read as integers
 * from attributes of an XML node, and a null node leaves both at 0. The sensor count starts at 6
 * and changes only through its setter.
 */
using System;
using System.Xml;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;

namespace Lornevia.EquipmentManagement {
	public class SensorLibraryCommon : ISensorLibraryCommon {
		int maxSensors = 6;
		int maxQueueSize;
		int minAvailableMemoryLimitMb;

		public SensorLibraryCommon(XmlNode commonNode) {
			if (commonNode != null) {
				// Throws if the attribute is missing or its text is not an integer.
				maxQueueSize = Convert.ToInt32(commonNode.Attributes[EKText.MaxQueueSizeString].InnerText);
				minAvailableMemoryLimitMb = Convert.ToInt32(commonNode.Attributes[EKText.MinAvailableMemoryLimitMbString].InnerText);
			}
		}

		public int MaxSensors {
			get { return maxSensors; }
			set {
				maxSensors = value;
			}
		}
		/// <summary>
		/// Returns the same field as MaxSensors, so it follows that setter.
		/// </summary>
		public int MaxSensorValues { 
			get { return maxSensors;} 
		}
		public int MaxQueueSize {
			get { return maxQueueSize; }
			set { 
				maxQueueSize = value;
			}
		}
		public int MinAvailableMemoryLimitMb {
			get { return minAvailableMemoryLimitMb; }
			set {
				minAvailableMemoryLimitMb = value;
			}
		}
	}   // SensorLibraryCommon
}
