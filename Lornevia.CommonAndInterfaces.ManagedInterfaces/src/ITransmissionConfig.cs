namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Ping transmission configuration handed to the NTR unit (INtrControl).
    /// </summary>
    public interface ITransmissionConfig
    {
    }
}
