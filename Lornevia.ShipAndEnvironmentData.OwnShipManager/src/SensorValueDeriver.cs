using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    /// <summary>
    /// Picks the value with the lowest priority number among valid sources. Other sources are used
    /// only to tell missing input apart from invalid input.
    /// </summary>
    public class SensorValueDeriver
    {
        /// <summary>
        /// Derives the best values from the subscriber or source.
        /// </summary>
        /// <typeparam name="T">Type of the source values. It is the parameter value type of the subscriber to be updated.</typeparam>
        /// <param name="sources">Sources of the values. This serves the function as subscriber too.</param>
        /// <param name="target">Target to be updated with the best valid value among sources.</param>
        /// <param name="searchPrimaryValueOnly">Bool to search only primary value in the source. If false then the value will searched inside the secondary value too.</param>
        /// <param name="telegramSelection">Telegram selection to force using the value inside the telegram with specific name ignoring priority.</param>
        public int DeriveBestValue<T>(IEnumerable<ITelegramValue> sources, IParameterValue<T> target,
            bool searchPrimaryValueOnly = true, string telegramSelection = "Auto")
        {
            // Throws if sources is null; only a null target is reported as an error code.
            if (target == null) return (int)Errors.NullPointer;

            var minimumPriority = int.MaxValue;
            ITelegramValue<T> mostPriorValue = null;
            foreach (var telegramValue in sources)
            {
                // With searchPrimaryValueOnly false, only sources whose name differs from the
                // target qualify. These are the secondary values.
                if (telegramValue != null && telegramValue.InputStatus == InputStatus.Valid && string.Equals(telegramValue.Name, target.Name) == searchPrimaryValueOnly)
                {
                    // Ties keep the first source met, because the comparison is strict. With a
                    // named selection, only that telegram can win, whatever its priority.
                    if (telegramValue.Priority < minimumPriority && telegramSelection == "Auto")
                    {
                        minimumPriority = telegramValue.Priority;
                        mostPriorValue = (ITelegramValue<T>)telegramValue;
                    }
                    else if (telegramValue.Priority < minimumPriority && telegramSelection != "Auto" && telegramValue.TelegramName == telegramSelection)
                    {
                        minimumPriority = telegramValue.Priority;
                        mostPriorValue = (ITelegramValue<T>)telegramValue;
                    }
                }
            }

            if (mostPriorValue != null)
            {
                // A secondary value is delivered but marked Wrong, so consumers can see it is not
                // the primary value.
                target.InputStatus = searchPrimaryValueOnly
                    ? mostPriorValue.InputStatus
                    : InputStatus.Wrong;
                target.DataReceived(mostPriorValue);
                return searchPrimaryValueOnly ? (int)Errors.NoError : (int)Errors.SecondaryValueUsed;
            }

            // Missing is reported only when no matching source has any other status. An empty
            // source set also counts as timed out.
            if (AllSourcesTimedOut(sources, target, searchPrimaryValueOnly))
            {
                target.InputStatus = InputStatus.Missing;
                return (int)Errors.NoSourceForValue;
            }

            target.InputStatus = InputStatus.Wrong;

            return (int)Errors.NoValidAvailable;
        }

        /// <summary>
        /// Returns true when every source matching the primary or secondary filter is Missing or
        /// null, and also when there are none.
        /// </summary>
        public bool AllSourcesTimedOut<T>(IEnumerable<ITelegramValue> sources, IParameterValue<T> target,
            bool searchPrimaryValueOnly = true)
        {
            var allSourcesTimedOut = true;
            foreach (var telegramValue in sources)
            {
                if (telegramValue != null && string.Equals(telegramValue.Name, target.Name) == searchPrimaryValueOnly &&
                    telegramValue.InputStatus != InputStatus.Missing)
                {
                    allSourcesTimedOut = false;
                }
            }

            return allSourcesTimedOut;
        }
    }
}
