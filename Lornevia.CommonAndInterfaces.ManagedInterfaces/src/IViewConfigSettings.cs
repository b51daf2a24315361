using System.Collections.Generic;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IViewConfigSettings
    {
        /// <summary>
        /// Chart zoom factors that are displayed in the Settings menu. On Skimmer Cruiser the default values are: { "Half (37%)", "Full (74%)", 
        /// "Double (148%)" }, while on Cruiser it is { "Third (33%)", "Half (50%)", "Full (100%)" }.
        /// </summary>
        IList<string> ZoomFactors { get; }
        string GetChartColorName(string skinName);
        IList<string> AllChartFeatures { get; }

        /// <summary>
        /// Keys and values are unsigned, so negative ranges cannot be expressed here.
        /// </summary>
        Dictionary<uint, uint> ChartRangeSettings { get; }

        bool UseVerticalViewDisplayRangeAboveSurface { get; }

        /// <summary>
        /// Read only when UseVerticalViewDisplayRangeAboveSurface is true.
        /// </summary>
        double VerticalViewDisplayRangeAboveSurface{get;}
    }
}
