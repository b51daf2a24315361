namespace Lornevia.CommonAndInterfaces.Interop.DisplayContainer
{
    /// <summary>
    /// A display container of the core.
    /// </summary>
    public interface IDisplayContainer
    {
        /// <summary>
        /// Gives the container's menu manager.
        /// </summary>
        void GetMenu(out object menuManager);
    }
}
