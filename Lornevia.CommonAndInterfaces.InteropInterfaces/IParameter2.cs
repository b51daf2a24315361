namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Second version of the parameter object interface.
    /// </summary>
    public interface IParameter2
    {
    }
}
