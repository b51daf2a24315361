namespace Lornevia.CommonAndInterfaces.Interop.DisplayMode
{
    /// <summary>
    /// The core's display mode manager.
    /// </summary>
    public interface IModeManager
    {
        /// <summary>
        /// Gives the primary display container.
        /// </summary>
        void GetContainer(out object container);
    }
}
