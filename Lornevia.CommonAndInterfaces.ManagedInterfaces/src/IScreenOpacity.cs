namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// ScreenCurtainOpacity is an opacity factor in the range 0 to 1 (0 = fully transparent, 1 = fully opaque)
    /// </summary>
    public interface IScreenOpacity
    {
        /// <summary>
        /// Values outside 0 to 1 are outside the range given above.
        /// </summary>
        double ScreenCurtainOpacity { get; set; }
    }
}
