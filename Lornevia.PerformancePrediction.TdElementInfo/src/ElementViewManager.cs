using System;
using System.Windows.Forms;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.PerformancePrediction.TdElementInfo
{
    /// <summary>
    /// The element BITE viewer that BiteActivator opens: a matrix tab and a B-scan tab, fed by one
    /// ElementDataReception. The viewer runs locally: the BITE parameters are the beam former's and
    /// NTR's own, the data comes from the communication manager and from the UDP port of the
    /// configuration (BITEReceivePort, default 23400; BITEReceiveIP, default all interfaces).
    /// </summary>
    public class ElementViewManager : Form, IInformation
    {
        private readonly ElementDataReception communicationObject;
        private readonly MatrixTabPage matrixPage;
        private readonly BScanElementView bScanView;
        private readonly ComboBox bScanModeBox = new ComboBox();
        private readonly Label statusLabel = new Label();

        private object runContext;
        private object configStorage;
        private IParameterProviderDN owner;

        private object matrixMode = BITEModeType.None;
        private object bScanMode = BITEModeType.None;
        private DateTime lastDataTime;

        public ElementViewManager()
        {
            Text = "Transducer element BITE";
            Width = 900;
            Height = 800;

            statusLabel.Dock = DockStyle.Bottom;
            statusLabel.Name = "statusLabel";

            communicationObject = new ElementDataReception(this);
            matrixPage = new MatrixTabPage(this);

            bScanView = new BScanElementView(this, BITEModeType.None, 0, 400, DecimationMethodType.Average, true, 0.1, 1.0,
                Double2LevelConverter.ScaleMethodType.Logarithmic, ScaleColorType.Color256, 1, 1, true);
            bScanView.Dock = DockStyle.Fill;
            bScanModeBox.DropDownStyle = ComboBoxStyle.DropDownList;
            bScanModeBox.Dock = DockStyle.Top;
            // The B-scan shows amplitudes only.
            bScanModeBox.Items.Add(BITEModeType.None);
            bScanModeBox.Items.Add(BITEModeType.ElementAmplitude);
            bScanModeBox.SelectedItem = BITEModeType.None;
            bScanModeBox.SelectedIndexChanged += (sender, e) => bScanView.SetInfo("BiteMode", bScanModeBox.SelectedItem);
            TabPage bScanPage = new TabPage("B-scan");
            bScanPage.Controls.Add(bScanView);
            bScanPage.Controls.Add(bScanModeBox);

            TabControl tabs = new TabControl();
            tabs.Dock = DockStyle.Fill;
            tabs.TabPages.Add(matrixPage);
            tabs.TabPages.Add(bScanPage);
            Controls.Add(tabs);
            Controls.Add(statusLabel);

            FormClosed += OnFormClosed;
        }

        /// <summary>
        /// p is the object array { run context, configuration storage, owner }; the owner is told
        /// "ViewClosing" when the window closes.
        /// </summary>
        public void Initialize(object p)
        {
            object[] args = (object[])p;
            runContext = args[0];
            configStorage = args[1];
            owner = args[2] as IParameterProviderDN;
        }

        /// <summary>
        /// Starts the reception and the views; the window itself is shown through Visible, always
        /// modeless, whatever lModeless says.
        /// </summary>
        public void Activate(int lModeless)
        {
            communicationObject.SetLocal();
            communicationObject.LoadConfiguration(configStorage);
            communicationObject.AcquireServices(runContext);
            matrixPage.View.AcquireServices(runContext);
            bScanView.AcquireServices(runContext);
            communicationObject.Start();
            matrixPage.View.Start();
            bScanView.Start();

            ParamStg stg = new ParamStg(configStorage);
            communicationObject.BITEReceiveIP = stg.GetStrValue("BITEReceiveIP", null);
            communicationObject.BITEReceivePort = stg.GetLongValue("BITEReceivePort", communicationObject.BITEReceivePort);
        }

        /// <summary>
        /// "MatrixActive" and "BScanActive" give a view's BITE mode, Information.SetTime the arrival
        /// of element data: all are shown in the status line.
        /// </summary>
        public void SetInfo(string InfoType, object o)
        {
            if (InfoType == "MatrixActive")
            {
                matrixMode = o;
            }
            else if (InfoType == "BScanActive")
            {
                bScanMode = o;
            }
            else if (InfoType == Information.SetTime)
            {
                lastDataTime = DateTime.Now;
            }
            else
            {
                return;
            }
            string text = "Matrix: " + matrixMode + "  B-scan: " + bScanMode +
                (lastDataTime == DateTime.MinValue ? "" : "  Last data: " + lastDataTime.ToString("HH:mm:ss"));
            // Element data is published on a thread-pool thread.
            if (statusLabel.InvokeRequired)
            {
                statusLabel.BeginInvoke((MethodInvoker)(() => statusLabel.Text = text));
            }
            else
            {
                statusLabel.Text = text;
            }
        }

        /// <summary>
        /// "CommunicationObject" gives the ElementDataReception the views subscribe to.
        /// </summary>
        public void GetInfo(string InfoType, out object o)
        {
            o = InfoType == "CommunicationObject" ? communicationObject : null;
        }

        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            matrixPage.View.Stop();
            bScanView.Stop();
            communicationObject.Stop();
            matrixPage.View.ReleaseServices();
            bScanView.ReleaseServices();
            communicationObject.ReleaseServices();
            if (owner != null)
            {
                int result;
                owner.SetParameter_r("ViewClosing", null, out result);
            }
        }
    }
}
