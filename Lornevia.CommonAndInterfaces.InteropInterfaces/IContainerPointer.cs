namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// An object kept for the components by the container that launched them.
    /// </summary>
    public interface IContainerPointer
    {
        object ContainerPointer { get; set; }
    }
}
