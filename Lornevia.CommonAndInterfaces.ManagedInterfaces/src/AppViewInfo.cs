/*
 * Declares the view kinds used by display code. ViewType numbers each kind implicitly from 0 to
 * 19. SelectedViewChangedDelegate passes a sender together with a ViewType. WSet groups an id and
 * a name with separate row and column float arrays.
 */
using System.Windows;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public delegate void SelectedViewChangedDelegate(object sender, ViewType viewType);

    public struct WSet
    {
        public int Id;
        public string Name;
        public float[] Row;
        public float[] Col;
    }

    public enum ViewType
    {
        /// <summary>
        /// Undefined has implicit value 0, so a default or unset ViewType reads as Undefined.
        /// </summary>
        Undefined,
        Zoom,
        Horizontal,
        HorizontalSlant,
        SituationSlant,
        HorizontalPort,
        HorizontalStarboard,
        HorizontalSide,
        Vertical,
        VerticalPort,
        VerticalStarboard,
        VerticalSide,
        VerticalSlice,
        Transversal,
        Situation,
        HorizontalBScan,
        PassiveView,
        VerticalSurface,
        HorizontalFan,
        VerticalPing
    }

    public enum ViewTypeFlag
    {
        TraceView = 181272576,
        SingleChannel = 212729856,
    }
}
