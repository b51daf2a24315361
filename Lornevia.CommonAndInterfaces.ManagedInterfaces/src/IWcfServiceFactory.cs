/*
 * Registers WCF service types through a callback and resolves instances by type.
 * ServicesRegistered exposes a registration flag.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IWcfServiceFactory
    {
        void RegisterServices(Action<Type> registerServiceCallback);
        object GetInstance(Type serviceType);

        IWcfServiceManager ServiceManager { get; set; }

        bool ServicesRegistered { get; }
    }
}
