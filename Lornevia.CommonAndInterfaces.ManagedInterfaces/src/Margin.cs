namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Margin of a menu button (IMenuFormatting.ButtonMargin).
    /// </summary>
    public struct Margin
    {
    }
}
