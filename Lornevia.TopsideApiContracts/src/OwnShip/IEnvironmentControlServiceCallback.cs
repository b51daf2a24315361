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
    /// Callback of the environment control service.
    /// </summary>
    public interface IEnvironmentControlServiceCallback
    {
        /// <summary>
        /// The sound velocity profile has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void SoundVelocityProfileChanged(SoundVelocityProfile soundVelocityProfile);
    }
}
