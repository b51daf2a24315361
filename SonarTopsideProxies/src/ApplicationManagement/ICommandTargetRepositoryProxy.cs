/*
 * Writes a value or a named attribute to the command target at a URL.
 */
namespace SonarTopsideProxies.ApplicationManagement
{
    public interface ICommandTargetRepositoryProxy
    {
        void SetItemValue(string commandTargetUrl, object itemValue);
        void SetItemAttribute(string commandTargetUrl, string attribute, object value);
    }
}
