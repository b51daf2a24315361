namespace Lornevia.FormsAndControls.CommonForms
{
    partial class UserSettingForm 
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserSettingForm));
            this.imageListFactoryDefaults = new System.Windows.Forms.ImageList(this.components);
            this.imageListUserSettings = new System.Windows.Forms.ImageList(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.buttonSaveUserSetting = new System.Windows.Forms.Button();
            this.buttonEdit = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.listViewUserSettings = new System.Windows.Forms.ListView();
            this.listViewFactoryDefaults = new System.Windows.Forms.ListView();
            this.labelUserSettings = new System.Windows.Forms.Label();
            this.labelFactoryDeafults = new System.Windows.Forms.Label();
            this.buttonSaveSetting = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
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
            // 
            // ButtonOk
            // 
            resources.ApplyResources(this.ButtonOk, "ButtonOk");
            // 
            // imageListFactoryDefaults
            // 
            this.imageListFactoryDefaults.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListFactoryDefaults.ImageStream")));
            this.imageListFactoryDefaults.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListFactoryDefaults.Images.SetKeyName(0, "");
            // 
            // imageListUserSettings
            // 
            this.imageListUserSettings.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListUserSettings.ImageStream")));
            this.imageListUserSettings.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListUserSettings.Images.SetKeyName(0, "");
            this.imageListUserSettings.Images.SetKeyName(1, "");
            this.imageListUserSettings.Images.SetKeyName(2, "");
            this.imageListUserSettings.Images.SetKeyName(3, "");
            this.imageListUserSettings.Images.SetKeyName(4, "");
            this.imageListUserSettings.Images.SetKeyName(5, "");
            this.imageListUserSettings.Images.SetKeyName(6, "");
            this.imageListUserSettings.Images.SetKeyName(7, "");
            this.imageListUserSettings.Images.SetKeyName(8, "");
            this.imageListUserSettings.Images.SetKeyName(9, "");
            this.imageListUserSettings.Images.SetKeyName(10, "");
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.buttonSaveUserSetting);
            this.groupBox1.Controls.Add(this.buttonEdit);
            this.groupBox1.Controls.Add(this.buttonDelete);
            this.groupBox1.Controls.Add(this.listViewUserSettings);
            this.groupBox1.Controls.Add(this.listViewFactoryDefaults);
            this.groupBox1.Controls.Add(this.labelUserSettings);
            this.groupBox1.Controls.Add(this.labelFactoryDeafults);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            this.groupBox1.Enter += new System.EventHandler(this.groupBox1_Enter);
            // 
            // buttonSaveUserSetting
            // 
            this.buttonSaveUserSetting.BackColor = System.Drawing.SystemColors.ControlLight;
            resources.ApplyResources(this.buttonSaveUserSetting, "buttonSaveUserSetting");
            this.buttonSaveUserSetting.ImageList = this.imageListFactoryDefaults;
            this.buttonSaveUserSetting.Name = "buttonSaveUserSetting";
            this.buttonSaveUserSetting.UseVisualStyleBackColor = false;
            this.buttonSaveUserSetting.Click += new System.EventHandler(this.buttonSaveUserSetting_Click);
            // 
            // buttonEdit
            // 
            resources.ApplyResources(this.buttonEdit, "buttonEdit");
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
            // 
            // buttonDelete
            // 
            resources.ApplyResources(this.buttonDelete, "buttonDelete");
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // listViewUserSettings
            // 
            this.listViewUserSettings.BackColor = System.Drawing.SystemColors.Window;
            this.listViewUserSettings.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listViewUserSettings.HideSelection = false;
            this.listViewUserSettings.LargeImageList = this.imageListUserSettings;
            resources.ApplyResources(this.listViewUserSettings, "listViewUserSettings");
            this.listViewUserSettings.Name = "listViewUserSettings";
            this.listViewUserSettings.SmallImageList = this.imageListUserSettings;
            this.listViewUserSettings.StateImageList = this.imageListUserSettings;
            this.listViewUserSettings.UseCompatibleStateImageBehavior = false;
            this.listViewUserSettings.Enter += new System.EventHandler(this.listView_Enter);
            this.listViewUserSettings.SelectedIndexChanged += new System.EventHandler(this.listViewUserSettings_SelectedIndexChanged);
            // 
            // listViewFactoryDefaults
            // 
            this.listViewFactoryDefaults.BackColor = System.Drawing.SystemColors.Window;
            this.listViewFactoryDefaults.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listViewFactoryDefaults.HideSelection = false;
            this.listViewFactoryDefaults.LargeImageList = this.imageListFactoryDefaults;
            resources.ApplyResources(this.listViewFactoryDefaults, "listViewFactoryDefaults");
            this.listViewFactoryDefaults.Name = "listViewFactoryDefaults";
            this.listViewFactoryDefaults.SmallImageList = this.imageListFactoryDefaults;
            this.listViewFactoryDefaults.StateImageList = this.imageListFactoryDefaults;
            this.listViewFactoryDefaults.UseCompatibleStateImageBehavior = false;
            this.listViewFactoryDefaults.Enter += new System.EventHandler(this.listView_Enter);
            this.listViewFactoryDefaults.SelectedIndexChanged += new System.EventHandler(this.listViewFactoryDefaults_SelectedIndexChanged);
            // 
            // labelUserSettings
            // 
            resources.ApplyResources(this.labelUserSettings, "labelUserSettings");
            this.labelUserSettings.Name = "labelUserSettings";
            // 
            // labelFactoryDeafults
            // 
            resources.ApplyResources(this.labelFactoryDeafults, "labelFactoryDeafults");
            this.labelFactoryDeafults.Name = "labelFactoryDeafults";
            // 
            // buttonSaveSetting
            // 
            resources.ApplyResources(this.buttonSaveSetting, "buttonSaveSetting");
            this.buttonSaveSetting.Name = "buttonSaveSetting";
            // 
            // UserSettingForm
            // 
            this.AcceptButton = this.ButtonOk;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBox1);
            this.Name = "UserSettingForm";
            this.Load += new System.EventHandler(this.UserSettingForm_Load);
            this.Controls.SetChildIndex(this.ButtonHelp, 0);
            this.Controls.SetChildIndex(this.ButtonCancel, 0);
            this.Controls.SetChildIndex(this.ButtonApply, 0);
            this.Controls.SetChildIndex(this.ButtonOk, 0);
            this.Controls.SetChildIndex(this.groupBox1, 0);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Lornevia.CommonAndInterfaces.Interop.StateManager.IStateFileManager stateFileManager;
        private System.Windows.Forms.ImageList imageListFactoryDefaults;
        private System.Windows.Forms.ImageList imageListUserSettings;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button buttonEdit;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.ListView listViewUserSettings;
        private System.Windows.Forms.ListView listViewFactoryDefaults;
        private System.Windows.Forms.Label labelUserSettings;
        private System.Windows.Forms.Label labelFactoryDeafults;
        private System.Windows.Forms.Button buttonSaveSetting;
        private System.Windows.Forms.Button buttonSaveUserSetting;
    }
}
