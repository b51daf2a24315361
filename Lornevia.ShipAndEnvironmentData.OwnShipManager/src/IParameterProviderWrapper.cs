namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    using CommonAndInterfaces.Utility.Parameter.Provider;

    /// <summary>
    /// The parameter provider that the own ship's sub-objects publish their parameters through.
    /// </summary>
    public interface IParameterProviderWrapper
    {
        void Add(ParameterBase parameter);
    }
}
