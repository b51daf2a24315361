/*
 * Shows a fixed dialog of twelve check boxes, one per EK500 datagram switch of the Ethernet
 * output, each bound to an integer parameter on the parameter server. NotifyActiveSourceChanged
 * sets the source prefix ("Local" until then), and it has to come before Initialize, because the
 * set is subscribed only once, inside Initialize, with the prefix of that moment. Each box's
 * change is accepted into its parameter at once, and closing the form terminates the parameter set
 * a single time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement;

namespace Lornevia.DataOutputManagement.Output
{
    /// <summary>
    /// Chooses which EK500 datagrams the Ethernet output sends: one check box per datagram switch
    /// of the Ethernet output, each bound to its parameter. A change is written when its box
    /// changes; Close ends the subscriptions.
    /// </summary>
    public class EK500DatagramForm : Form, IDataSourceObserver
    {
        /// <summary>
        /// Read only by the Subscribe call in Initialize; a source change after Initialize does not
        /// resubscribe.
        /// </summary>
        private string serverApplicationPrefix = "Local";
        /// <summary>
        /// Null before Initialize and after the form closes; the close handler tests it, so a form
        /// closed without Initialize does nothing there.
        /// </summary>
        private ParameterProxySet paramSet;
        /// <summary>
        /// Keeps the bound parameters referenced for the form's lifetime; nothing else here reads
        /// it.
        /// </summary>
        private readonly List<GUIIntParameter> datagramSwitches = new List<GUIIntParameter>();
        private readonly FlowLayoutPanel panel = new FlowLayoutPanel();
        private readonly Button buttonClose = new Button();

        public EK500DatagramForm()
        {
            Text = "EK500 Datagrams";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(260, 420);
            // The panel is added before the button: WinForms docks later-added controls first, so
            // the button takes the bottom edge and the panel fills what is left.
            panel.Dock = DockStyle.Fill;
            panel.FlowDirection = FlowDirection.TopDown;
            buttonClose.Text = "Close";
            // OK closes the form when it is shown as a dialog, and AcceptButton lets Enter do the
            // same.
            buttonClose.DialogResult = DialogResult.OK;
            buttonClose.Dock = DockStyle.Bottom;
            Controls.Add(panel);
            Controls.Add(buttonClose);
            AcceptButton = buttonClose;
            FormClosed += EK500DatagramForm_FormClosed;
        }

        /// <summary>
        /// The datagram switches: the Ethernet output's parameter name and the box text.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> DatagramParameters()
        {
            yield return new KeyValuePair<string, string>(EKText.SaveDepthDatagramString, "Depth");
            yield return new KeyValuePair<string, string>(EKText.SaveEchogramDatagramString, "Echogram");
            yield return new KeyValuePair<string, string>(EKText.SaveEchoTraceDatagramString, "Echo trace");
            yield return new KeyValuePair<string, string>(EKText.SaveMotionSensorDatagramString, "Motion sensor");
            yield return new KeyValuePair<string, string>(EKText.SaveNavigationDatagramString, "Navigation");
            yield return new KeyValuePair<string, string>(EKText.SaveParameterDatagramString, "Parameter");
            yield return new KeyValuePair<string, string>(EKText.SaveSampleDataAngleDatagramString, "Sample angle");
            yield return new KeyValuePair<string, string>(EKText.SaveSampleDataPowerDatagramString, "Sample power");
            yield return new KeyValuePair<string, string>(EKText.SaveSampleDataComplexDatagramString, "Sample complex");
            yield return new KeyValuePair<string, string>(EKText.SaveSampleDataSvDatagramString, "Sample Sv");
            yield return new KeyValuePair<string, string>(EKText.SaveSampleDataSpDatagramString, "Sample Sp");
            yield return new KeyValuePair<string, string>(EKText.SaveVesselLogDatagramString, "Vessel log");
        }

        public void NotifyActiveSourceChanged(string bstrServerApplication)
        {
            serverApplicationPrefix = bstrServerApplication;
        }

        /// <summary>
        /// p is an object array whose item 0 is the service provider: makes one bound check box
        /// per datagram switch and subscribes them under the active source.
        /// </summary>
        public void Initialize(object p)
        {
            object[] handle = p as object[];
            // p must be an object array with at least one item; anything else leaves handle null
            // or the index out of range, and Initialize throws before any box is made.
            ServiceLocator locator = new ServiceLocator(handle[0]);
            paramSet = new ParameterProxySet(locator.LocateService(typeof(IParameterServerDN)));
            // Each switch's full name is this prefix plus its key: the output manager name, '/',
            // the Ethernet output name, '/', then for example the depth key.
            string path = EKText.SounderOutputManagerString + "/" + EKText.EthernetOutputString + "/";
            foreach (var datagram in DatagramParameters())
            {
                // The name drops the spaces of the text, so "Sample angle" gives
                // checkBoxSampleangle.
                var checkBox = new CheckBox { Text = datagram.Value, Name = "checkBox" + datagram.Value.Replace(" ", ""), AutoSize = true };
                panel.Controls.Add(checkBox);
                var datagramSwitch = new GUIIntParameter();
                paramSet.Add(datagramSwitch.Initialize(path + datagram.Key));
                datagramSwitch.Attach(checkBox);
                // The value is written when the box changes, not on Close; HasChanged keeps a
                // change that leaves the value as it was from being written.
                checkBox.CheckedChanged += (sender, e) => { if (datagramSwitch.HasChanged()) datagramSwitch.AcceptChanges(); };
                datagramSwitches.Add(datagramSwitch);
            }
            // Subscribes once all twelve switches are in the set, under the prefix current at this
            // point.
            paramSet.Subscribe(serverApplicationPrefix);
        }

        private void EK500DatagramForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (paramSet != null)
            {
                // Terminate ends the subscriptions; nulling the field makes the handler do nothing
                // if it runs again.
                paramSet.Terminate();
                paramSet = null;
            }
        }
    }
}
