using System;
using System.Windows.Forms;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Interop.HelpManagement;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.ShipAndEnvironmentData.Motion
{
	/// <summary>
	/// The set-up dialog MotionForm opens for a transceiver (GPT or WBT) chosen as the motion
	/// source while the sounder runs. The transceiver's motion input is chosen in MotionForm
	/// itself; this dialog names the transceiver port and offers its help page.
	/// </summary>
	public class AnalogMotionSensorSetupForm : System.Windows.Forms.Form
	{
		private IHelpMgr helpManager;

		private System.Windows.Forms.Label labelPort;
		private System.Windows.Forms.Button OK;
		private System.Windows.Forms.Button buttonHelp;

		/// <summary>
		/// For example, port "GPT 38 kHz 009072033fa5 1-1 ES38B" makes that the title and the label.
		/// </summary>
		public AnalogMotionSensorSetupForm(string port, string serverApplication, object integrator)
		{
			InitializeComponent();
			this.Text = port + " " + this.Text;
			labelPort.Text = port;

			ServiceLocator locator = new ServiceLocator(integrator);
			// This can be null, and the Help button then does nothing.
			helpManager = locator.LocateService(typeof(IHelpMgr)) as IHelpMgr;
		}

		private void InitializeComponent()
		{
			this.labelPort = new System.Windows.Forms.Label();
			this.OK = new System.Windows.Forms.Button();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelPort
			// 
			this.labelPort.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelPort.Location = new System.Drawing.Point(12, 12);
			this.labelPort.Name = "labelPort";
			this.labelPort.Size = new System.Drawing.Size(280, 20);
			// 
			// OK
			// 
			this.OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OK.Location = new System.Drawing.Point(12, 45);
			this.OK.Name = "OK";
			this.OK.Size = new System.Drawing.Size(65, 23);
			this.OK.Text = "OK";
			// 
			// buttonHelp
			// 
			this.buttonHelp.Location = new System.Drawing.Point(227, 45);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Size = new System.Drawing.Size(65, 23);
			this.buttonHelp.Text = "Help";
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// AnalogMotionSensorSetupForm
			// 
			this.AcceptButton = this.OK;
			this.ClientSize = new System.Drawing.Size(304, 80);
			this.Controls.Add(this.labelPort);
			this.Controls.Add(this.OK);
			this.Controls.Add(this.buttonHelp);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AnalogMotionSensorSetupForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Motion Sensor Setup";
			this.ResumeLayout(false);
		}

		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			if (helpManager != null)
			{
				helpManager.ShowHelp(this, "MotionForm");
			}
		}
	}
}
