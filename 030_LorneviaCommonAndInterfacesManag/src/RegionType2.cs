namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public enum RegionType2
    {
        /// <summary>
        /// Implicit values in order.
        /// </summary>
        BackgroundLayer,
        DepthLayer,
        ZoomView
    }
}
