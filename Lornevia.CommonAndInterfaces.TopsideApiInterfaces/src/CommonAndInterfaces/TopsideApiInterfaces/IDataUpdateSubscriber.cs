namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

    /// <summary>
    /// Receives parameter updates: as the raw value from a parameter provider, and as a
    /// ParameterValue.
    /// </summary>
    public interface IDataUpdateSubscriber
    {
        /// <summary>
        /// A parameter provider sets a parameter value.
        /// </summary>
        void SetParameterValue(string entryName, uint cookie, uint dataType, uint valueLength, object parameterValue, uint parameterStatus);

        /// <summary>
        /// A new parameter value.
        /// </summary>
        void NotifyNewParameterValue(ParameterValue value);
    }
}
