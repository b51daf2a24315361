/*
 * Checks a parameter provider and the proxies that follow it, end to end through an in-memory
 * server declared inside the test class. Each instance publishes four typed parameters on a fresh
 * provider and registers that provider under "Local/Sounder". Proxy sets are built with relative
 * names such as "Sounder/Gain" and subscribe with the "Local" prefix, so the paths reaching the
 * server must read "Local/Sounder/<name>" for it to find the provider. After a successful
 * subscribe or get, the server pushes the current value back to the caller's callback. The tests
 * cover values following the provider, buffered writes sent by AcceptChanges, provider-side veto,
 * lock and acquisition events, a binding to a numeric control, and resubscribe and terminate.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.SonarCoreStandIns;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// Parameters published by 024's ParameterProvider and followed by proxies in a ParameterProxySet.
    /// </summary>
    public class ParameterTests
    {
        /// <summary>
        /// The attribute names come from the native text table, a host, whose symbols stay null here.
        /// The tests stand in for it: each symbol the parameters read gets a distinct opaque key (no text).
        /// </summary>
        static ParameterTests()
        {
            // This sits in the static constructor so that it runs once, before the first instance
            // constructor initializes any parameter that reads the attribute symbols.
            ParameterAttributeKeys.Supply();
        }

        /// <summary>
        /// Test-local parameter server: "Source/Component/Name" goes to the provider registered for
        /// "Source/Component". As the core's server does, a new subscriber is sent the current value.
        /// </summary>
        private sealed class TestParameterServer : IParameterServerDN
        {
            /// <summary>
            /// Keyed by the component path, the text before a full path's last slash. Register
            /// overwrites an existing entry for the same path instead of throwing.
            /// </summary>
            private readonly Dictionary<string, IParameterProviderDN> _providers = new Dictionary<string, IParameterProviderDN>();

            public void Register(string componentPath, IParameterProviderDN provider)
            {
                _providers[componentPath] = provider;
            }

            private IParameterProviderDN Resolve(string path, out string name)
            {
                // For "Local/Sounder/Gain" the last slash is at index 13, which gives name "Gain"
                // and component "Local/Sounder". A path with no slash gives -1, so the name is the
                // whole path and slash > 0 fails. A slash at index 0 fails the same test. Both
                // cases return null.
                int slash = path.LastIndexOf('/');
                name = path.Substring(slash + 1);
                IParameterProviderDN provider;
                return slash > 0 && _providers.TryGetValue(path.Substring(0, slash), out provider) ? provider : null;
            }

            private static void SendValue(IParameterProviderDN provider, string name, object callback, int cookie, object value)
            {
                object parameter;
                int result;
                // The lookup's result code is not checked, so the parameter object is passed on as
                // returned. The callback must implement IParameterSubscriber2, or the cast throws
                // InvalidCastException.
                provider.FindParameter_r(name, out parameter, out result);
                ((IParameterSubscriber2)callback).NotifyValueChanged(cookie, value, 0, parameter);
            }

            public void Subscribe_r(string parameterName, object notificationCallback, out int cookie, out int result)
            {
                string name;
                object value;
                // The out parameters have to be assigned on the early-return path too. The -1 for
                // an unknown component matches the -1 the provider itself returns for an unknown
                // name in the tests below.
                cookie = 0;
                IParameterProviderDN provider = Resolve(parameterName, out name);
                if (provider == null)
                {
                    result = -1;
                    return;
                }
                provider.SubscribeEx1_r(name, notificationCallback, out cookie, out value, out result);
                // Only a non-negative subscribe result triggers the first push. That push is what
                // leaves a proxy holding a value straight after Subscribe, and it produces the
                // four set events the first test counts.
                if (result >= 0)
                {
                    SendValue(provider, name, notificationCallback, cookie, value);
                }
            }

            public void CloseSubscriptionNC_r(string parameterName, int cookie, out int result)
            {
                string name;
                IParameterProviderDN provider = Resolve(parameterName, out name);
                // Preset so that the result stays -1 when no provider matches. When one does, the
                // provider's own code overwrites it.
                result = -1;
                if (provider != null)
                {
                    provider.CloseSubscriptionEx_r(name, cookie, out result);
                }
            }

            /// <summary>
            /// The cookie is passed by reference and handed back unchanged in the push, so the
            /// value is delivered under the caller's existing subscription cookie.
            /// </summary>
            public void GetParameter_r(string parameterName, object notificationCallback, ref int cookie, ref int result)
            {
                string name;
                object value;
                IParameterProviderDN provider = Resolve(parameterName, out name);
                result = -1;
                if (provider != null)
                {
                    provider.GetParameter_r(name, out value, out result);
                    if (result >= 0)
                    {
                        SendValue(provider, name, notificationCallback, cookie, value);
                    }
                }
            }

            public void SetParameterNC_r(string parameterName, object parameterValue, ref int result)
            {
                string name;
                IParameterProviderDN provider = Resolve(parameterName, out name);
                result = -1;
                if (provider != null)
                {
                    provider.SetParameter_r(name, parameterValue, out result);
                }
            }

            public void SetParameterByTime_r(string parameterName, object parameterValue, ulong time, out int result)
            {
                string name;
                IParameterProviderDN provider = Resolve(parameterName, out name);
                result = -1;
                if (provider != null)
                {
                    provider.SetParameterByTime_r(name, parameterValue, time, out result);
                }
            }

            public void CloseSubscription_r(string parameterName, int cookie, object notificationCallback, out int result)
            {
                // These members throw, so any call that reaches them fails the test instead of
                // passing silently.
                throw new NotSupportedException();
            }

            public void SetParameter_r(string parameterName, object parameterValue, object notificationCallback, out int cookie, out int result)
            {
                throw new NotSupportedException();
            }

            public void SetAttributeNC_r(string parameterName, string attributeName, object attributeValue, out int result)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// xUnit constructs a new instance for every fact, so every test starts from these fresh
        /// objects and the initial values set below.
        /// </summary>
        private readonly ParameterProvider _provider = new ParameterProvider();
        private readonly IntParameter _gain = new IntParameter();
        private readonly DoubleParameter _range = new DoubleParameter();
        private readonly BoolParameter _enabled = new BoolParameter();
        private readonly StringParameter _mode = new StringParameter();
        private readonly TestParameterServer _server = new TestParameterServer();

        public ParameterTests()
        {
            // Add takes what Initialize returns, so each call initializes and publishes in one
            // step. Later assertions rely on gain 5, range 100.0, enabled false and mode "Auto".
            _provider.Add(_gain.Initialize("Gain", "Receiver gain", 5, 0, 10, 5));
            _provider.Add(_range.Initialize("Range", "Display range", 100.0, 0.0, 1000.0, 100.0));
            _provider.Add(_enabled.Initialize("Enabled", "Output enabled", false));
            _provider.Add(_mode.Initialize("Mode", "Operation mode", "Auto"));
            // Registering under "Local/Sounder" lets a proxy set subscribed with "Local" resolve
            // names such as "Sounder/Gain" to this provider.
            _server.Register("Local/Sounder", _provider);
        }

        [Fact]
        public void ProxiesFollowTheProviderAndSetReachesIt()
        {
            var gain = new IntParameterProxy();
            var range = new DoubleParameterProxy();
            var enabled = new BoolParameterProxy();
            var mode = new StringParameterProxy();
            var set = new ParameterProxySet(_server);
            set.Add(gain.Initialize("Sounder/Gain"));
            set.Add(range.Initialize("Sounder/Range"));
            set.Add(enabled.Initialize("Sounder/Enabled"));
            set.Add(mode.Initialize("Sounder/Mode"));
            var setEvents = new List<object>();
            // The set-level event fires once for each pushed value, which makes 4 after Subscribe.
            set.ParameterChanged += (sender, args) => setEvents.Add(args.parameterValue);
            var rangeEvents = new List<ValueChangeEventArgs>();
            range.ValueChangeEvent += (sender, args) => rangeEvents.Add(args);
            var rangeAttributes = new List<AttributeChangeEventArgs>();
            range.AttributeChangeEvent += (sender, args) => rangeAttributes.Add(args);

            // Subscribing triggers the server's initial push, so the proxies already hold the
            // provider's values on the next line.
            set.Subscribe("Local");

            Assert.True(set.IsValid());
            Assert.Equal(5, gain.GetValue());
            Assert.Equal(100.0, range.GetValue());
            Assert.False(enabled.GetValue());
            Assert.Equal("Auto", mode.GetValue());
            Assert.Equal(4, setEvents.Count);

            // Provider-side sets reach the proxies synchronously, because the assertions follow
            // with no waiting.
            _gain.Set(7);
            _mode.Set("Manual");
            Assert.Equal(7, gain.GetValue());
            Assert.Equal("Manual", mode.GetValue());

            // Changing the maximum raises two things on the proxy: an attribute event, and a
            // value-change event of type Attribute whose Attributes dictionary carries the new
            // maximum.
            _range.MaxValue = 500.0;
            Assert.Equal(ParamAttributes.Maximum, rangeAttributes[0].Name);
            Assert.Equal(500.0, rangeAttributes[0].attributeValue);
            ValueChangeEventArgs attributeEvent = rangeEvents[rangeEvents.Count - 1];
            Assert.Equal(ChangeType.Attribute, attributeEvent.changeType);
            Assert.Equal(500.0, attributeEvent.Attributes[ParamAttributes.Maximum].Value);

            var changed = new List<string>();
            _provider.ParameterChanged += (sender, args) => changed.Add(args.Name + "=" + args.Value);
            // Proxy writes are pending until AcceptChanges sends them. HasChanges reports them,
            // and the provider's ParameterChanged fires only during the send.
            enabled.SetValue(true);
            range.SetValue(250.0);
            Assert.True(set.HasChanges());
            set.AcceptChanges();

            Assert.False(set.HasChanges());
            Assert.True(_enabled.Value);
            Assert.Equal(250.0, _range.Value);
            // Range arrives before Enabled even though Enabled was set first. The boolean reaches
            // the provider formatted as "1".
            Assert.Equal(new[] { "Range=250", "Enabled=1" }, changed);
            Assert.True(enabled.GetValue());

            // After Unsubscribe, the provider's change to 9 no longer reaches the proxy, which
            // keeps 7, and the provider's parameter counts no subscribers.
            set.Unsubscribe();
            _gain.Set(9);
            Assert.Equal(7, gain.GetValue());
            Assert.Equal(0, _gain.SubscriberCount);
        }

        [Fact]
        public void ProviderEventsAndLockDecideWrites()
        {
            int result;
            // A handler answers a write by setting Result: -5 refuses Mode="Off", and 3 answers
            // "Command", a name the provider does not publish.
            _provider.ParameterChanging += (sender, args) =>
            {
                if (args.Name == "Mode" && (string)args.Value == "Off")
                {
                    args.Result = -5;
                }
                else if (args.Name == "Command")
                {
                    args.Result = 3;
                }
            };
            var changed = new List<string>();
            _provider.ParameterChanged += (sender, args) => changed.Add(args.Name);

            _provider.SetParameter_r("Mode", "Off", out result);
            Assert.Equal(-5, result);
            // A refused write leaves the value at "Auto" and raises no ParameterChanged, since the
            // list checked at the end holds only "Enabled".
            Assert.Equal("Auto", _mode.Value);

            // The handler's 3 comes back for an unpublished name, whereas "Missing" gets -1. So
            // the changing event is consulted before the name lookup fails.
            _provider.SetParameter_r("Command", "Start", out result);
            Assert.Equal(3, result);

            _provider.SetParameter_r("Missing", 1, out result);
            Assert.Equal(-1, result);

            // A locked parameter refuses the write with -4 and keeps its value 5.
            _gain.Lock();
            _provider.SetParameter_r("Gain", 8, out result);
            Assert.Equal(-4, result);
            Assert.Equal(5, _gain.Value);

            // The text "1" is accepted for a bool parameter and converted to true, with result 0.
            _provider.SetParameter_r("Enabled", "1", out result);
            Assert.Equal(0, result);
            Assert.True(_enabled.Value);
            Assert.Equal(new[] { "Enabled" }, changed);

            // An attribute set with only an event handler attached, no subscriber.
            var attributeChanges = new List<string>();
            _mode.AttributeChanged += (attributeName, attributeValue) => attributeChanges.Add(attributeName + "=" + attributeValue);
            // An attribute set succeeds and reaches the AttributeChanged handler as name and
            // value, even though no proxy subscribes to Mode.
            _provider.SetParameterAttribute_r("Mode", "Unit", "none", out result);
            Assert.Equal(0, result);
            Assert.Equal(new[] { "Unit=none" }, attributeChanges);
        }

        [Fact]
        public void ProviderAcquisitionAnswersBeforeThePublishedParameter()
        {
            // The acquisition handler answers reads: for "Layer", which is not published, it
            // supplies the value and result 3. Names the handler leaves alone fall through to the
            // published parameters, so Gain returns 0 and 5, and "Missing" returns -1.
            _provider.ParameterAcquisition += (sender, args) =>
            {
                if (args.Name == "Layer")
                {
                    args.Value = "Background";
                    args.Result = 3;
                }
            };
            object value;
            int result;

            _provider.GetParameter_r("Layer", out value, out result);
            Assert.Equal(3, result);
            Assert.Equal("Background", value);

            _provider.GetParameter_r("Gain", out value, out result);
            Assert.Equal(0, result);
            Assert.Equal(5, value);

            _provider.GetParameter_r("Missing", out value, out result);
            Assert.Equal(-1, result);
        }

        [Fact]
        public void AStringInANumericControlShowsADecimalNumberAndOtherTextLeavesTheControl()
        {
            // The parameter is attached to the control before Subscribe, so the initial push of
            // "Auto" reaches it. Text that does not parse leaves the control at its starting value
            // 0.
            var mode = new GUIStringParameter();
            var set = new ParameterProxySet(_server);
            set.Add(mode.Initialize("Sounder/Mode"));
            using (var control = new System.Windows.Forms.NumericUpDown { DecimalPlaces = 2 })
            {
                mode.Attach(control);
                set.Subscribe("Local");
                Assert.Equal(0m, control.Value);

                // ToString uses the current culture's decimal separator, and the control then
                // shows 2.5 with its two decimal places.
                _mode.Set(2.5m.ToString());
                Assert.Equal(2.5m, control.Value);

                // An empty string does not parse as a number, so the control keeps 2.5.
                _mode.Set("");
                Assert.Equal(2.5m, control.Value);
            }
        }

        [Fact]
        public void SetStrSendsWithTheSetAndResubscribeKeepsOneSubscription()
        {
            var mode = new StringParameterProxy();
            var set = new ParameterProxySet(_server);
            set.Add(mode.Initialize("Sounder/Mode"));
            set.Subscribe("Local");
            // Subscribing a second time does not add a second subscription on the provider; the
            // count stays 1.
            set.Subscribe("Local");
            Assert.Equal(1, _mode.SubscriberCount);

            // SetStr on a name the set does not hold yet (Gain) adds an entry, so Parameters grows
            // to 2. Neither write reaches the provider until AcceptChanges, which is why gain
            // still reads 5.
            set.SetStr("Sounder/Gain", "3");
            set.SetStr("Sounder/Mode", "Manual");
            Assert.Equal(2, set.Parameters.Count);
            Assert.Equal(5, _gain.Value);

            set.AcceptChanges();
            Assert.Equal(3, _gain.Value);
            Assert.Equal("Manual", _mode.Value);

            // Terminate drops the parameter list and ends the subscription. The Unsubscribe that
            // follows must not throw on the terminated set.
            set.Terminate();
            Assert.Null(set.Parameters);
            Assert.Equal(0, _mode.SubscriberCount);
            set.Unsubscribe();
        }
    }
}
