/*
 * Forwards own-ship sensor configuration calls to a remote service through the base class's
 * Service channel, and passes server-side sensor list changes back as a local event.
 * ConnectToServer has to run first: it builds the callback object, stores it, and hands it with
 * the address to Initialize, and only then can Service calls go through. Every forwarding member
 * catches any exception, marks the service faulted and logs the method name with the message.
 * Value-returning members then give back a fallback (null, empty string or false) instead of
 * throwing. The callback class keeps a reference to the proxy and turns each SensorListChanged
 * notification into a raise of the proxy's event.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.TopsideApiContracts.OwnShip;
using Lornevia.TopsideApiInterfaces.OwnShip;
using Lornevia.WcfUtilities.Base;
using Lornevia.WcfUtilities.Intranet;

namespace SonarTopsideProxies.Ownship
{
    [ServiceProxyBehavior]
    public class OwnShipConfigurationServiceProxy : IntranetProxyBase<IOwnShipConfigurationService>, IOwnShipConfiguration
    {
        /// <summary>
        /// Assigned on each ConnectToServer, so a second connect replaces the earlier callback with
        /// a new one.
        /// </summary>
        private IOwnShipConfigurationServiceCallback _callback;

        public override void Shutdown()
        {
            // Teardown is left entirely to the base class's Terminate.
            Terminate();
        }

        public override void ConnectToServer(string baseAddress)
        {
            // The callback gets this proxy before Initialize runs, so notifications that arrive
            // once the channel is up already have a proxy to raise the event on.
            var callback = new OwnShipConfigurationServiceCallback(this);
            _callback = callback;
            Initialize(callback, baseAddress);
        }

        #region IOwnShipConfiguration members

        public AvailableSensor[] GetAvailableSensorList()
        {
            // A null result can mean either that the service returned null or that the call failed
            // and was logged, so callers that need to tell these apart must check the faulted
            // state.
            try { return Service.GetAvailableSensorList(); }
            catch (Exception e) { SetServiceFaulted(); LogMessage(MethodBase.GetCurrentMethod().Name + " failed: " + e.Message, 0); }
            // Reached only through the catch block.
            return null;
        }

        public ConfiguredSensor[] GetConfiguredSensorList()
        {
            try { return Service.GetConfiguredSensorList(); }
            catch (Exception e) { SetServiceFaulted(); LogMessage(MethodBase.GetCurrentMethod().Name + " failed: " + e.Message, 0); }
            return null;
        }

        public ConfiguredSensor AddConfiguredSensor(ConfiguredSensor configuredSensor, List<string> telegramConfiguration, bool save)
        {
            try { return Service.AddConfiguredSensor(configuredSensor, telegramConfiguration, save); }
            catch (Exception e) { SetServiceFaulted(); LogMessage(MethodBase.GetCurrentMethod().Name + " failed: " + e.Message, 0); }
            return null;
        }

        public void RemoveConfiguredSensor(ConfiguredSensor configuredSensor, bool save)
        {
            // A void call that fails gives the caller no sign of it apart from the log entry and
            // the faulted state.
            try { Service.RemoveConfiguredSensor(configuredSensor, save); }
            catch (Exception e) { SetServiceFaulted(); LogMessage(MethodBase.GetCurrentMethod().Name + " failed: " + e.Message, 0); }
        }

        public List<string> GetSourceTelegrams(string sourceType)
        {
            try { return Service.GetSourceTelegrams(sourceType); }
            catch (Exception e) { SetServiceFaulted(); LogMessage(MethodBase.GetCurrentMethod().Name + " failed: " + e.Message, 0); }
            return null;
        }

        /// <summary>
        /// The list and the telegram name go to the service as they are; the proxy does no
        /// reordering itself.
        /// </summary>
        public void MoveSourceTelegramsUp(string sourceType, List<string> telegramList, string telegramToMove)
        {
            try { Service.MoveSourceTelegramsUp(sourceType, telegramList, telegramToMove); }
            catch (Exception e) { SetServiceFaulted(); LogMessage(MethodBase.GetCurrentMethod().Name + " failed: " + e.Message, 0); }
        }

        public void MoveSourceTelegramsDown(string sourceType, List<string> telegramList, string telegramToMove)
        {
            try { Service.MoveSourceTelegramsDown(sourceType, telegramList, telegramToMove); }
            catch (Exception e) { SetServiceFaulted(); LogMessage(MethodBase.GetCurrentMethod().Name + " failed: " + e.Message, 0); }
        }

        public event EventHandler SensorListChanged;

        /// <summary>
        /// Internal, so in practice the callback class is what raises it; the null-conditional call
        /// skips raising when nobody has subscribed.
        /// </summary>
        internal void FireSensorListChanged()
        {
            SensorListChanged?.Invoke(this, new EventArgs());
        }

        public void LoadSensorsConfiguration()
        {
            try { Service.LoadSensorsConfiguration(); }
            catch (Exception e) { SetServiceFaulted(); LogMessage(MethodBase.GetCurrentMethod().Name + " failed: " + e.Message, 0); }
        }

        public void ClearSensorsConfiguration()
        {
            try { Service.ClearSensorsConfiguration(); }
            catch (Exception e) { SetServiceFaulted(); LogMessage(MethodBase.GetCurrentMethod().Name + " failed: " + e.Message, 0); }
        }

        public void SaveSensorsConfiguration()
        {
            try { Service.SaveSensorsConfiguration(); }
            catch (Exception e) { SetServiceFaulted(); LogMessage(MethodBase.GetCurrentMethod().Name + " failed: " + e.Message, 0); }
        }

        public void GetPositionForTransducer(string channelIdLong, ulong pingTime, out double latDeg, out double lonDeg)
        {
            // The out values must be assigned on every path, and the catch path never assigns
            // them, so a failed call leaves latDeg and lonDeg at 0.0. When the call succeeds, the
            // service's values overwrite these.
            latDeg = 0.0;
            lonDeg = 0.0;
            try { Service.GetPositionForTransducer(channelIdLong, pingTime, out latDeg, out lonDeg); }
            catch (Exception e) { SetServiceFaulted(); LogMessage(MethodBase.GetCurrentMethod().Name + " failed: " + e.Message, 0); }
        }

        public string GetTelegramSubscriptionPath(string telegram)
        {
            try { return Service.GetTelegramSubscriptionPath(telegram); }
            catch (Exception e) { SetServiceFaulted(); LogMessage(MethodBase.GetCurrentMethod().Name + " failed: " + e.Message, 0); }
            // Failure here gives an empty string, not null, unlike the array- and sensor-returning
            // members.
            return "";
        }

        /// <summary>
        /// Each read is a remote call. Inside a getter, GetCurrentMethod().Name is the accessor
        /// name, so a failure here logs "get_CurrentPositionSensor failed: ...".
        /// </summary>
        public string CurrentPositionSensor { get
        {
            try { return Service.CurrentPositionSensor; }
            catch (Exception e) { SetServiceFaulted(); LogMessage(MethodBase.GetCurrentMethod().Name + " failed: " + e.Message, 0); }
            return "";
        } }

        public string CurrentMotionSensor { get
        {
            try { return Service.CurrentMotionSensor; }
            catch (Exception e) { SetServiceFaulted(); LogMessage(MethodBase.GetCurrentMethod().Name + " failed: " + e.Message, 0); }
            return "";
        } }

        public bool IsDynamicSensorUsed()
        {
            try { return Service.IsDynamicSensorUsed(); }
            catch (Exception e) { SetServiceFaulted(); LogMessage(MethodBase.GetCurrentMethod().Name + " failed: " + e.Message, 0); }
            // A false from a failed call looks the same as a real false answer from the service.
            return false;
        }

        public bool IsTelegramSourceUsed(string telegram)
        {
            try { return Service.IsTelegramSourceUsed(telegram); }
            catch (Exception e) { SetServiceFaulted(); LogMessage(MethodBase.GetCurrentMethod().Name + " failed: " + e.Message, 0); }
            return false;
        }

        public ConfiguredSensor GetConfiguredSensor(string telegramName)
        {
            try { return Service.GetConfiguredSensor(telegramName); }
            catch (Exception e) { SetServiceFaulted(); LogMessage(MethodBase.GetCurrentMethod().Name + " failed: " + e.Message, 0); }
            return null;
        }

        /// <summary>
        /// The getter makes a remote call on each read and falls back to false on failure.
        /// </summary>
        public bool ApplyInducedHeave { get
        {
            try { return Service.ApplyInducedHeave; }
            catch (Exception e) { SetServiceFaulted(); LogMessage(MethodBase.GetCurrentMethod().Name + " failed: " + e.Message, 0); }
            return false;
        } }

        #endregion
    }

    /// <summary>
    /// Receives the server's duplex notifications and passes them on to the proxy that created it.
    /// </summary>
    internal class OwnShipConfigurationServiceCallback : Lornevia.WcfUtilities.Client.ServiceCallbackBase, IOwnShipConfigurationServiceCallback
    {
        private readonly OwnShipConfigurationServiceProxy _ownShipConfiguration;

        public OwnShipConfigurationServiceCallback(OwnShipConfigurationServiceProxy ownShipConfiguration)
        {
            _ownShipConfiguration = ownShipConfiguration;
        }

        public void SensorListChanged()
        {
            // Raises the proxy's SensorListChanged event with the proxy as sender and empty
            // EventArgs.
            _ownShipConfiguration.FireSensorListChanged();
        }
    }
}
