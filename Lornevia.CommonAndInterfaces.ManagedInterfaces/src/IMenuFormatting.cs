/*
 * Supplies menu fonts, button margin, height and spacing, and the three-part button layout, using
 * System.Drawing types.
 */
using System.Drawing;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IMenuFormatting
    {
        Font TextFont { get; }
        Font ContextFont { get; }
        Margin ButtonMargin { get; }
        int ButtonHeight { get; }
        int ButtonSpace { get; }
        ThreePartiteButton ThreePartite { get; }
    }
}
