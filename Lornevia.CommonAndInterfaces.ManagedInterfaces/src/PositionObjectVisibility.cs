/*
 * Position object display: hidden, shown, or shown with text.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public enum PositionObjectVisibility
    {
        Hide = 0,
        Show = 1,
        ShowWithText = 2
    }
}
