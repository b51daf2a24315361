using System;
using System.Collections.Generic;
using Lornevia.WcfUtilities.Discovery;
using MsgLog.Producer.Logger;
using MsgLog.Producer.Proxy;

namespace MsgLog.Producer.Internal
{
    /// <summary>
    /// Creates the producer's parts by the interface they are used through.
    /// </summary>
    public static class ClassFactory
    {
        private static readonly Dictionary<Type, Func<object>> Creators = new Dictionary<Type, Func<object>>
        {
            { typeof(IMessageOutputController), () => new MessageOutputController() },
            { typeof(IMessageQueue), () => new MessageQueue() },
            { typeof(IBackgroundWorker), () => new BackgroundWorker() },
            { typeof(IDiscoveryController), () => new DiscoveryController() },
            { typeof(IMessageLoggerProxyHost), () => new MessageLoggerProxyHost() },
            { typeof(IMessageLoggerProxy), () => new MessageLoggerProxy() },
        };

        /// <summary>
        /// A new instance of the class behind T.
        /// </summary>
        public static T Get<T>() where T : class
        {
            return (T)Creators[typeof(T)]();
        }
    }
}
