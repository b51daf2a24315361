/*
 * Drives SkinManager through its palette subscription using three small collaborators: a parameter
 * server that accepts only the selected-palette path, a global display whose palette answers
 * colour 0, and a screen that counts skin changes. StartSkinManager registers the screen, loads a
 * configuration choosing skin version "2006", hands over the server and display through a
 * RunContext, then starts the manager. Each test pushes one value through
 * PaletteParameterServer.Publish, then checks the screen's change count and the manager's
 * BackgroundColor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Lornevia.CommonAndInterfaces.Interop.GlobalDisplay;
using Lornevia.CommonAndInterfaces.Interop.PaletteControl;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.ScreenManagement;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// 045's SkinManager as ComponentManager runs it: configured, given its services, then following
    /// the palette parameter. WPF does not run here, so the skin generation is the non-WPF one
    /// ("2006"), whose switch notifies the registered screens itself.
    /// </summary>
    public class SkinTests
    {
        /// <summary>
        /// Subscribe_r accepts only this exact path, so Publish reaches the manager only if it
        /// subscribes under this name.
        /// </summary>
        private const string PalettePath = "Local/GlobalDisplayCtrl/PaletteManager/SelectedPalette";

        /// <summary>The core's parameter server for one parameter: subscribers get every published value.</summary>
        private sealed class PaletteParameterServer : IParameterServer, IParameterServerDN
        {
            private readonly List<IParameterSubscriber2> _subscribers = new List<IParameterSubscriber2>();

            public void Publish(object value)
            {
                // Iterates over a copy, so a subscription made during a notification cannot throw
                // from changing the list mid-enumeration.
                foreach (IParameterSubscriber2 subscriber in _subscribers.ToArray())
                {
                    // Passes cookie 1, the same cookie Subscribe_r hands out, with the published
                    // object as the new value.
                    subscriber.NotifyValueChanged(1, value, 0, null);
                }
            }

            public void Subscribe_r(string parameterName, object notificationCallback, out int cookie, out int result)
            {
                cookie = 1;
                // Any other name gets result -1 and is not recorded; the cookie is 1 either way.
                result = parameterName == PalettePath ? 0 : -1;
                if (result == 0)
                {
                    _subscribers.Add((IParameterSubscriber2)notificationCallback);
                }
            }

            /// <summary>
            /// The remaining calls only report a result: closing succeeds with 0, and every read or
            /// write fails with -1. So Publish is the only way a palette value reaches the manager.
            /// </summary>
            public void CloseSubscription_r(string parameterName, int cookie, object notificationCallback, out int result) { result = 0; }
            public void CloseSubscriptionNC_r(string parameterName, int cookie, out int result) { result = 0; }
            public void GetParameter_r(string parameterName, object notificationCallback, ref int cookie, ref int result) { result = -1; }
            public void SetParameter_r(string parameterName, object parameterValue, object notificationCallback, out int cookie, out int result) { cookie = 0; result = -1; }
            public void SetParameterNC_r(string parameterName, object parameterValue, ref int result) { result = -1; }
            public void SetParameterByTime_r(string parameterName, object parameterValue, ulong time, out int result) { result = -1; }
            public void SetAttributeNC_r(string parameterName, string attributeName, object attributeValue, out int result) { result = -1; }
        }

        /// <summary>The core's global display with its palette: sonargram colour 0 is the given COLORREF.</summary>
        private sealed class GlobalDisplay : IGlobalDisplayCtrl, IPaletteManager
        {
            public int SonargramColor;

            public void GetUnitPtr(string name, out object unit)
            {
                // The display also serves as its own palette manager: the "Palette" unit is this
                // object, and any other name yields null.
                unit = name == "Palette" ? this : null;
            }

            public void GetRgbValues(int index, out int colorRef)
            {
                // Only index 0 carries a colour; every other index reads as 0.
                colorRef = index == 0 ? SonargramColor : 0;
            }

            public void Attach(IPaletteObserver observer)
            {
            }

            public void Detach(IPaletteObserver observer)
            {
            }

            public void GetColorTable(ref int[] colorTable)
            {
            }
        }

        /// <summary>The run context ComponentManager hands a component: its services by type.</summary>
        private sealed class RunContext : IServiceProvider
        {
            private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

            public RunContext Add(Type type, object service)
            {
                _services[type] = service;
                return this;
            }

            public object GetService(Type serviceType)
            {
                object service;
                // An unregistered type yields null rather than an exception.
                return _services.TryGetValue(serviceType, out service) ? service : null;
            }
        }

        private sealed class Screen : ISkinUser
        {
            public int Changes;

            public void InitializeSkin(ISkinManager skinManager) { }

            public void OnSkinChanged(object sender, EventArgs e)
            {
                Changes++;
            }
        }

        private static SkinManager StartSkinManager(PaletteParameterServer server, GlobalDisplay display, Screen screen)
        {
            var configuration = XmlStructuredStorage.CreateFromString("<SkinManager/>");
            configuration.SetStrValue("SkinVersion", "2006");

            var skinManager = new SkinManager();
            skinManager.Advice(screen);
            skinManager.LoadConfiguration(configuration);
            skinManager.AcquireServices(new RunContext()
                .Add(typeof(IParameterServer), server)
                .Add(typeof(IGlobalDisplayCtrl), display));
            skinManager.Start();
            return skinManager;
        }

        [Fact]
        public void PaletteChangeSwitchesSkinAndBackground()
        {
            var server = new PaletteParameterServer();
            // Read as a COLORREF (0x00BBGGRR), 0x0000FF has red 0xFF and green and blue 0. That is
            // why the expected background below is Color.FromArgb(255, 0, 0).
            var display = new GlobalDisplay { SonargramColor = 0x0000FF };
            var screen = new Screen();
            var skinManager = StartSkinManager(server, display, screen);

            Assert.Equal("2006", skinManager.SkinVersion);
            int afterStart = screen.Changes;
            // Starting the manager already counts as one skin change for the registered screen.
            Assert.Equal(1, afterStart);

            // "Night" reaches the manager through its subscription. The test then expects exactly
            // one further change and a background taken from palette colour 0.
            server.Publish("Night");

            Assert.Equal(afterStart + 1, screen.Changes);
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), skinManager.BackgroundColor.ToArgb());
        }

        [Fact]
        public void NullPaletteValueIsIgnored()
        {
            var server = new PaletteParameterServer();
            var display = new GlobalDisplay { SonargramColor = 0x00FF00 };
            var screen = new Screen();
            var skinManager = StartSkinManager(server, display, screen);
            int afterStart = screen.Changes;

            server.Publish(null);

            Assert.Equal(afterStart, screen.Changes);
            // The background stays Color.Black rather than the green of colour 0, so the null
            // value neither switched the skin nor read the palette.
            Assert.Equal(Color.Black.ToArgb(), skinManager.BackgroundColor.ToArgb());
        }
    }
}
