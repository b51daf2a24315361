/*
 * Contract for one command target behind the front end, identified by Url and Name. It is bound to
 * an ICommandTarget by Initialize, forwards value and attribute writes, tracks subscriber
 * callbacks and ends with Terminate.
 */
using System;

using Lornevia.TopsideApiContracts.ApplicationManagement;
using Lornevia.TopsideApiInterfaces.ApplicationManagement;

namespace Lornevia.SonarTopsideServices.CommandTarget
{
    internal interface ICommandTargetClient
    {
        String Url { get;}
        String Name { get;}
        void SetValue(Object value);
        void SetAttribute(String attribute, Object value);
        bool AddSubscriber(ICommandTargetServiceCallback subscriber);
        bool RemoveSubscriber(ICommandTargetServiceCallback subscriber);
        void QueueAsyncUpdateOfSubscriber(ICommandTargetServiceCallback callback);
        void Initialize(String url, ICommandTarget target);
        void Terminate();
    }
}
