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
    /// Controls the sound velocity environment of the own ship manager.
    /// </summary>
    [ServiceContract(Namespace = "http://Lornevia.TopsideApiContracts.OwnShip", CallbackContract = typeof(IEnvironmentControlServiceCallback))]
    public interface IEnvironmentControlService
    {
        /// <summary>
        /// Updates the active sound velocity profile from a decoded profile.
        /// </summary>
        [OperationContract]
        void UpdateActiveProfileFromDecoder(SoundVelocityProfile decoder);

        /// <summary>
        /// The active sound velocity profile.
        /// </summary>
        SoundVelocityProfile ActiveProfile { [OperationContract] get; }

        /// <summary>
        /// The selected sound velocity data source.
        /// </summary>
        string SoundVelocityDataSource { [OperationContract] get; [OperationContract] set; }

        /// <summary>
        /// The available sound velocity data sources.
        /// </summary>
        string AvailableSoundVelocityDataSources { [OperationContract] get; }

        /// <summary>
        /// The manual sound velocity setting.
        /// </summary>
        ManualSetting ManualSoundVelocity { [OperationContract] get; [OperationContract] set; }

        /// <summary>
        /// Discards the active sound velocity profile.
        /// </summary>
        [OperationContract]
        void DiscardSoundVelocityProfile();
    }
}
