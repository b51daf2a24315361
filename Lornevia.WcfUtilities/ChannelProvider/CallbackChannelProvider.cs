using System.ServiceModel;

namespace Lornevia.WcfUtilities.ChannelProvider
{
    /// <summary>
    /// Gives the callback channel of the client of the current WCF operation.
    /// </summary>
    public static class CallbackChannelProvider
    {
        /// <summary>
        /// The callback channel of the current operation's client, or default when the caller
        /// runs outside a WCF operation.
        /// </summary>
        public static T GetCallbackChannel<T>()
        {
            OperationContext context = OperationContext.Current;
            return context != null ? context.GetCallbackChannel<T>() : default(T);
        }
    }
}
