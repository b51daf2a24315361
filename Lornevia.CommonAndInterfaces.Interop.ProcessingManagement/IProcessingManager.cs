namespace Lornevia.CommonAndInterfaces.Interop.ProcessingManagement
{
    /// <summary>
    /// The core's processing manager, located as a service by this type; its processed data is
    /// reached through IProcessedDataPublisher.
    /// </summary>
    public interface IProcessingManager
    {
    }
}
