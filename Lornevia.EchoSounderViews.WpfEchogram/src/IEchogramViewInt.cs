using Lornevia.CommonAndInterfaces.InteropInterfaces;

namespace Lornevia.EchoSounderViews.WpfEchogram
{
    /// <summary>
    /// The echogram as its overlays (the scope view) see it: a parameter provider they register
    /// with and subscribe to.
    /// </summary>
    public interface IEchogramViewInt : IParameterProviderDN
    {
    }
}
