namespace Lornevia.FormsAndControls.CommonForms
{
    partial class TemporaryFormMS70
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Lornevia.FormsAndControls.CommonForms.TemporaryFormMS70));
            this.buttonDataSource = new System.Windows.Forms.Button();
            this.checkBoxSectorView = new System.Windows.Forms.CheckBox();
            this.buttonTestTank = new System.Windows.Forms.Button();
            this.listBoxChannelWindow = new System.Windows.Forms.ListBox();
            this.buttonOpenWindow = new System.Windows.Forms.Button();
            this.buttonAnnotation = new System.Windows.Forms.Button();
            this.buttonEthernetOutput = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ButtonHelp
            // 
            resources.ApplyResources(this.ButtonHelp, "ButtonHelp");
            // 
            // ButtonCancel
            // 
            resources.ApplyResources(this.ButtonCancel, "ButtonCancel");
            // 
            // ButtonApply
            // 
            resources.ApplyResources(this.ButtonApply, "ButtonApply");
            this.ButtonApply.Click += new System.EventHandler(this.buttonApply_Click);
            // 
            // ButtonOk
            // 
            resources.ApplyResources(this.ButtonOk, "ButtonOk");
            this.ButtonOk.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonDataSource
            // 
            resources.ApplyResources(this.buttonDataSource, "buttonDataSource");
            this.buttonDataSource.Name = "buttonDataSource";
            this.buttonDataSource.Click += new System.EventHandler(this.buttonDataSource_Click);
            // 
            // checkBoxSectorView
            // 
            resources.ApplyResources(this.checkBoxSectorView, "checkBoxSectorView");
            this.checkBoxSectorView.Name = "checkBoxSectorView";
            this.checkBoxSectorView.CheckedChanged += new System.EventHandler(this.checkBoxSectorView_CheckedChanged);
            // 
            // buttonTestTank
            // 
            resources.ApplyResources(this.buttonTestTank, "buttonTestTank");
            this.buttonTestTank.Name = "buttonTestTank";
            this.buttonTestTank.Click += new System.EventHandler(this.buttonTestTank_Click);
            // 
            // listBoxChannelWindow
            // 
            resources.ApplyResources(this.listBoxChannelWindow, "listBoxChannelWindow");
            this.listBoxChannelWindow.Name = "listBoxChannelWindow";
            this.listBoxChannelWindow.SelectedIndexChanged += new System.EventHandler(this.listBoxChannelWindow_SelectedIndexChanged);
            // 
            // buttonOpenWindow
            // 
            resources.ApplyResources(this.buttonOpenWindow, "buttonOpenWindow");
            this.buttonOpenWindow.Name = "buttonOpenWindow";
            this.buttonOpenWindow.Click += new System.EventHandler(this.buttonOpenWindow_Click);
            // 
            // buttonAnnotation
            // 
            resources.ApplyResources(this.buttonAnnotation, "buttonAnnotation");
            this.buttonAnnotation.Name = "buttonAnnotation";
            this.buttonAnnotation.Click += new System.EventHandler(this.buttonAnnotation_Click);
            // 
            // buttonEthernetOutput
            // 
            resources.ApplyResources(this.buttonEthernetOutput, "buttonEthernetOutput");
            this.buttonEthernetOutput.Name = "buttonEthernetOutput";
            this.buttonEthernetOutput.Click += new System.EventHandler(this.buttonEthernetOutput_Click);
            // 
            // TemporaryFormMS70
            // 
            this.AcceptButton = this.ButtonOk;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.buttonEthernetOutput);
            this.Controls.Add(this.buttonAnnotation);
            this.Controls.Add(this.buttonOpenWindow);
            this.Controls.Add(this.listBoxChannelWindow);
            this.Controls.Add(this.buttonTestTank);
            this.Controls.Add(this.checkBoxSectorView);
            this.Controls.Add(this.buttonDataSource);
            this.Name = "TemporaryFormMS70";
            this.Load += new System.EventHandler(this.TemporaryFormMS70_Load);
            this.Controls.SetChildIndex(this.buttonDataSource, 0);
            this.Controls.SetChildIndex(this.checkBoxSectorView, 0);
            this.Controls.SetChildIndex(this.ButtonHelp, 0);
            this.Controls.SetChildIndex(this.ButtonCancel, 0);
            this.Controls.SetChildIndex(this.ButtonApply, 0);
            this.Controls.SetChildIndex(this.ButtonOk, 0);
            this.Controls.SetChildIndex(this.buttonTestTank, 0);
            this.Controls.SetChildIndex(this.listBoxChannelWindow, 0);
            this.Controls.SetChildIndex(this.buttonOpenWindow, 0);
            this.Controls.SetChildIndex(this.buttonAnnotation, 0);
            this.Controls.SetChildIndex(this.buttonEthernetOutput, 0);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Button buttonDataSource;

        object[] parameters;
        private System.Windows.Forms.CheckBox checkBoxSectorView;

        Lornevia.CommonAndInterfaces.Utility.Parameter.User.ParameterProxySet serverParamSet;
        Lornevia.CommonAndInterfaces.Utility.Parameter.User.GUIIntParameter sectorViewParameter = new Lornevia.CommonAndInterfaces.Utility.Parameter.User.GUIIntParameter();
        Lornevia.CommonAndInterfaces.Utility.Parameter.User.StringParameterProxy channelWindowsParameter = new Lornevia.CommonAndInterfaces.Utility.Parameter.User.StringParameterProxy();
        private System.Windows.Forms.Button buttonTestTank;
        private System.Windows.Forms.ListBox listBoxChannelWindow;
        private System.Windows.Forms.Button buttonOpenWindow;
        private System.Windows.Forms.Button buttonAnnotation;
        private System.Windows.Forms.Button buttonEthernetOutput;

        #endregion
    }
}
