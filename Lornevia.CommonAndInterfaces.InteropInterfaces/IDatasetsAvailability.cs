namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Tells the components whether the application uses datasets.
    /// </summary>
    public interface IDatasetsAvailability
    {
        bool IsDatasetsAvailable { get; }
    }
}
