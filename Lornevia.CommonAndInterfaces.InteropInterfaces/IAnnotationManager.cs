namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// The annotation manager, located as a service by this type; its annotation text is a
    /// parameter of the parameter server.
    /// </summary>
    public interface IAnnotationManager
    {
    }
}
