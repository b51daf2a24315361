/*
 * Holds one sensor's library entry: identity strings plus per-value arrays, all passed in through
 * the constructor and read back through properties. The user-facing names, SensorNameUser and
 * SensorValueNameUser, are not constructor inputs and must be set afterward. Some arrays, such as
 * SensorTypes, MaxRange and Formula, have no setter and are fixed after construction.
 */
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.EquipmentManagement;

namespace Lornevia.EquipmentManagement {
	public class SensorLibraryData : ISensorLibraryData {
		/// <summary>
		/// Stays null until SensorNameUser is set, because the constructor does not assign it.
		/// </summary>
		string sensorNameUser;
		string sensorName;
		string subscription;
		string labelId;
		string[] sensorValueName = new string[] { "", "", "", "", "", "" };
		/// <summary>
		/// Keeps its six empty strings until SensorValueNameUser is assigned, because the
		/// constructor never touches it.
		/// </summary>
		string[] sensorValueNameUser = new string[] { "", "", "", "", "", "" };
		string[] sensorTypes;
		string sensorTypeDerived;
		string[] sensorGroupType;
		string[] maxRange;
		int[] measurementNumber;
		string[] measurementUnit;
		string[] measurementType;
		string[] formula;
		int[] calibration;
		/// <summary>
		/// Stores every argument as given. The arrays are kept, not copied, so the caller and this
		/// object share them. No argument is checked for null or length.
		/// </summary>
		public SensorLibraryData(string subscription, string sensorName, string labelId, string[] sensorValueName, string[] sensorTypes, string sensorTypeDerived, string[] sensorGroupType, string[] maxRange, int[] measurementNumber, string[] measurementUnit, string[] measurementType, string[] formula, int[] calibration) {
			this.subscription = subscription;
			this.sensorName = sensorName;
			this.labelId = labelId;
			this.sensorTypes = sensorTypes;
			this.sensorGroupType = sensorGroupType;
			this.maxRange = maxRange;
			this.measurementNumber = measurementNumber;
			this.sensorValueName = sensorValueName;
			this.sensorTypeDerived = sensorTypeDerived;
			this.measurementUnit = measurementUnit;
			this.measurementType = measurementType;
			this.formula = formula;
			this.calibration = calibration;
		}
		public string SensorNameUser { 
			get { return sensorNameUser; } 
			set { sensorNameUser = value; }
		}
		public string Subscription { 
			get { return subscription; } 
			set { subscription = value; }
		}
		public string SensorName { 
			get { return sensorName; } 
			set { sensorName = value; }
		}
		public string LabelId { 
			get { return labelId; }
			set { labelId = value; }
		}
		/// <summary>
		/// Getter-only array properties still return the stored array itself, so callers can change
		/// its elements but cannot replace the array.
		/// </summary>
		public string[] SensorTypes { 
			get { return sensorTypes; }
		}
		public string SensorTypeDerived { 
			get { return sensorTypeDerived; }
		}
		public string[] SensorGroupType { 
			get { return sensorGroupType; }
		}
		/// <summary>
		/// Unlike most arrays here, this one can be replaced after construction.
		/// </summary>
		public string[] SensorValueName { 
			get { return sensorValueName; }
			set { sensorValueName = value; }
		}
		public string[] SensorValueNameUser { 
			get { return sensorValueNameUser; }
			set { sensorValueNameUser = value; }
		}
		public string[] MaxRange { 
			get { return maxRange; }
		}
		public int[] MeasurementNumber { 
			get { return measurementNumber; }
		}
		public string[] MeasurementUnit { 
			get { return measurementUnit; }
		}
		public string[] MeasurementType { 
			get { return measurementType; }
		}
		public string[] Formula { 
			get { return formula; }
		}
		/// <summary>
		/// Settable, so calibration values can be swapped after construction while the measurement
		/// arrays stay fixed.
		/// </summary>
		public int[] Calibration { 
			get { return calibration; }
			set { calibration = value; }
		}
	}   // SensorLibraryData
}
