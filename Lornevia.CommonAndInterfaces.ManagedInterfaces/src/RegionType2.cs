namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public enum RegionType2
    {
        /// <summary>
        /// Implicit values in order.
        /// </summary>
        BackgroundLayer,
        DepthLayer,
        ZoomView,
        // The name 041's background layer channel uses.
        Background = BackgroundLayer
    }
}
