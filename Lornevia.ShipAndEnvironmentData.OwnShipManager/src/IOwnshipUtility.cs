namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    using CommonAndInterfaces.Utility;
    using CommonAndInterfaces.ManagedInterfaces;

    /// <summary>
    /// Owns the programs utils
    /// </summary>
    public interface IOwnshipUtility
    {
        /// <summary>
        /// Gets the current operation mode.
        /// </summary>
        OperationMode CurrentOperationMode { get; }

        /// <summary>
        /// IOwnshipUtility's operation message callback method.
        /// </summary>
        event OperationModeChangedHandler OperationModeChanged;

        /// <summary>
        /// Gets the product name
        /// </summary>
        string ProductName { get; }
    }
}
