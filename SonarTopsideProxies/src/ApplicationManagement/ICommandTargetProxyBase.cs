/*
 * Describes a proxy for one command target at a URL that tracks its users by name, takes value and
 * attribute updates from the service, and can be terminated.
 */
namespace SonarTopsideProxies.ApplicationManagement
{
    internal interface ICommandTargetProxyBase
    {
        string Url { get; }
        bool IsValid { get; }
        int UserCount { get; }
        void UpdateValueFromService(object value, System.Collections.Generic.Dictionary<string, object> attributes);
        void UpdateAttributeFromService(string attributeName, System.Collections.Generic.Dictionary<string, object> attributes);
        void AddUser(string userName);
        void RemoveUser(string userName);
        void Terminate();
    }
}
