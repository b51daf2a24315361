/*
 * Tests the options dialog's pings page (PingsControlViewModel) against fake services instead of
 * real ones. Each test builds the page from a small XML menu template, then hands it a service
 * provider that may or may not serve a ping configuration. The fake dialog writes every call it
 * receives into a list, so a test can compare the exact sequence of adds, selects and removes. It
 * also keeps each added XML node, so a test can read what the page wrote into its copy. A separate
 * test follows the change flag from the page to the form, and how accepting clears it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.FormsAndControls.CommonWpfControls.PingsControl;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// The parts of CommonWpfControls that load without WPF: the pings page of the options dialog
    /// (PingsControlViewModel on FormControlViewModel).
    /// </summary>
    public class WpfControlsTests
    {
        /// <summary>Serves the ping configuration, as the application's service provider does.</summary>
        private sealed class Services : IServiceProvider
        {
            /// <summary>
            /// Left null by `new Services()`, so GetService returns null and the page behaves as if
            /// no ping configuration exists.
            /// </summary>
            public IPingConfiguration PingConfiguration;

            public object GetService(Type serviceType)
            {
                // Every other service type gets null.
                return serviceType == typeof(IPingConfiguration) ? PingConfiguration : null;
            }
        }

        /// <summary>A ping configuration that serves fixed pings; the other calls are not used here.</summary>
        private sealed class Pings : IPingConfiguration
        {
            /// <summary>
            /// Returned unchanged by GetPingTxConfigurations. The other members throw
            /// NotSupportedException, so a test fails if the page calls them.
            /// </summary>
            public PingTxConfigurations Configurations;

            public PingTxConfigurations GetPingTxConfigurations() { return Configurations; }
            public bool UpdatePingTxConfiguration(PingTxConfigurations pingTxConfigurations, string hint) { throw new NotSupportedException(); }
            public bool UpdateTransceiverBasedRxConfiguration(TransceiverBasedRxConfigurations transceiversBasedRxConfiguration, string hint) { throw new NotSupportedException(); }
            public TransceiverBasedRxConfigurations GetTransceiverBasedRxConfiguration() { throw new NotSupportedException(); }
            public RxConfigurationMode GetCurrentRxConfigurationMode() { throw new NotSupportedException(); }
            public ConfigurationData GetFanConfiguration() { throw new NotSupportedException(); }
            public string SelectedPingName { get; set; }
            public string StatusText { get { return null; } }
            public bool SubscribePingConfigurationChanges(IPingConfigurationServiceClient theSubscriber) { throw new NotSupportedException(); }
            public bool UnsubscribePingConfigurationChanges(IPingConfigurationServiceClient theSubscriber) { throw new NotSupportedException(); }
            public void SetBearing(string pingName, double bearingHcs) { throw new NotSupportedException(); }
            public void SetTilt(string pingName, double tiltHcs) { throw new NotSupportedException(); }
            public void SetBearingAndTilt(string pingName, double bearingHcs, double tiltHcs) { throw new NotSupportedException(); }
            public void SetAudioBearing(double bearingHcs) { throw new NotSupportedException(); }
            public void SetAudioTilt(double tiltHcs) { throw new NotSupportedException(); }
        }

        /// <summary>Records what a page does to the options dialog's groups, in order.</summary>
        private sealed class OptionsDialog : IOptionsDialogManager
        {
            /// <summary>
            /// One string per call in the form "verb group item", so a test can compare the whole
            /// sequence in order.
            /// </summary>
            public readonly List<string> Calls = new List<string>();
            /// <summary>
            /// Holds the exact nodes passed in, so a test can inspect the per-ping copies.
            /// </summary>
            public readonly List<XmlNode> Added = new List<XmlNode>();

            public void AddItemToGroup(string groupName, XmlNode userControl, AddPosition addPosition)
            {
                Added.Add(userControl);
                // The item name comes from the node's controlName attribute. The template says
                // 'Pings', yet the expected entries read "add PingGroup Ping38 Last", so the page
                // sets controlName to each ping's name in its copy.
                Calls.Add("add " + groupName + " " + userControl.Attributes["controlName"].Value + " " + addPosition);
            }

            public void RemoveItemFromGroup(string groupName, string itemName) { Calls.Add("remove " + groupName + " " + itemName); }
            /// <summary>
            /// Always false, so the page never finds an existing item in the group.
            /// </summary>
            public bool HasGroupItem(string groupName, string itemName) { return false; }
            public void SelectMenuItem(string groupName, string itemName) { Calls.Add("select " + groupName + " " + itemName); }
            public IFormControlViewModel GetGroupItemViewModel(string groupName, string itemName) { return null; }
        }

        /// <summary>
        /// One UserControl with an inner ViewModel element. The page copies this template once per
        /// ping.
        /// </summary>
        private const string PagesNode =
            "<ViewModel><UserControl controlName='Pings' path='PingModeManager.dll' namespace='Ping.View'>" +
            "<ViewModel namespace='Ping.ViewModel' /></UserControl></ViewModel>";

        /// <summary>
        /// Selects the second ping, not the first. A "select" call that names Ping120 therefore
        /// shows the selection comes from SelectedPing rather than from list order.
        /// </summary>
        private static PingTxConfigurations TwoPings()
        {
            return new PingTxConfigurations
            {
                PingTxConfiguration = new[]
                {
                    new PingTxConfiguration { PingName = "Ping38" },
                    new PingTxConfiguration { PingName = "Ping120" }
                },
                SelectedPing = "Ping120"
            };
        }

        private static PingsControlViewModel LoadedPage(OptionsDialog dialog)
        {
            // Group and OptionsDialogManager are set before LoadMenuConfig, which receives the
            // outer ViewModel element of the template.
            var page = new PingsControlViewModel(null) { Group = "PingGroup", OptionsDialogManager = dialog };
            var menu = new XmlDocument();
            menu.LoadXml(PagesNode);
            page.LoadMenuConfig(menu.DocumentElement);
            return page;
        }

        [Fact]
        public void PingsPageListsEachPingAtTheBottomThenSelectsAndDropsThePlaceholder()
        {
            var dialog = new OptionsDialog();
            var page = LoadedPage(dialog);

            page.AcquireServices(new Services { PingConfiguration = new Pings { Configurations = TwoPings() } }, new object[0]);

            // Pings are added at Last in configuration order, then the selected one is chosen.
            // Last, the page removes its own placeholder item, named "PingsControlViewModel".
            Assert.Equal(new[]
            {
                "add PingGroup Ping38 Last",
                "add PingGroup Ping120 Last",
                "select PingGroup Ping120",
                "remove PingGroup PingsControlViewModel"
            }, dialog.Calls);
            // Each page is its own copy of the template, carrying its ping on the view model node.
            Assert.Equal("Ping38", ((XmlElement)dialog.Added[0].ChildNodes[0]).GetAttribute("PingName"));
            // ChildNodes[0] is the inner ViewModel element of each copy.
            Assert.Equal("Ping120", ((XmlElement)dialog.Added[1].ChildNodes[0]).GetAttribute("PingName"));
        }

        [Fact]
        public void PingsPageWithoutPingConfigurationKeepsThePlaceholder()
        {
            var dialog = new OptionsDialog();
            var page = LoadedPage(dialog);

            // No ping configuration is served here, so GetService returns null.
            page.AcquireServices(new Services(), new object[0]);

            // Nothing is added, selected or removed, so the placeholder stays.
            Assert.Empty(dialog.Calls);
        }

        [Fact]
        public void PageChangesReachTheFormAndAreClearedOnAccept()
        {
            var page = LoadedPage(new OptionsDialog());
            page.AcquireServices(new Services(), new object[0]);
            var reported = new List<bool>();
            // Records every value the page reports through OnChanges.
            page.OnChanges += hasChanges => reported.Add(hasChanges);

            page.HasChanges = true;
            // Accepting returns true and resets HasChanges, which reports false.
            Assert.True(page.AcceptChanges());

            // The first report is true, from setting HasChanges, and the second is false, from
            // AcceptChanges.
            Assert.Equal(new[] { true, false }, reported);
            Assert.False(page.HasChanges);
        }
    }
}
