/*
 * Checks how the annotation port selection shows its ports and stores the chosen one. A fake
 * parameter server, which also acts as the language manager, lets PortOverview translate a
 * comma-separated port list. Choosing a translated entry should store the raw port name and raise
 * OnChanges.
 */
using System;
using System.Linq;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.EchoSounderViews.Annotation;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// The annotation dialog's port selection (002's PortOverview). The annotation view models and
    /// the option pages of 049 hold WPF types (they do not load under Mono) and are followed
    /// through the code only.
    /// </summary>
    public class AnnotationOutputHmiTests
    {
        /// <summary>
        /// A parameter server that also serves the language manager, as the integrator does.
        /// </summary>
        private sealed class ServerWithTexts : IParameterServerDN, IServiceProvider, ILanguageManager
        {
            /// <summary>
            /// Only the language manager is served, by this same object. Any other service request
            /// gets null.
            /// </summary>
            public object GetService(Type serviceType)
            {
                return serviceType == typeof(ILanguageManager) ? this : null;
            }

            /// <summary>
            /// Known keys get fixed English texts. Any other key comes back prefixed with "T:", so
            /// the test can tell which words went through the lookup without a match.
            /// </summary>
            public string GetString(string key)
            {
                if (key == Lornevia.CommonAndInterfaces.Interop.ParameterText.General.NoneString)
                    return "None";
                if (key == "SerialPort")
                    return "Serial port";
                if (key == "LANPort")
                    return "LAN port";
                return "T:" + key;
            }

            public string GetString(string textNamespace, string text) { return text; }
            public void SelectLanguage(string theCultureName) { }
            public void Advice(ILanguageUser languageUser) { }
            public void UnAdvice(ILanguageUser languageUser) { }
            public string CultureName { get { return "en"; } }

            /// <summary>
            /// The parameter members only report success. GetParameter_r and SetParameterNC_r leave
            /// their ref arguments unchanged.
            /// </summary>
            public void Subscribe_r(string parameterName, object notificationCallback, out int cookie, out int result) { cookie = 0; result = 0; }
            public void CloseSubscription_r(string parameterName, int cookie, object notificationCallback, out int result) { result = 0; }
            public void CloseSubscriptionNC_r(string parameterName, int cookie, out int result) { result = 0; }
            public void GetParameter_r(string parameterName, object notificationCallback, ref int cookie, ref int result) { }
            public void SetParameter_r(string parameterName, object parameterValue, object notificationCallback, out int cookie, out int result) { cookie = 0; result = 0; }
            public void SetParameterNC_r(string parameterName, object parameterValue, ref int result) { }
            public void SetParameterByTime_r(string parameterName, object parameterValue, ulong time, out int result) { result = 0; }
            public void SetAttributeNC_r(string parameterName, string attributeName, object attributeValue, out int result) { result = 0; }
        }

        [Fact]
        public void PortListIsTranslatedAndTheChosenTextStoresTheRawPort()
        {
            // The attribute keys are supplied before PortOverview is built and initialized.
            Lornevia.SonarCoreStandIns.ParameterAttributeKeys.Supply();
            var overview = new PortOverview();
            overview.Initialize(new ServerWithTexts());
            bool changed = false;
            overview.OnChanges += hasChanges => changed = hasChanges;

            // The raw list holds a duplicate "Serial Port 1" and an unknown "Other". The expected
            // result starts with the None text, lists the duplicate once, and shows "Other" as
            // "T:Other".
            overview.AvailablePortsValueChangeEvent(this, new ValueChangeEventArgs("Serial Port 1,Lan Port 2,Serial Port 1,Other", 0, ChangeType.PCT_REMOTE));

            Assert.Equal(new[] { "None", "Serial port 1", "LAN port 2", "T:Other" }, overview.PortList.ToArray());

            // Selecting the translated text "LAN port 2" is expected to store the raw "Lan Port 2"
            // in AnnotationPort. SelectedPort keeps returning the translated text, and OnChanges
            // reports true.
            overview.SelectedPort = "LAN port 2";

            Assert.Equal("Lan Port 2", overview.AnnotationPort.GetValue());
            Assert.Equal("LAN port 2", overview.SelectedPort);
            Assert.True(changed);
        }
    }
}
