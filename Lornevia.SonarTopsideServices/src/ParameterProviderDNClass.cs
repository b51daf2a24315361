/*
 * Adapts a sonar transceiver's parameter updates to a managed subscriber. The constructor
 * registers this object with the transceiver as a receiver and keeps the cookie it gets back. The
 * transceiver then calls SetParameterValue, which packs the raw type code and payload into a
 * ParameterValue and hands it to the wrapped subscriber. Terminate unregisters with that cookie on
 * a thread-pool thread and drops both references, so it is the last call the object expects.
 */
namespace Lornevia.SonarTopsideServices
{
    using Lornevia.CommonAndInterfaces.InteropInterfaces;
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
    using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
    using System;
    using System.Globalization;
    using System.Threading;

    /// <summary>
    /// Implements the subscriber interface itself, so it can be given to the transceiver as the
    /// receiver and pass every notification on to the subscriber supplied at construction.
    /// </summary>
    public class ParameterProviderDNClass : IDataUpdateSubscriber
    {
        private int _subscriptionCookie;
        private ISonarTransceiver _parameterProvider;
        private IDataUpdateSubscriber _subscriber;

        public ParameterProviderDNClass(IDataUpdateSubscriber subscriber, ISonarTransceiver sonarTransceiver)
        {
            // The transceiver must also implement IParameterProviderDN. If it does not,
            // construction fails with ArgumentNullException before anything is registered.
            var paramProvider = sonarTransceiver as IParameterProviderDN;
            if (paramProvider == null)
            {
                throw new ArgumentNullException("IParameterProviderDN", "Invalid ParameterProvider !");
            }

            _parameterProvider = sonarTransceiver;
            _subscriber = subscriber;

            // This object is passed as the receiver. The returned cookie is the only handle
            // Terminate has for UnRegisterReceiver_r.
            _subscriptionCookie = _parameterProvider.RegisterReceiver_r(
                                                    "IDataUpdateSubscriber",
                                                    ".NET",
                                                    this.GetType().ToString(),
                                                    1,
                                                    0,
                                                    this,
                                                    0);
        }

        public int SubscriptionCookie
        {
            get { return _subscriptionCookie; }
        }

        void IDataUpdateSubscriber.SetParameterValue(string entryName, uint cookie, uint dataType, uint valueLength, object parameterValue, uint parameterStatus)
        {
            var value = new ParameterValue();

            value.Name = entryName;
            
            // Only a status of exactly 1 marks the value valid. Any other status forwards a value
            // that carries just the name.
            value.Valid = parameterStatus == 1;
            
            if (value.Valid)
            {
                // The type code decides how the payload is cast, and array payloads give their
                // first element. For example, dataType 2 with new double[] { 1.5 } yields
                // DoubleValue 1.5. Code 0, and any code not listed, leaves every value field
                // unset.
                switch (dataType)
                {
                    case 0:
                        break;
                    case 1:
                        value.FloatValue = ((float[])parameterValue)[0];
                        break;
                    case 2:
                        value.DoubleValue = ((double[])parameterValue)[0];
                        break;
                    case 3:
                        value.StringValue = (string)parameterValue;
                        break;
                    case 4:
                        value.BoolValue = ((bool[])parameterValue)[0];
                        break;
                    case 13004:
                        // Formatted with the invariant culture, so the text does not change with
                        // the machine's locale.
                        value.TimeValue = ((DateTime[])parameterValue)[0].ToString(CultureInfo.InvariantCulture);
                        break;
                }
            }

            _subscriber.NotifyNewParameterValue(value);
        }

        void IDataUpdateSubscriber.NotifyNewParameterValue(ParameterValue value)
        {
            _subscriber.NotifyNewParameterValue(value);
        }

        public void Terminate()
        {
            // Copied to a local so the queued work still holds the provider after the field is
            // cleared below. Terminate returns without waiting for the unregistration to finish.
            var parameterProvider = _parameterProvider;
            ThreadPool.QueueUserWorkItem(o =>
            {
                if (parameterProvider != null)
                {
                    parameterProvider.UnRegisterReceiver_r(_subscriptionCookie);
                }
            });
            _parameterProvider = null;
            _subscriber = null;
        }
    }
}
