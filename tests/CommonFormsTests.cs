using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Lornevia.CommonAndInterfaces.Interop.EngineeringUnit;
using Lornevia.CommonAndInterfaces.Interop.GlobalDisplay;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.ComponentManagement.ComponentManager;
using Lornevia.FormsAndControls;
using Lornevia.FormsAndControls.CommonWpfForms;
using Lornevia.FormsAndControls.CommonWpfForms.BootpDialog;
using Lornevia.FormsAndControls.CommonWpfForms.FishSelect;
using Lornevia.FormsAndControls.CommonWpfForms.HullUnit;
using Lornevia.FormsAndControls.CommonWpfForms.Units;
using Lornevia.TopsideApiInterfaces.HullUnitControl;
using Lornevia.SonarCoreStandIns;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// The parts of CommonWpfForms that load without WPF: the status message viewer against the
    /// core's status message log (stand-in), the units page over the global display's units, and
    /// the fish species component.
    /// </summary>
    public class CommonFormsTests
    {
        /// <summary>Serves what the pages look up, as the application's service provider does.</summary>
        private sealed class Services : IServiceProvider
        {
            /// <summary>
            /// Keyed by the exact type a page asks for, so a double must be registered under the
            /// interface type the page requests, not under its own class.
            /// </summary>
            public readonly Dictionary<Type, object> Served = new Dictionary<Type, object>();

            public object GetService(Type serviceType)
            {
                object service;
                // An unregistered type yields null rather than an exception.
                return Served.TryGetValue(serviceType, out service) ? service : null;
            }
        }

        /// <summary>The core's enumerator of objects.</summary>
        private sealed class Objects : IEnumUnknown
        {
            private readonly object[] _items;
            /// <summary>
            /// Position shared by RemoteNext, Skip and Reset; it only moves forward until Reset.
            /// </summary>
            private int _index;

            public Objects(params object[] items)
            {
                _items = items;
            }

            /// <summary>
            /// Hands out at most one object per call, whatever celt asks for, and reports 1 or 0
            /// fetched; once the items run out every further call returns null with 0.
            /// </summary>
            public void RemoteNext(uint celt, out object rgelt, out uint pceltFetched)
            {
                rgelt = _index < _items.Length ? _items[_index++] : null;
                pceltFetched = rgelt != null ? 1u : 0u;
            }

            /// <summary>
            /// Skipping past the end is allowed; later RemoteNext calls then just find nothing.
            /// </summary>
            public void Skip(uint celt) { _index += (int)celt; }
            public void Reset() { _index = 0; }
            /// <summary>
            /// The clone starts from the first item, not from this enumerator's current position.
            /// </summary>
            public void Clone(out IEnumUnknown ppenum) { ppenum = new Objects(_items); }
        }

        /// <summary>The core's enumerator of unit names.</summary>
        private sealed class Names : IEnumString
        {
            private readonly string[] _names;
            private int _index;

            public Names(string[] names)
            {
                _names = names;
            }

            /// <summary>
            /// Fills only rgelt[0] and never writes pceltFetched; returns 0 (S_OK) for each name
            /// and 1 (S_FALSE) once exhausted. For { "m", "ft", "fm" }, three calls succeed and the
            /// fourth returns 1.
            /// </summary>
            public int Next(int celt, string[] rgelt, IntPtr pceltFetched)
            {
                if (_index >= _names.Length)
                {
                    return 1;
                }
                rgelt[0] = _names[_index++];
                return 0;
            }

            /// <summary>
            /// Always reports success, even when skipping past the end.
            /// </summary>
            public int Skip(int celt) { _index += celt; return 0; }
            public void Reset() { _index = 0; }
            public void Clone(out IEnumString ppenum) { ppenum = new Names(_names); }
        }

        /// <summary>
        /// An engineering unit of the global display with its units and the current one; shown
        /// values are the internal ones times Factor.
        /// </summary>
        private sealed class EngUnit : IEngUnit
        {
            private readonly string _type;
            private readonly string[] _units;

            /// <summary>
            /// The current unit is stored as given and is not checked against the unit list.
            /// </summary>
            public EngUnit(string type, string current, params string[] units)
            {
                _type = type;
                _units = units;
                Current = current;
            }

            /// <summary>
            /// Public so tests can read which unit SelectUnit last chose.
            /// </summary>
            public string Current;
            /// <summary>
            /// With the default of 1, shown and internal values are the same.
            /// </summary>
            public double Factor = 1;

            public void GetUnitType(out string unitType) { unitType = _type; }
            public void EnumUnits(out object units) { units = new Names(_units); }
            public void SelectUnit(string unit) { Current = unit; }
            public void GetCurrentMenuText(out string text) { text = Current; }
            /// <summary>
            /// Example: a Factor of 3.28084 turns an internal 10 m into 32.8084 shown in ft;
            /// InternalValue divides by the factor to go back.
            /// </summary>
            public void DisplayValue(double internalValue, out double displayValue) { displayValue = internalValue * Factor; }
            public void InternalValue(double displayValue, out double internalValue) { internalValue = displayValue / Factor; }
            /// <summary>
            /// Observers are dropped, so a unit change is never announced to the pages.
            /// </summary>
            public void Attach(IEngUnitObserver observer) { }
        }

        /// <summary>The global display: its sub objects are the engineering units.</summary>
        private sealed class GlobalDisplay : IGlobalDisplayCtrl, IObjectInfo
        {
            private readonly object[] _units;

            public GlobalDisplay(params object[] units)
            {
                _units = units;
            }

            /// <summary>
            /// Each call returns a fresh enumerator positioned at the first unit.
            /// </summary>
            public void EnumSubObjects(out object ppIUnkEnum) { ppIUnkEnum = new Objects(_units); }
            /// <summary>
            /// Looks a unit up by its unit type name and returns null when no EngUnit has that
            /// type; objects of other classes are never returned.
            /// </summary>
            public void GetUnitPtr(string name, out object unit) { unit = _units.OfType<EngUnit>().FirstOrDefault(u => { string type; u.GetUnitType(out type); return type == name; }); }
            public string CLSID { get { return null; } }
            public string Description { get; set; }
            public int ID { get; set; }
            public object MetaObject { get { return null; } }
            public string Name { get; set; }
            public object Owner { get { return null; } }
            public int SubObjectsCount { get { return _units.Length; } }
        }

        /// <summary>The hull unit's configuration, in internal units; keeps the last update.</summary>
        private sealed class HullUnit : IHullUnitConfiguration
        {
            /// <summary>
            /// Stays null until a page calls UpdateHullUnitConfiguration.
            /// </summary>
            public HullUnitConfigurationUpdate Updated;

            public HullUnitConfiguration GetHullUnitConfiguration()
            {
                // A new object on each call, in internal units: inhibit limit 10 within 2 to 40,
                // speed alarm limit 5 within 0 to 10.
                return new HullUnitConfiguration
                {
                    SpeedAlarmLimit = new DoubleWithRange { Value = 5, Minimum = 0, Maximum = 10 },
                    InhibitLimit = new DoubleWithRange { Value = 10, Minimum = 2, Maximum = 40 },
                    InhibitOverrule = false,
                    HullUnitTypes = new List<string> { "Short", "Long" },
                    SelectedHullUnitType = "Short"
                };
            }

            public void UpdateHullUnitConfiguration(HullUnitConfigurationUpdate hullUnitConfigurationUpdate)
            {
                Updated = hullUnitConfigurationUpdate;
            }
        }

        /// <summary>The BOOTP page as its address pairs see it.</summary>
        private sealed class BootpPage : IBootpServerViewModel
        {
            /// <summary>
            /// Only the flag the address pairs set when they are edited.
            /// </summary>
            public bool HasChanges { get; set; }
        }

        private const string Config =
            "<ApplicationConfiguration><Components>" +
            "<StatusMessageLogger Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.StatusMessageLogger\" StartOrder=\"0\"/>" +
            "</Components></ApplicationConfiguration>";

        [Fact]
        public void StatusMessageViewerListsItsTypeAndDeletesAndAcknowledgesThroughTheLog()
        {
            // Also called in finally, so the test starts and ends with the same logging setup.
            MsgLog.Initialize(null);
            var manager = new ComponentManager();
            // The temporary path serves as installation root, and the global storage is an empty
            // configuration.
            manager.InstallationRootCatalog = System.IO.Path.GetTempPath();
            manager.GlobalParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString("<ApplicationConfiguration/>");
            manager.ConfigurationParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(Config);
            var errors = new MessageViewerViewModel();
            try
            {
                // The logger must be running before anything is logged, which is why launch comes
                // first.
                Assert.True(manager.LaunchComponents(ApplicationProperties.ApplicationBinPath));
                // Logged before the viewer is initialized, yet it still appears in the list.
                MsgLog.LogErrorMessage("no bottom");

                // The messages already logged are listed, later ones of the viewer's type follow.
                Assert.True(errors.Initialize(manager, StatusMessageType.Error));
                // A warning, so the viewer of error type leaves it out of its list.
                MsgLog.LogWarningMessage("low battery");
                MsgLog.LogErrorMessage("no sounder");
                Assert.Equal(new[] { "no bottom", "no sounder" }, errors.Messages.Select(m => m.Message));

                // Only the second message is selected, so acknowledging flags it alone: { false,
                // true }.
                errors.SelectionChanged(new List<MessageViewModel> { errors.Messages[1] });
                errors.AcknowledgeSelectionCommand.Execute(null);
                Assert.Equal(new[] { false, true }, errors.Messages.Select(m => m.Acknowledged));

                // Deleting the first message leaves only the second, which is still acknowledged.
                errors.DeleteMessages(new List<MessageViewModel> { errors.Messages[0] });
                Assert.Equal(new[] { "no sounder" }, errors.Messages.Select(m => m.Message));

                errors.DeleteAllCommand.Execute(null);
                Assert.Empty(errors.Messages);

                // After Terminate, new errors no longer reach the list. The finally block calls
                // Terminate again, so the viewer also detaches when an assertion fails earlier.
                errors.Terminate();
                MsgLog.LogErrorMessage("no transceiver");
                Assert.Empty(errors.Messages);
            }
            finally
            {
                errors.Terminate();
                manager.ShutdownComponents();
                MsgLog.Initialize(null);
            }
        }

        [Fact]
        public void UnitsPageOffersTheQuantitiesWithAChoiceAndSelectsOnlyOnAccept()
        {
            // Arguments are the type, the current unit, then all units; Depth offers three.
            var depth = new EngUnit("Depth", "m", "m", "ft", "fm");
            // Temperature has a single unit and therefore no choice, which is why the page lists
            // only Depth.
            var temperature = new EngUnit("Temperature", "C", "C");
            var services = new Services();
            services.Served[typeof(IGlobalDisplayCtrl)] = new GlobalDisplay(depth, temperature);
            var units = new UnitsViewModel(null);
            units.AcquireServices(services, null);

            var depthItem = Assert.Single(units.ListOfUnits);
            Assert.Equal("Depth", depthItem.Name);
            Assert.Equal(new[] { "m", "ft", "fm" }, depthItem.Alternatives.Select(a => a.Name));
            Assert.Equal("m", depthItem.Selection.Name);
            Assert.False(units.HasChanges);

            // Choosing "fm" marks a change but leaves the unit on "m" until AcceptChanges.
            depthItem.Selection = depthItem.Alternatives[2];
            Assert.True(units.HasChanges);
            Assert.Equal("m", depth.Current);

            units.AcceptChanges();
            Assert.Equal("fm", depth.Current);
        }

        [Fact]
        public void HullUnitSettingsShowTheConfigurationInDisplayUnitsAndSendInternalUnits()
        {
            // The length is shown in feet (3.28084 per metre) and the speed in knots (1.943844 per
            // m/s).
            var length = new EngUnit("Length", "ft", "m", "ft") { Factor = 3.28084 };
            var speed = new EngUnit("Speed", "kn", "m/s", "kn") { Factor = 1.943844 };
            var hullUnit = new HullUnit();
            var services = new Services();
            services.Served[typeof(IGlobalDisplayCtrl)] = new GlobalDisplay(length, speed);
            services.Served[typeof(IHullUnitConfiguration)] = hullUnit;
            var settings = new HullUnitSettingsViewModel(null);
            settings.AcquireServices(services, null);

            Assert.Equal("ft", settings.LengthUnit);
            Assert.Equal("kn", settings.SpeedUnit);
            // Internal 10 times 3.28084 gives 32.8084; the maximum 40 gives 131.2336; the speed
            // alarm limit 5 times 1.943844 gives 9.71922.
            Assert.Equal(32.8084, settings.InhibitLimit, 4);
            Assert.Equal(131.2336, settings.InhibitLimitAttributes.Maximum, 4);
            Assert.Equal(9.71922, settings.SpeedAlarmLimit, 4);
            Assert.Equal(new[] { "Short", "Long" }, settings.HullUnitTypes);

            // 65.6168 ft divided by 3.28084 sends 20 internally; the unchanged speed alarm limit
            // converts back to 5.
            settings.InhibitLimit = 65.6168;
            settings.SelectedHullUnitType = "Long";
            settings.AcceptChanges();
            Assert.Equal(20, hullUnit.Updated.InhibitLimit, 6);
            Assert.Equal(5, hullUnit.Updated.SpeedAlarmLimit, 6);
            Assert.Equal("Long", hullUnit.Updated.SelectedHullUnitType);
            // Accepting clears the change flag.
            Assert.False(settings.HasChanges);
        }

        [Fact]
        public void BootpAddressPairReadsTheServerEntryAndMarksEditsAsChanges()
        {
            var page = new BootpPage();
            // The adapter address comes before the "AP=" marker, which reads as inactive, and the
            // client address after it; neither optional octet is editable here, and reading alone
            // marks no change.
            var passive = new IpPair("10.0.0.1AP=192.168.1.50", page);
            Assert.Equal("10.0.0.1", passive.AdapterIp);
            Assert.False(passive.AdapterIsActive);
            Assert.Equal("192.168.1.50", passive.BootpClientIp);
            Assert.False(passive.BootpClientIp2Enabled);
            Assert.False(passive.BootpClientIp3Enabled);
            Assert.False(page.HasChanges);

            // With "A=" the adapter is active, and the client's third octet becomes editable while
            // the second stays fixed.
            var active = new IpPair("172.16.0.1A=172.16.0.20", page);
            Assert.True(active.AdapterIsActive);
            Assert.False(active.BootpClientIp2Enabled);
            Assert.True(active.BootpClientIp3Enabled);
            active.BootpClientIp3 = 5;
            Assert.True(page.HasChanges);
            Assert.Equal("172.16.0.1=172.16.5.20", active.RawIpPair);
        }

        [Fact]
        public void TransceiverChannelIdsTellTheUnitTheMultiplexerBaseAndTheMultiplexerChannel()
        {
            // Channel ids as the installation writes them: identity, hardware channel, mux index
            // and transducer model.
            const string first = "WBT 12345-2-1 ES38-7";
            // Same identity and hardware channel as first, differing only in the mux index (3
            // against 1).
            const string second = "WBT 12345-2-3 ES38-7";
            const string otherChannel = "WBT 12345-4-1 ES70-7C";

            // Same identity 12345 counts as the same transceiver even with another hardware
            // channel and transducer.
            Assert.True(InstallationUtilities.IsSameTransceiver(first, otherChannel));
            Assert.False(InstallationUtilities.IsSameTransceiver(first, "WBT 54321-2-1 ES38-7"));
            // Mux transceivers share identity and hardware channel; hardware channel 4 against 2
            // fails.
            Assert.True(InstallationUtilities.IsMuxTransceiver(first, second));
            Assert.False(InstallationUtilities.IsMuxTransceiver(first, otherChannel));
            Assert.Equal(3, InstallationUtilities.GetTransceiverMuxNo(second));
            // An empty id never matches a transceiver.
            Assert.False(InstallationUtilities.IsSameTransceiver(first, string.Empty));
        }

        [Fact]
        public void EnvironmentSaltWaterKeepsTheSalinityThatIsSetAndFreshWaterClearsIt()
        {
            // The model class and its properties are not public, so the test reaches them through
            // reflection on the assembly that holds WaterQuality.
            var model = Activator.CreateInstance(typeof(Lornevia.FormsAndControls.CommonWpfForms.EnvironmentAdv.WaterQuality).Assembly
                .GetType("Lornevia.FormsAndControls.CommonWpfForms.EnvironmentAdv.AdvancedEnvironmentFormParametersModel"));
            var quality = model.GetType().GetProperty("WaterQuality", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var salinity = model.GetType().GetProperty("Salinity", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

            // Setting quality 1 fills in a salinity of 35.0 when none was set; after 33.5 is set,
            // selecting 1 again keeps it, and 0 clears it to 0.0.
            quality.SetValue(model, 1);
            Assert.Equal(35.0, (double)salinity.GetValue(model));
            salinity.SetValue(model, 33.5);
            quality.SetValue(model, 1);
            Assert.Equal(33.5, (double)salinity.GetValue(model));
            quality.SetValue(model, 0);
            Assert.Equal(0.0, (double)salinity.GetValue(model));
        }

        [Fact]
        public void FishSpeciesSelectionSetsTheCurrentConversionsAndFollowsTheOffset()
        {
            // The parameters' attribute keys must be supplied before FishSpecies builds its
            // parameters.
            ParameterAttributeKeys.Supply();
            var fish = new FishSpecies();
            // With no species selected yet, the conversion is -62.0.
            Assert.Equal(-62.0, (double)fish.GetParameter("CurrentConversion"));

            fish.SelectedSpecies = 1;
            Assert.Equal("Herring_Generic", (string)fish.GetParameter("SelectedSpeciesName"));
            Assert.Equal(-63.0, (double)fish.GetParameter("CurrentConversion"));
            Assert.Equal(0.0075, (double)fish.GetParameter("CurrentWeightFactor"));

            // An offset of the selected species lowers its conversion; another species' offset
            // leaves it.
            fish.GetSpecies("Herring_Generic").LengthOffset = 2;
            // The selected species' -63.0 less its offset of 2 gives -65.0.
            Assert.Equal(-65.0, (double)fish.GetParameter("CurrentConversion"));
            fish.GetSpecies("Anchovy_Generic").LengthOffset = 3;
            Assert.Equal(-65.0, (double)fish.GetParameter("CurrentConversion"));

            // Selecting species 2 replaces both current values at once: conversion -74.0 and
            // weight factor 0.006.
            fish.SelectedSpecies = 2;
            Assert.Equal(-74.0, (double)fish.GetParameter("CurrentConversion"));
            Assert.Equal(0.006, (double)fish.GetParameter("CurrentWeightFactor"));
        }
    }
}
