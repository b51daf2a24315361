using System;
using System.ServiceModel;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Environment;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion;

namespace Lornevia.TopsideApiContracts.OwnShip
{
    /// <summary>
    /// Callback of the own ship configuration service.
    /// </summary>
    public interface IOwnShipConfigurationServiceCallback
    {
        /// <summary>
        /// The sensor list has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void SensorListChanged();
    }
}
