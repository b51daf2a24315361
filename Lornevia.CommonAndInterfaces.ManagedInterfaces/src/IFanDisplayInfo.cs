/*
 * Cloneable display settings for a fan: name, beam list, bottom profile visibility, and matched
 * filter visibility, maximum value and dynamic range.
 */
using System;
using System.Collections.Generic;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IFanDisplayInfo : ICloneable
    {
        string Name { get; set; }
        List<string> Beams { get; set; }
        bool IsBottomProfileVisible { get; set; }

        bool IsMatchedFilterVisible { get; set; }

        double MatchedFilterMaximumValue { get; set; }

        double MatchedFilterDynamicRange { get; set; }
    }
}
