/*
 * Client proxy for the on/off service. Each connection owns one OnOffServiceCallback, which hands
 * out the per-unit adapters. When an adapter's command fails, the proxy marks the service faulted
 * and writes a log line. ConnectToServer must run before any other member, because each of them
 * dereferences _callback.
 */
using System.ServiceModel;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.TopsideApiContracts.ApplicationManagement;
using Lornevia.TopsideApiDataTypes.OnOff;
using Lornevia.WcfUtilities.Base;
using Lornevia.WcfUtilities.Intranet;

namespace SonarTopsideProxies.OnOffManagement
{
    [ServiceProxyBehavior]
    public class OnOffServiceProxy : IntranetProxyBase<IOnOffService>, IOnOffServiceProxy
    {
        private OnOffServiceCallback _callback;

        private void _callback_OnRunMethodError(string errorMessage)
        {
            SetServiceFaulted();
            LogMessage(errorMessage);
        }

        #region IManaged

        /// <summary>
        /// Order matters: first clear the callback's adapters, then detach the error handler, then
        /// end the connection with Terminate.
        /// </summary>
        public override void Shutdown()
        {
            _callback.Terminate();
            _callback.OnRunMethodError -= _callback_OnRunMethodError;
            Terminate();
        }

        public override void ConnectToServer(string baseAddress)
        {
            _callback = new OnOffServiceCallback();
            Initialize(_callback, baseAddress);
            // Service is read after Initialize. Adapters created later take this reference from
            // the callback.
            _callback.Service = Service;
            _callback.OnRunMethodError += _callback_OnRunMethodError;
        }

        #endregion

        #region IOnOffServiceProxy

        public IOnOffAdapter GeOnOffAdapter(string transceiverUnitName)
        {
            return _callback.GetOnOffAdapter(ConvertTransceiverUnitName(transceiverUnitName));
        }

        public void SetSystemReadyState(SystemReadyState systemReadyState)
        {
            _callback.Service.SetSystemReadyState(systemReadyState);
        }

        private TransceiverUnitName ConvertTransceiverUnitName(string transceiverUnitName)
        {
            // Any other string, including null, maps to Beamformer1.
            switch (transceiverUnitName)
            {
                case "Beamformer1":
                    return TransceiverUnitName.Beamformer1;
                case "Beamformer2":
                    return TransceiverUnitName.Beamformer2;
                default:
                    return TransceiverUnitName.Beamformer1;
            }
        }

        #endregion
    }
}
