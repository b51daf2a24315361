/*
 * Settings for one wiggle plot: the horizontal value range, the gap and width, the plot selector,
 * the channel and the view name.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IWiggleView
    {
        double MaximumHorizontalValue { get; set; }
        double MinimumHorizontalValue { get; set; }

        double WiggleGap { get; set; }
        double WiggleWidth { get; set; }

        int WigglePlot { get; set; }

        string ChannelID { get; set; }

        string ViewName { get; set; }
    }
}
