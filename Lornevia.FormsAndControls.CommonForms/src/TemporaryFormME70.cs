/*
 * Provides a form of buttons that each open a dialog held in another assembly. AcquireServices
 * keeps the parameters it is given. A button click loads the assembly from below the application
 * root and creates the named form type by reflection. If that type is an IFormControl, it is
 * initialised with the first stored parameter and activated. A click therefore depends on
 * AcquireServices having run with at least one parameter.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.InteropInterfaces;

namespace Lornevia.FormsAndControls.CommonForms
{
	/// <summary>
	/// Summary description for TemporaryFormME70.
	/// </summary>
	public class TemporaryFormME70 : BaseForm
	{
		public TemporaryFormME70()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TemporaryFormME70));
			this.buttonDataSource = new System.Windows.Forms.Button();
			this.buttonTestTank = new System.Windows.Forms.Button();
			this.buttonAnnotation = new System.Windows.Forms.Button();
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
			// buttonDataSource
			// 
			resources.ApplyResources(this.buttonDataSource, "buttonDataSource");
			this.buttonDataSource.Name = "buttonDataSource";
			this.buttonDataSource.Click += new System.EventHandler(this.buttonDataSource_Click);
			// 
			// buttonTestTank
			// 
			resources.ApplyResources(this.buttonTestTank, "buttonTestTank");
			this.buttonTestTank.Name = "buttonTestTank";
			this.buttonTestTank.Click += new System.EventHandler(this.buttonTestTank_Click);
			// 
			// buttonAnnotation
			// 
			resources.ApplyResources(this.buttonAnnotation, "buttonAnnotation");
			this.buttonAnnotation.Name = "buttonAnnotation";
			this.buttonAnnotation.Click += new System.EventHandler(this.buttonAnnotation_Click);
			// 
			// TemporaryFormME70
			// 
			this.AcceptButton = this.ButtonOk;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.buttonAnnotation);
			this.Controls.Add(this.buttonTestTank);
			this.Controls.Add(this.buttonDataSource);
			this.Name = "TemporaryFormME70";
			this.Load += new System.EventHandler(this.TemporaryFormME70_Load);
			this.Controls.SetChildIndex(this.ButtonHelp, 0);
			this.Controls.SetChildIndex(this.ButtonCancel, 0);
			this.Controls.SetChildIndex(this.ButtonApply, 0);
			this.Controls.SetChildIndex(this.ButtonOk, 0);
			this.Controls.SetChildIndex(this.buttonDataSource, 0);
			this.Controls.SetChildIndex(this.buttonTestTank, 0);
			this.Controls.SetChildIndex(this.buttonAnnotation, 0);
			this.ResumeLayout(false);

		}
		#endregion

		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Button buttonTestTank;
		private System.Windows.Forms.Button buttonAnnotation;

		private void TemporaryFormME70_Load(object sender, System.EventArgs e)
		{
		
		}

      private System.Windows.Forms.Button buttonDataSource;
		/// <summary>
		/// Parameters handed to AcquireServices, and null until it runs.
		/// </summary>
		object[] parameters;
		protected override void AcquireServices(ServiceLocator locator, object[] parameters)
		{
         this.parameters = parameters;

			base.AcquireServices( locator, parameters );
		}

		/// <summary>
		/// Loads the assembly from below the application root path and creates the named type. A type that
		/// is missing, or that is not an IFormControl, opens nothing and reports nothing.
		/// </summary>
		private void OpenDialog(string assembly, string typeName)
		{
			string assemblyFile = ApplicationProperties.ApplicationRootPath + assembly;
			// Assembly.LoadFrom throws if the file is missing, so a missing assembly is not
			// silently ignored.
			Assembly dialogAssembly = Assembly.LoadFrom(assemblyFile);
				
			IFormControl dialog = dialogAssembly.CreateInstance(typeName) as IFormControl;
			if (dialog != null)
			{
				// Only the first acquired parameter is passed on. A null or empty parameters array
				// makes this line throw.
				dialog.Initialize(new object[] {parameters[0]});
				dialog.Activate(0);
			}
		}
      private void buttonDataSource_Click(object sender, System.EventArgs e)
      {
         // The paths start with a backslash because they are appended to ApplicationRootPath
         // without a separator.
         OpenDialog("\\bin\\RemoteClientMMI.dll",  "Lornevia.RemotingServices.RemoteClientMMI.DataSourcesForm");
      }

		private void buttonTestTank_Click(object sender, System.EventArgs e)
		{
			OpenDialog("\\bin\\TestTank.dll",  "Lornevia.TestComponents.TestTank.TestTankForm");
		}

		private void buttonAnnotation_Click(object sender, System.EventArgs e)
		{
			OpenDialog("\\bin\\Annotation.dll",  "Lornevia.EchoSounderViews.Annotation.AnnotationForm");
		}
	}
}
