using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Length to weight configuration of a fish species, with a user offset and its range.
    /// </summary>
    public interface ISpecies
    {
        double LengthOffset { get; set; }

        double MaximumOffset { get; set; }

        double MinimumOffset { get; set; }

        /// <summary>
        /// Raised when LengthOffset is set.
        /// </summary>
        event EventHandler OnOffsetChanged;
    }
}
