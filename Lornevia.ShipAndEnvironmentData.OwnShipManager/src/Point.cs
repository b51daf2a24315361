using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
	/// <summary>
	///  Class representing a object of water column point parameter, time and position.
	/// </summary>
	public class Point
	{
		public string Name;
		private PositionInformation _position = new PositionInformation();
		/// <summary>
		/// Each point owns its own Installation, and the setters are private, so the setters below
		/// never see a null one.
		/// </summary>
		private Installation _installation = new Installation();

		/// <summary>
		/// Stored position at the waterfall point 
		/// </summary>
		public PositionInformation Position
		{
			get { return _position; }
			private set { _position = value; }
		}

		/// <summary>
		/// The configured installation of this point
		/// </summary>
		public Installation Installation
		{
			get { return _installation; }
			private set { _installation = value; }
		}

		/// <summary>
		/// From the installation and the current referense point, the GPS reference point, positions of 
		/// the installation point is calculated
		/// </summary>
		/// <param name="referencePosition"></param>
		public void CalculatePosition(PositionInformation referencePosition)
		{
		}

		/// <summary>
		/// Load the settings from the configuration storage
		/// </summary>
		/// <param name="stg">Configuration is loaded from the ship//Installation//name</param>
		/// <param name="name">Name of this instance</param>
		/// <returns>true at all time at the moment</returns>
		public bool LoadConfiguration(IHierarchicalParameterStg stg, string name)
		{
			if (null == stg)
			{
				return false;
			}
			// Read under the given prefix; if the key is missing, the point is named "Unknown".
			Name = stg.GetValue(name + "Name", "Unknown");
			// With an empty prefix, the stored name becomes the prefix for the installation keys,
			// so those keys would look like "UnknownOffsetX" when no name is stored.
			if (string.IsNullOrEmpty(name))
			{
				name = Name;
			}
			// The result follows Installation.LoadConfiguration, which is false only for a null
			// storage, and that case has already returned above.
			return _installation.LoadConfiguration(stg, name);
		}

		/// <summary>
		/// Is called when points shall be released
		/// </summary>
		/// <returns>true at all time</returns>
		public bool ReleaseServices()
		{
			_installation.ReleaseServices();
			return true;
		}

		public void SetInstallationOffset(Vector1 offset)
		{
			if (_installation != null)
			{
				_installation.Offset = offset;
			}
		}

		public void SetInstallationAlpha(Vector1 alpha)
		{
			if (_installation != null)
			{
				_installation.Alpha = alpha;
			}
		}
		/// <summary>
		/// Save the configuration to the storage on name association.
		/// </summary>
		/// <param name="stg">Configuration is loaded from the ship//Installation//name</param>
		/// <param name="name">Name of this instance</param>
		public void SaveConfiguration(IHierarchicalParameterStg stg, string name)
		{
			// Name here is the storage prefix, while in LoadConfiguration it is read from the
			// "Name" key, so the two may differ.
			Name = name;
			_installation.SaveConfiguration(stg, Name);
		}

		/// <summary>
		/// Handlers are attached straight to the installation's event; the same delegate must be
		/// passed to UnSubscribeLocationChange to detach it.
		/// </summary>
		internal void SubscribeLocationChange(EventHandler<InstallationUpdateArgs> action)
		{
			this.Installation.InstallationUpdateEvent += action;
		}
		internal void UnSubscribeLocationChange(EventHandler<InstallationUpdateArgs> action)
		{
			this.Installation.InstallationUpdateEvent -= action;
		}
	}
	/// <summary>
	/// Data class containing information about what a specified position relates to.
	/// </summary>
	public class PositionInformation
	{
		/// <summary>
		/// Distance along x-axis of the object.
		/// </summary>
		public double RelativeX;
		/// <summary>
		/// Distance along y-axis of the object.
		/// </summary>
		public double RelativeY;
		/// <summary>
		/// Distance along z-axis of the object.
		/// </summary>
		public double RelativeZ;
		/// <summary>
		/// Range to the object.
		/// </summary>
		public double Range;
		/// <summary>
		/// Bearing to the object object.
		/// </summary>
		public double Bearing;
		/// <summary>
		/// Global latitude position of the object.
		/// </summary>
		public DoubleParameter Lat = new DoubleParameter();
		/// <summary>
		/// Global longitude position of the object.
		/// </summary>
		public DoubleParameter Lon = new DoubleParameter();
	}
}
