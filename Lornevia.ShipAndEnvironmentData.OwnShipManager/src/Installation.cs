using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager

{
	/// <summary>
	/// The installation class is a data class that handles the offset and alpha configuration.
	/// The configuration can be persisted in a storage object.
	/// 
	/// It implements observers such that it provides events when installation parameters are changed.
	/// The provided events are: InstallationUpdateEvent where the new installation parameters offset 
	/// and alpha is provided. 
	/// </summary>
	public class Installation

	{
		/// <summary>
		/// When true, every change to an offset or alpha parameter is written to the connected
		/// storage as it happens.
		/// </summary>
		public bool IsAutoSaveConfig { get; set; }
		/// <summary>
		/// Set only while LoadConfiguration is applying stored values, so those values are not
		/// written straight back to the storage they came from.
		/// </summary>
		private bool _configurationLoading;
		private IHierarchicalParameterStg _configurationStorage;
		private string _name;

		public DoubleParameter OffsetX = new DoubleParameter();
		public DoubleParameter OffsetY = new DoubleParameter();
		public DoubleParameter OffsetZ = new DoubleParameter();
		public DoubleParameter AlphaX = new DoubleParameter();
		public DoubleParameter AlphaY = new DoubleParameter();
		public DoubleParameter AlphaZ = new DoubleParameter();
		public bool Fixed;
		/// <summary>
		/// Reads and writes the three OffsetX/Y/Z parameters together; the setter raises one change
		/// notification, and possibly one save, per axis.
		/// </summary>
		public Vector1 Offset
		{
			get
			{
				Vector1 ret;
				ret.X = (double)this.OffsetX;
				ret.Y = (double)this.OffsetY;
				ret.Z = (double)this.OffsetZ;
				return ret;
			}
			set
			{
				this.OffsetX.Set(value.X);
				this.OffsetY.Set(value.Y);
				this.OffsetZ.Set(value.Z);
			}
		}
		/// <summary>
		/// Reads and writes AlphaX/Y/Z together; each axis Set raises its own update event.
		/// </summary>
		public Vector1 Alpha
		{
			get
			{
				Vector1 ret;
				ret.X = (double)this.AlphaX;
				ret.Y = (double)this.AlphaY;
				ret.Z = (double)this.AlphaZ;
				return ret;
			}
			set
			{
				this.AlphaX.Set(value.X);
				this.AlphaY.Set(value.Y);
				this.AlphaZ.Set(value.Z);
			}
		}

		internal ReturnFromReplayInstallationValues ReturnFromReplay;

		/// <summary>
		/// Object representing what it is relative to.
		/// </summary>
		public Point RelativeTo;

		/// <summary>
		/// Creates a new instance of the installation class.
		/// Initializing it with the default values for offset and alpha.
		/// Also create the event handlers to pass to any new 
		/// subscriber during its lifetime.
		/// </summary>
		public Installation()
		{
			// by default we set autosave configuration no matter if we have a connected storage that will save any value automatically
			IsAutoSaveConfig = true;
			OffsetX.Initialize("OffsetX", "Distance from origo to object along x-axis", 0.0);
			OffsetY.Initialize("OffsetY", "Distance from origo to object along y-axis", 0.0);
			OffsetZ.Initialize("OffsetZ", "Distance from origo to object along z-axis", 0.0);
			AlphaX.Initialize("AlphaX", "Misalignment rotation around x-axis", 0.0);
			AlphaY.Initialize("AlphaY", "Misalignment rotation around y-axis", 0.0);
			AlphaZ.Initialize("AlphaZ", "Misalignment rotation around z-axis", 0.0);

			// All six parameters share one handler, so any single axis change saves that value and
			// raises InstallationUpdateEvent carrying all six values.
			OffsetX.ParameterValueChanged += ParameterValueChanged;
			OffsetY.ParameterValueChanged += ParameterValueChanged;
			OffsetZ.ParameterValueChanged += ParameterValueChanged;
			AlphaX.ParameterValueChanged += ParameterValueChanged;
			AlphaY.ParameterValueChanged += ParameterValueChanged;
			AlphaZ.ParameterValueChanged += ParameterValueChanged;
		}
		/// <summary>
		/// Called when a parameter value changed to save its value if not we are curretnly loading configurtion.
		/// </summary>
		/// -
		/// <param name="args"> parameter arguments </param>
		/// <param name="sender"> Object sending the event </param>
		private void ParameterValueChanged(DoubleParameter sender, ParameterValueChangedEventArgs<double> args)
		{
			// Without a connected storage, or while loading, nothing is saved, but the update
			// event below is still raised.
			if (_configurationStorage != null && !_configurationLoading)
			{
				// save account to persistent storage here
				if (IsAutoSaveConfig) // save only due to config value
				{
					// The key is args.Name, the bare parameter name, without the _name prefix that
					// LoadConfiguration and SaveConfiguration put in front of it.
					_configurationStorage.SetValue(args.Name, args.Value);
				}
			}
			// Raised for every change, including each value applied during LoadConfiguration, so a
			// load can produce up to six events.
			OnInstallationUpdateEvent();
		}
		/// <summary>
		/// Load the configuration from a IHierarchicalParameterStg  based backend to load the settings from. 
		/// Also connects the object to the storage such that it can auto save its configuration.
		/// </summary>
		/// -
		/// <param name="stg">Object supporting the IHierarchicalParameterStg to load and save installation setting to.</param>
		/// <param name="name">Prefix of the names the settings are stored under.</param>
		public bool LoadConfiguration(IHierarchicalParameterStg stg, string name)
		{
			// A null storage leaves both the current values and any earlier storage connection
			// untouched.
			if (null == stg)
			{
				return false;
			}
			_name = name;
			// Keeping the storage connects it for later auto save through ParameterValueChanged.
			_configurationStorage = stg;
			_configurationLoading = true;
			
			// The current value is passed as the default, so a key missing from storage leaves
			// that axis as it was.
			OffsetX.Set( stg.GetValue(_name + "OffsetX", (double)OffsetX) );
			OffsetY.Set( stg.GetValue(_name + "OffsetY", (double)OffsetY) );
			OffsetZ.Set( stg.GetValue(_name + "OffsetZ", (double)OffsetZ) );
			
			AlphaX.Set( stg.GetValue(_name + "AlphaX", (double)AlphaX) );
			AlphaY.Set( stg.GetValue(_name + "AlphaY", (double)AlphaY) );
			AlphaZ.Set( stg.GetValue(_name + "AlphaZ", (double)AlphaZ) );			
			
			// If a GetValue or Set call throws, this is never reached and auto save stays off for
			// this instance.
			_configurationLoading = false;
			return true;
		}
		/// <summary>
		/// Released all objects acquired from outside its classes
		/// </summary>
		/// <returns>true</returns>
		public bool ReleaseServices()
		{
			return true;
		}

		/// <summary>
		/// Update the value of sensor and acousic source offset.
		/// USed by functions that can adjust the offset on the fly based on its measurements.
		/// </summary>
		public void UpdateOffset(double offsetX, double offsetY, double offsetZ)
		{
			// A change is applied only when it differs by more than 0.1 from the current value;
			// for example, going from 2.00 to 2.05 is ignored, while 2.00 to 2.15 is applied. This
			// keeps small measured jitter from raising events or saves.
			if (Math.Abs(offsetX - OffsetX.Value) > 0.1)
				OffsetX.Value = offsetX;
			if (Math.Abs(offsetY - OffsetY.Value) > 0.1)
				OffsetY.Value = offsetY;
			if (Math.Abs(offsetZ - OffsetZ.Value) > 0.1)
				OffsetZ.Value = offsetZ;
		}

		/// <summary>
		/// Event that occurs when mru installation has changed.
		/// The new values are passed as arguments.
		/// </summary>
		public event EventHandler<InstallationUpdateArgs> InstallationUpdateEvent;
		/// <summary>
		/// Builds a fresh snapshot of all six values, so handlers never see the parameters change
		/// after the event has been raised.
		/// </summary>
		private void OnInstallationUpdateEvent()
		{
			Vector1 offset = new Vector1();
			offset.X = (double) this.OffsetX;
			offset.Y = (double)this.OffsetY;
			offset.Z = (double)this.OffsetZ;
			Vector1 alpha = new Vector1();
			alpha.X = (double)this.AlphaX;
			alpha.Y = (double)this.AlphaY;
			alpha.Z = (double)this.AlphaZ;
			InstallationUpdateArgs installationUpdateArgs = new InstallationUpdateArgs(offset, alpha);
			// Copying the delegate first means a handler removed on another thread between the
			// null check and the call cannot cause a null reference.
			var handler = InstallationUpdateEvent; // tmp for thread safe handling
			// Sending the event with the updated installation arguments.
			if (handler != null)
			{
				handler(this, installationUpdateArgs);
			}
		}
		/// <summary>
		/// Saves the current configuration in the given storage and keeps that storage 
		/// for later automatic saving.
		/// </summary>
		/// -
		/// <param name="stg">Storage to save the configuration to.</param>
		/// <param name="name">Prefix of the names the settings are stored under.</param>
		public void SaveConfiguration(IHierarchicalParameterStg stg, string name)
		{
			// Even a null storage replaces the connected one, which also stops any later auto
			// save.
			_name = name;
			_configurationStorage = stg;
			if (_configurationStorage != null)
			{
				_configurationStorage.SetValue(_name + "OffsetX", (double)OffsetX);
				_configurationStorage.SetValue(_name + "OffsetY", (double)OffsetY);
				_configurationStorage.SetValue(_name + "OffsetZ", (double)OffsetZ);
				_configurationStorage.SetValue(_name + "AlphaX", (double)AlphaX);
				_configurationStorage.SetValue(_name + "AlphaY", (double)AlphaY);
				_configurationStorage.SetValue(_name + "AlphaZ", (double)AlphaZ);
			}
		}
		/// <summary>
		/// used to store the values whenever the repaly is activated
		/// </summary>
		internal class ReturnFromReplayInstallationValues
		{
			public Vector1 Offset;
			public Vector1 Alpha;
		}
	}
}
