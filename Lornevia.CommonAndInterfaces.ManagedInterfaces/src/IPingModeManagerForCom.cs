using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// No Guid is given, so the interop layer derives one from the interface; renaming or changing
    /// members changes the identity seen by COM clients.
    /// </summary>
    [ComVisible(true),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPingModeManagerForCOM
    {
        /// <summary>
        /// Returns value for item "theName"
        /// Examples of valid examples are: "Pulse Length"
        /// </summary>
        object GetConfiguration(string theName);

		/// <summary>
		/// Gets or sets the serialised configuration.
		/// </summary>
		/// <value>The configuration as string.</value>
	    string ConfigurationAsString { set; get; }

        /// <summary>
        /// Gets the channel names heceted by the ping.
        /// </summary>
        /// <param name="ping">The name of the ping mode.</param>
        /// <returns>The names of the channels as a comma-separated list .  </returns>
        string GetPingChannels(string ping);

        /// <summary>
        /// Weights and map are returned as object so they can cross COM as VARIANTs; callers must
        /// cast them to the expected array types.
        /// </summary>
        bool GetWeighSetsAndMapping(string Array, string TxRxDir,
                                     out object weights,
                                     out object weightMap);

        string[] GetArrayNames();

        string GetAutoSearchArrayName();

        IPulseSettingsManager PulseSettingsManager { get; }

        string[] FanNames { get; }

        string[] DatasetNames { get; }

        /// <summary>
        /// Unlike the other members this property is settable, so it changes which datasets are
        /// used for tracking.
        /// </summary>
        string[] DataSet4Tracking { get; set; }
    }

    #region Unmanaged interfaces

    [ComVisible(true),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPingModeManagerObserverU
    {
        /// <summary>
        /// The matrix is passed as a flat array; the getters on IPingModeManagerU describe the same
        /// matrices as 3x3, i.e. nine elements.
        /// </summary>
        void NotifyArray2VesselMatrixChanged( string arrayName, double[] theMatrix);

        void NotifyMru2VesselMatrixChanged(string mruName, double[] theMatrix);
    }

    /// <summary>
    /// Observers added here receive the matrix change notifications; each AddObserver is meant to
    /// be paired with RemoveObserver so the manager stops holding the observer.
    /// </summary>
    [ComVisible(true),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPingModeManagerU
    {
        /// <summary>
        /// Returns a 3x3 rotation matrix as a flat array of nine doubles.
        /// </summary>
        void GetArray2VesselMatrix_3x3(string arrayName, out double[] theMatrix);

        void GetMru2VesselMatrix_3x3(string mruName, out double[] theMatrix);

        void AddObserver(IPingModeManagerObserverU theObserver);

        void RemoveObserver(IPingModeManagerObserverU theObserve);
    }

    #endregion
}
