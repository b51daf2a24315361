/*
 * Gathers output destinations under one collector configuration. Destinations are created from a
 * type string, then added and stopped, and views report channel readiness one channel at a time or
 * all at once.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System.Collections.Generic;
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

    public interface ICollector
    {
        CollectorConfiguration CollectorConfiguration 
        {
            get;
            set;
        }

        /// <summary>
        /// The property is get-only but returns a mutable List, so callers can change it without
        /// going through AddOutputDestination.
        /// </summary>
        List<IBaseOutput> ListOfOutputDestinations 
        {
            get;
        }

        bool AddOutputDestination(IBaseOutput outputDestination);

        void StopOutputDestination(IBaseOutput outputDestination);

        IBaseOutput CreateNewOutputDestination(string outputTypeString);

        void NotifyOneChannelReadyFromView(string channelID);

        void NotifyAllChannelsReadyFromView();

        bool CheckSettings(BaseOutputConfiguration configuration);
    }
}
