// Stand-in for the native sonar core's transceiver manager (a host), as far as the transceiver installation page
// (008) reads it: the browse settings (communication mode, local and remote IP address, the software version check)
// as its parameters, the browse for transceivers, the lists of installed and available transceivers and channels, and
// the installation storage that the page saves into. The core finds transceivers by their replies on the network and
// installs them from its saved installation; no transceiver is reached here and none is installed, so every list
// stays empty; the storage is kept in memory. The configuration lists it under
// the core's component name (the opaque value of EKText.TransceiverMgrString) with its settings:
//   <_887 Type="SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.TransceiverManager" .../>
//   <_887 CommunicationMode="1" LocalIPAddress="127.0.0.1" RemoteIPAddress="127.0.0.1"/>
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.TransceiverManagement;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;

namespace Lornevia.SonarCoreStandIns
{
    /// <summary>
    /// The browse settings as parameters; a browse finds no transceiver, and none is installed.
    /// </summary>
    public class TransceiverManager : ParameterProviderComponent, ITransceiverManager3, IConfigurationStorage
    {
        private readonly XmlStructuredStorage installedTransceivers = XmlStructuredStorage.CreateEmpty();
        private readonly IntParameter communicationMode = new IntParameter();
        private readonly StringParameter localIPAddress = new StringParameter();
        private readonly StringParameter remoteIPAddress = new StringParameter();
        private readonly BoolParameter checkTransceiverSoftwareVersion = new BoolParameter();

        public TransceiverManager()
        {
            ParameterAttributeKeys.Supply();
            Add(communicationMode.Initialize(EKText.CommunicationModeString, "0 point to point, 1 broadcast", 1));
            Add(localIPAddress.Initialize(EKText.LocalIPAddressString, "The local address browsed from", string.Empty));
            Add(remoteIPAddress.Initialize(EKText.RemoteIPAddressString, "The transceiver address of point to point", string.Empty));
            Add(checkTransceiverSoftwareVersion.Initialize(EKText.CheckTransceiverSoftwareVersionString, "Check the transceivers' software version", false));
        }

        protected override bool OnLoadConfiguration()
        {
            communicationMode.Value = ConfigStg.GetValue("CommunicationMode", communicationMode.Value);
            localIPAddress.Value = ConfigStg.GetValue("LocalIPAddress", localIPAddress.Value);
            remoteIPAddress.Value = ConfigStg.GetValue("RemoteIPAddress", remoteIPAddress.Value);
            return true;
        }

        public void BrowseAvailableTransceivers(string localIPAddress, string remoteIPAddress, int communicationMode)
        {
        }

        public void BuildListOfInstalledTransceivers()
        {
        }

        public void EnumInstalledTransceivers(out object ppIUnkEnum)
        {
            ppIUnkEnum = new ObjectEnumerator(new object[0]);
        }

        public void EnumAvailableTransceivers(out object ppIUnkEnum)
        {
            ppIUnkEnum = new ObjectEnumerator(new object[0]);
        }

        public void EnumChannels(out object ppIUnkEnum)
        {
            ppIUnkEnum = new ObjectEnumerator(new object[0]);
        }

        public void InstalledTransceivers(out object ppIUnkStorage)
        {
            ppIUnkStorage = installedTransceivers;
        }

        /// <summary>
        /// No transceiver answers at the address, so none is programmed and no version is reported.
        /// </summary>
        public void ProgramTransceiverFromFile(string transceiverType, string version, string ipAddress, string fileName, object progress, ref string softwareVersion)
        {
            softwareVersion = string.Empty;
        }
    }
}
