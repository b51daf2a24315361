namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    /// <summary>
    /// A set of parameter proxies on one parameter server.
    /// </summary>
    public class ParameterSet : ParameterProxySet
    {
        public ParameterSet(object server) : base(server)
        {
        }
    }
}
