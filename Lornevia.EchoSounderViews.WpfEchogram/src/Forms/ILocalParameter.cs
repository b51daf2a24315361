using Lornevia.CommonAndInterfaces.InteropInterfaces;

namespace Lornevia.EchoSounderViews.WpfEchogram.Forms
{
    /// <summary>
    /// A parameter proxy that can subscribe directly on a parameter provider (Source) instead of
    /// through the parameter server.
    /// </summary>
    public interface ILocalParameter
    {
        /// <summary>
        /// True when the proxy has a source to subscribe on directly.
        /// </summary>
        bool LocalParameter { get; }

        IParameterProviderDN Source { get; set; }

        void SubscribeEx();

        void UnsubscribeEx();
    }
}
