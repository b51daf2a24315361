using System.Drawing;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Text colours of a skin, one per state.
    /// </summary>
    public interface ITextSkin
    {
        Color TextColor(int state);

        Color ValueColor(int state);

        Color TitleColor(int state);
    }
}
