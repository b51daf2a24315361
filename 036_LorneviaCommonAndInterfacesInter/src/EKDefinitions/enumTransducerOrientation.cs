namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    /// <summary>
    /// Vertical is 0 and is therefore the default.
    /// </summary>
    public enum enumTransducerOrientation
    {
        Vertical,
        Port,
        Starboard,
        Horizontal,
    }
}
