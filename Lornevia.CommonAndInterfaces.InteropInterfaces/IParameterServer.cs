namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// The core's parameter server as components locate it; callers hand it to a ParameterProxySet,
    /// whose proxies reach it through IParameterServerDN.
    /// </summary>
    public interface IParameterServer
    {
    }
}
