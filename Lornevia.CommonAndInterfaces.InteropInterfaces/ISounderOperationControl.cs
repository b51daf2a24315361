namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// The core's sounder operation control (normal, inactive, replay ...); its state is read and
    /// set through its IParameterProviderDN.
    /// </summary>
    public interface ISounderOperationControl
    {
    }
}
