namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// A container of launched components: their launch descriptions, launch and shutdown.
    /// </summary>
    public interface IComponentContainer
    {
        void Add(object pIUnkLaunchDescription);
        void EnumLaunchDescriptions(out object ppIUnkEnum);
        void LaunchComponents(object pIUnkConfigurationContext);
        void Remove(string bstrComponentName);
        void SaveConfiguration(object pIUnkConfigurationContext);
        void SetConfigurationContext(object pIUnkContext);
        void ShutdownComponents();
        void UpdateLaunchDescription(string bstrCurrentName, object pIUnkLaunchDescription);
    }
}
