/*
 * Shows how the total sA of the currently selected integration region is split among species, and
 * writes that split back to the region. AcquireServices locates the services, registers the form
 * as a survey database observer, subscribes to the current channel, horizontal axis and region
 * list parameters, then calls Initialize and Start. Start and the region list handler go through
 * SetNewRegion, which reads the region's total sA and then runs GetAssignmentData to load the
 * stored float[2,n] species assignment into the rows. Each row is a SpeciesAssignmentInfo with a
 * percent slider and an absolute editor. Any edit goes through NotifyAssignmentChanged, which
 * refreshes the summary labels and writes the assignment back to the region. The up and down
 * buttons reorder rows and persist the new order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.Interop.SurveyManagement;
using Lornevia.CommonAndInterfaces.Interop.RegionManagement;
using Lornevia.CommonAndInterfaces.Interop.ScreenManagement;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using System.Resources;
using GlacialComponents.Controls;
using ISpecies = Lornevia.CommonAndInterfaces.Interop.SurveyManagement.ISpecies;

namespace Lornevia.EchoSounderViews.SounderViewForms
{
	/// <summary>
	/// Summary description for InterpretationForm.
	/// </summary>
	[ComVisible(true), ProgId("Lornevia.EchoSounderViews.SounderViewForms.InterpretationForm"),
	Guid("4FBA009A-6231-455b-A53F-D7C50BA9CFD9")]
	public partial class InterpretationForm : BaseForm, IFormControl3, IFormControl2, IFormControl, ISurveyDatabaseChangeObserver
	{
		ISurveyManager surveyManager;
		ISurveyDatabaseManager databaseManager;
		private GlacialComponents.Controls.GlacialList glacialList1;
		/// <summary>
		/// Application prefix passed to ParameterProxySet.Subscribe when the parameter
		/// subscriptions are made.
		/// </summary>
		string serverApplicationPrefix = "Local";
		StringParameterProxy	currentChannel = new StringParameterProxy();
		IntParameterProxy		horizontalAxis = new IntParameterProxy();
		IntParameterProxy		regionList = new IntParameterProxy();
		IRegionManager regionManager;
		/// <summary>
		/// Kept when SetNewRegion is called with null, so a region refresh reloads this same
		/// region.
		/// </summary>
		private IIntegrationRegion currentRegion;
		/// <summary>
		/// Holds SpeciesAssignmentInfo rows in insertion order. The up and down buttons swap only
		/// the displayed list items, so this order can differ from the on-screen order.
		/// </summary>
		ArrayList speciesAssignments = new ArrayList();
		IScreenManager screenManager;
		ParameterProxySet paramSet;
		IFormOwner2 owner;
		public InterpretationForm()
		{
			// Make sure that the current culture is equal to invariant culture
			System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			contextMenu1.MenuItems[0].Checked = true;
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
			var resources = new ComponentResourceManager(typeof(InterpretationForm));
			var glColumn1 = new GlacialComponents.Controls.GLColumn();
			var glColumn2 = new GlacialComponents.Controls.GLColumn();
			var glColumn3 = new GlacialComponents.Controls.GLColumn();
			var glColumn4 = new GlacialComponents.Controls.GLColumn();
			this.glacialList1 = new GlacialComponents.Controls.GlacialList();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.labelBubbleCorrection = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.labelAssignedsARel = new System.Windows.Forms.Label();
			this.labelAssignedsA = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.labelTatalsA = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuItemAlwaysOnTop = new System.Windows.Forms.MenuItem();
			this.buttonDown = new System.Windows.Forms.Button();
			this.buttonUp = new System.Windows.Forms.Button();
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
			// glacialList1
			// 
			this.glacialList1.AllowColumnResize = true;
			this.glacialList1.AllowMultiselect = false;
			this.glacialList1.AlternateBackground = System.Drawing.Color.DarkGreen;
			this.glacialList1.AlternatingColors = false;
			resources.ApplyResources(this.glacialList1, "glacialList1");
			this.glacialList1.AutoHeight = false;
			this.glacialList1.BackColor = System.Drawing.SystemColors.ControlLightLight;
			glColumn1.ActiveControlItems = ((System.Collections.ArrayList)(resources.GetObject("glColumn1.ActiveControlItems")));
			glColumn1.CheckBoxes = false;
			glColumn1.ImageIndex = -1;
			glColumn1.LastSortState = GlacialComponents.Controls.ColumnSortState.SortedDown;
			glColumn1.Name = "Column1";
			glColumn1.Parent = this.glacialList1;
			glColumn1.Text = "Species";
			glColumn1.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			glColumn1.Width = 100;
			glColumn2.ActiveControlItems = ((System.Collections.ArrayList)(resources.GetObject("glColumn2.ActiveControlItems")));
			glColumn2.CheckBoxes = false;
			glColumn2.ImageIndex = -1;
			glColumn2.LastSortState = GlacialComponents.Controls.ColumnSortState.SortedDown;
			glColumn2.Name = "Column1x";
			glColumn2.Parent = this.glacialList1;
			glColumn2.Text = "Purpose";
			glColumn2.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			glColumn2.Width = 50;
			glColumn3.ActiveControlItems = ((System.Collections.ArrayList)(resources.GetObject("glColumn3.ActiveControlItems")));
			glColumn3.CheckBoxes = false;
			glColumn3.ImageIndex = -1;
			glColumn3.LastSortState = GlacialComponents.Controls.ColumnSortState.SortedDown;
			glColumn3.Name = "Column2";
			glColumn3.Parent = this.glacialList1;
			glColumn3.Text = "sA Assignment";
			glColumn3.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			glColumn3.Width = 240;
			glColumn4.ActiveControlItems = ((System.Collections.ArrayList)(resources.GetObject("glColumn4.ActiveControlItems")));
			glColumn4.CheckBoxes = false;
			glColumn4.ImageIndex = -1;
			glColumn4.LastSortState = GlacialComponents.Controls.ColumnSortState.SortedDown;
			glColumn4.Name = "Column3";
			glColumn4.Parent = this.glacialList1;
			glColumn4.Text = "Abs";
			glColumn4.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			glColumn4.Width = 82;
			this.glacialList1.Columns.AddRange(new GlacialComponents.Controls.GLColumn[] {
            glColumn1,
            glColumn2,
            glColumn3,
            glColumn4});
			this.glacialList1.FocusedItem = null;
			this.glacialList1.FullRowSelect = true;
			this.glacialList1.GridColor = System.Drawing.Color.Gray;
			this.glacialList1.GridLines = GlacialComponents.Controls.GLGridLines.gridBoth;
			this.glacialList1.GridLineStyle = GlacialComponents.Controls.GLGridLineStyles.gridSolid;
			this.glacialList1.GridTypes = GlacialComponents.Controls.GLGridTypes.gridOnExists;
			this.glacialList1.HeaderHeight = 22;
			this.glacialList1.HeaderStyle = GlacialComponents.Controls.GLHeaderStyles.Normal;
			this.glacialList1.HeaderVisible = true;
			this.glacialList1.HeaderWordWrap = false;
			this.glacialList1.HotColumnIndex = -1;
			this.glacialList1.HotColumnTracking = false;
			this.glacialList1.HotItemIndex = -1;
			this.glacialList1.HotItemTracking = false;
			this.glacialList1.HotTrackingColor = System.Drawing.Color.LightGray;
			this.glacialList1.ImageList = null;
			this.glacialList1.ItemHeight = 22;
			this.glacialList1.ItemWordWrap = false;
			this.glacialList1.MaxHeight = 17;
			this.glacialList1.Name = "glacialList1";
			this.glacialList1.Selectable = true;
			this.glacialList1.SelectedTextColor = System.Drawing.Color.White;
			this.glacialList1.SelectionColor = System.Drawing.Color.DarkBlue;
			this.glacialList1.ShowBorder = true;
			this.glacialList1.ShowFocusRect = false;
			this.glacialList1.SortIndex = 0;
			this.glacialList1.Sorting = false;
			this.glacialList1.SuperFlatHeaderColor = System.Drawing.Color.White;
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.labelBubbleCorrection);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.labelAssignedsARel);
			this.groupBox1.Controls.Add(this.labelAssignedsA);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.labelTatalsA);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// labelBubbleCorrection
			// 
			this.labelBubbleCorrection.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.labelBubbleCorrection, "labelBubbleCorrection");
			this.labelBubbleCorrection.Name = "labelBubbleCorrection";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// labelAssignedsARel
			// 
			this.labelAssignedsARel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.labelAssignedsARel, "labelAssignedsARel");
			this.labelAssignedsARel.Name = "labelAssignedsARel";
			// 
			// labelAssignedsA
			// 
			this.labelAssignedsA.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.labelAssignedsA, "labelAssignedsA");
			this.labelAssignedsA.Name = "labelAssignedsA";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// labelTatalsA
			// 
			this.labelTatalsA.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.labelTatalsA, "labelTatalsA");
			this.labelTatalsA.Name = "labelTatalsA";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemAlwaysOnTop});
			// 
			// menuItemAlwaysOnTop
			// 
			this.menuItemAlwaysOnTop.Index = 0;
			resources.ApplyResources(this.menuItemAlwaysOnTop, "menuItemAlwaysOnTop");
			this.menuItemAlwaysOnTop.Click += new System.EventHandler(this.menuItemAlwaysOnTop_Click);
			this.menuItemAlwaysOnTop.Popup += new System.EventHandler(this.menuItemAlwaysOnTop_Popup);
			// 
			// buttonDown
			// 
			resources.ApplyResources(this.buttonDown, "buttonDown");
			this.buttonDown.Name = "buttonDown";
			this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);
			// 
			// buttonUp
			// 
			resources.ApplyResources(this.buttonUp, "buttonUp");
			this.buttonUp.Name = "buttonUp";
			this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
			// 
			// InterpretationForm
			// 
			resources.ApplyResources(this, "$this");
			this.ContextMenu = this.contextMenu1;
			this.Controls.Add(this.buttonDown);
			this.Controls.Add(this.buttonUp);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.glacialList1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			this.MaximizeBox = true;
			this.MinimizeBox = true;
			this.Name = "InterpretationForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Controls.SetChildIndex(this.ButtonHelp, 0);
			this.Controls.SetChildIndex(this.ButtonCancel, 0);
			this.Controls.SetChildIndex(this.ButtonApply, 0);
			this.Controls.SetChildIndex(this.ButtonOk, 0);
			this.Controls.SetChildIndex(this.glacialList1, 0);
			this.Controls.SetChildIndex(this.groupBox1, 0);
			this.Controls.SetChildIndex(this.label2, 0);
			this.Controls.SetChildIndex(this.buttonUp, 0);
			this.Controls.SetChildIndex(this.buttonDown, 0);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#region Inherited BaseForm methods
		/// <summary>
		/// Overrides BaseForm.AcquireServices
		/// </summary>
		/// <param name="loc">The service locator is used to aquire the needed services</param>
		/// <param name="parameters">Form parameters; the third one is the form owner</param>
		protected override void AcquireServices(ServiceLocator loc, object[] parameters)
		{
			// Each lookup uses "as", so any service can be null here; later code checks
			// regionManager and the database before using them.
			surveyManager = loc.LocateService(typeof(ISurveyManager)) as ISurveyManager;
			databaseManager = loc.LocateService(typeof(ISurveyDatabaseManager)) as ISurveyDatabaseManager;
			ParameterServer = loc.LocateService(typeof(IParameterServer)) as IParameterServer;
			screenManager = loc.LocateService(typeof(IScreenManager)) as IScreenManager;
			regionManager = loc.LocateService(typeof(IRegionManager)) as IRegionManager;
			// The observer is registered only when the database manager also implements
			// ISurveyDatabase; after that NotifyDatabaseChanged rebuilds the form.
			ISurveyDatabase database = databaseManager as ISurveyDatabase;
			if (database!=null)
				database.AddDatabaseChangeObserver(this, 0);
      
			// The owner is taken only from a third parameter that implements IFormOwner2, and it
			// is told when the form closes.
			if (parameters.Length >= 3)
				owner = parameters[2] as IFormOwner2;
			// MsgLog is initialized only when a status message sink is found.
			object obj = loc.LocateService(typeof(IStatusMessageSink3));
			if (obj != null)
			{
				MsgLog.Initialize(obj);
				MsgLog.LogDebugMessage("InterpretationForm.AcquireServices");
			}

			// Parameters are subscribed before Start so that paramSet exists; TerminateParameters
			// in ReleaseServices dereferences it.
			InitializeParameters(ParameterServer);
			Initialize();
			Start();
		}
		/// <summary>
		/// Overrides BaseForm.ReleaseServices
		/// </summary>
		protected override void ReleaseServices()
		{
			// The owner is notified before the parameters and observer are torn down.
			if (owner != null)
				owner.NotifyFormClosed(this);
			TerminateParameters();
			ISurveyDatabase database = databaseManager as ISurveyDatabase;
			if (database!=null)
				database.RemoveDatabaseChangeObserver(this);
			surveyManager = null;
			databaseManager = null;
			ParameterServer = null;
			screenManager = null;
			regionManager = null;
			currentRegion = null;
			owner = null;
		}
		/// <summary>
		/// Overrides the BaseForm's (OCX only) method DisplayForm
		/// This method must display the form and return S_OK on success
		/// </summary>
		/// <returns></returns>
		protected override uint DisplayForm()
		{
			this.Show();
			return 0;
		}
		#endregion
		#region Event handlers
		private ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItemAlwaysOnTop;
		/// <summary>
		/// Total sA of the current region, read in SetNewRegion. It is the denominator for every
		/// percent conversion.
		/// </summary>
		private double	totalSa;
		/// <summary>
		/// Sum of the rows' absolute values, recomputed by UpdateAssignmentSummary. The row editors
		/// use it to cap increases at the unassigned remainder.
		/// </summary>
		private double	assignedSa;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label labelTatalsA;
		private System.Windows.Forms.Label labelAssignedsA;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label labelAssignedsARel;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label labelBubbleCorrection;
		private System.Windows.Forms.Button buttonDown;
		private System.Windows.Forms.Button buttonUp;
		private System.ComponentModel.Container components;
		private string		channelID;
		/// <summary>
		/// Axis from the last HorizontalAxisChanged notification; until one arrives it keeps the
		/// enum's default value.
		/// </summary>
		private enumViewAxis horizontalAxisEnum;

		private void InitializeParameters(object srv)
		{
			// Each proxy path is a manager name plus "/" plus a parameter name, and all three are
			// grouped so one Subscribe or Terminate call covers them.
			paramSet = new ParameterProxySet(srv);
			paramSet.Add(currentChannel.Initialize(EKText.SurveyManagerString + "/" + EKText.CurrentChannelString));
			paramSet.Add(horizontalAxis.Initialize(EKText.SurveyManagerString + "/" + EKText.HorizontalAxisString));
			paramSet.Add(regionList.Initialize(EKText.RegionManagerString + "/" + EKText.RegionListChangeString));
			// Handlers are attached before Subscribe so that notifications raised once subscribed
			// reach them.
			currentChannel.ValueChangeEvent +=new ValueChangeEventHandler(CurrentChannelChanged);
			horizontalAxis.ValueChangeEvent +=new ValueChangeEventHandler(HorizontalAxisChanged);
			regionList.AttributeChangeEvent +=new AttributeChangeEventHandler(RegionListChanged);

			paramSet.Subscribe(serverApplicationPrefix);

		}
		private void TerminateParameters()
		{
			paramSet.Terminate();

		}
		public void CurrentChannelChanged(object sender, ValueChangeEventArgs args)
		{
			// Notifications about a deleted transducer are ignored here and in the other two
			// handlers.
			if (args.changeType == ChangeType.TransducerDeleted)
			{ 
				return;
			}
			channelID = args.parameterValue.ToString();
			// An empty channel value leaves the title and the assignment untouched.
			if (channelID != null && channelID.Length > 0)
			{
				this.Text = "Interpretation, " + channelID;
				GetAssignmentData();
			}
		}
		public void HorizontalAxisChanged(object sender, ValueChangeEventArgs args)
		{
			if (args.changeType == ChangeType.TransducerDeleted)
				return;
			// The value is parsed as an integer with the invariant culture set in the constructor;
			// non-numeric text throws.
			horizontalAxisEnum = (enumViewAxis)int.Parse(args.parameterValue.ToString());
		}
		public void RegionListChanged(object sender,AttributeChangeEventArgs args)
		{
			if (args.changeType == ChangeType.TransducerDeleted)
				return;
			if(args.attributeName == EKText.RegionChangeString)
			{
				// A region change is applied only when it refers to a different object than
				// currentRegion.
				if ((object)currentRegion != args.attributeValue)
					SetNewRegion(args.attributeValue);
			}
			// A refresh passes null, which keeps currentRegion but clears and reloads its
			// assignment.
			if(args.attributeName == "RegionsRefresh")
				SetNewRegion(null);
		}
		#endregion
		#region Protected methods
		private void Start()
		{
			// Exceptions not caught below are logged and rethrown as a COMException; a missing
			// region manager only logs and returns.
			try
			{
				object reg = null;
				if (regionManager == null)
				{
					MsgLog.LogDebugMessage("InterpretationForm::Start - RegionManager not valid.");
					return;
				}
				regionManager.GetSelectedRegion(ref reg);
				if (reg != null)
					SetNewRegion(reg);

				IParameterProvider pp = regionManager as IParameterProvider;
				if (pp != null)
				{
					// The bubble correction shows 0 when the getter or the unboxing to double
					// fails, and is shown to two decimals, e.g. 1.234 becomes "1.23".
					double value = 0;
					try
					{ 
						value = (double)pp.GetParameter(Lornevia.CommonAndInterfaces.Interop.EKDefinitions.EKText.BubbleCorrectionString);
					}
					catch (Exception ex)
					{
						MsgLog.LogDebugMessage("InterpretationForm::Start - failed to get bubble correction, " + ex.Message);
					}
					labelBubbleCorrection.Text = value.ToString("f2");
				}
			}
			catch(Exception e)
			{
				MsgLog.LogDebugMessage("InterpretationForm::Start - Unexpected exception, " + e.Message);
				throw new COMException("InterpretationForm::Start - Unexpected exception");
			}
		}
		private string GenerateSortOrder()
		{
			// Builds "code,row;code,row" from each species code and its displayed row, e.g.
			// "12,0;7,1". Returns null when there are no rows.
			string sortOrder = null;

			foreach (SpeciesAssignmentInfo sai in speciesAssignments)
			{
				int index = glacialList1.Items.FindItemIndex(sai.Item);
				int speciesCode = sai.SpeciesID;
				string stmp = speciesCode.ToString() + "," + index.ToString();
				if (sortOrder != null)
					sortOrder += ";";
				sortOrder += stmp;
			}
			return sortOrder;
		}
		private void NotifyAssignmentChanged(SpeciesAssignmentInfo species)
		{
			// The changed row is not used; the summary and the region are updated from all rows.
			UpdateAssignmentSummary();
			SetAssignmentData();
		}
		private void UpdateAssignmentSummary()
		{
			// Relative share is assigned*100/total, e.g. 100 of 400 shows "25.0 %"; a zero total
			// shows 0.
			assignedSa = 0;

			foreach (SpeciesAssignmentInfo sai in speciesAssignments)
			{
				assignedSa += sai.absValue;
			}
			labelAssignedsA.Text = assignedSa.ToString("f0");

			float relValue = 0;
			if (totalSa != 0)
				relValue = (float)(assignedSa*100/totalSa);
			labelAssignedsARel.Text = relValue.ToString("f1") + " %";
		}
		private void SetAssignmentData()
		{
			if (currentRegion == null)
				return;

			// Rows with a nonzero percent are packed to the front as species code and percent
			// pairs, and the remaining columns stay 0. For example, with three rows where only
			// code 5 has 40, the array is {{5,0,0},{40,0,0}}.
			float [,] assignment = new float[2,speciesAssignments.Count];
			int cnt = 0;
			foreach (SpeciesAssignmentInfo sai in speciesAssignments)
			{
				if (sai.relValue!=0)
				{
					assignment[0,cnt] = (float) sai.SpeciesID;
					assignment[1,cnt] = sai.relValue;
					cnt++;
					
				}
			}
			// Written even when every row is zero, so clearing all rows clears the region's
			// assignment.
			currentRegion.SpeciesAssignment = assignment;
		}
		private void GetAssignmentData()
		{
			if (currentRegion == null)
				return;
			float [,]assignment = null;
			try
			{
				// A value that is not a float[,] yields null, and any exception from the getter is
				// swallowed.
				assignment = currentRegion.SpeciesAssignment as float[,];
			}
			catch (Exception e)
			{
			}
			
			if (assignment != null && assignment.Length > 0)
			{
				foreach (SpeciesAssignmentInfo sai in speciesAssignments)
				{
					// For a two-row array Length/2 is the number of columns. Species not found in
					// the array keep their current percent.
					for (int i = 0 ; i < assignment.Length/2; i++)
					{
						int speciesID = (int) assignment[0,i];
						if (sai.SpeciesID == speciesID)
						{
							// The relValue setter also recomputes the absolute sA from totalSa and
							// updates both editors.
							sai.relValue = assignment[1,i];
							break;
						}
					}
				}
			}
			UpdateAssignmentSummary();
			// Need to recheck the assingment when the interpretattion mode is changed to Manual
			try
			{ 
				object obj;
				uint flags;
				// The returned status flags must unbox as int. The loaded assignment is written
				// back only when the RIDF_EXCLUDED bit is clear, and any failure skips the
				// write-back silently.
				obj= currentRegion.GetChannelData(75, null);
				flags=(uint)(int)obj;
				if((flags & (uint)EditIntStatusBits.RIDF_EXCLUDED) == 0)
				{
					SetAssignmentData();
				}
			}
			catch (Exception e)
			{
				
			}
		}
		private void ClearAssignment()
		{
			foreach (SpeciesAssignmentInfo sai in speciesAssignments)
			{
				sai.relValue = 0;
			}
		}
		void SetNewRegion(object region)
		{
			// Zeroing each percent through relValue also zeroes its absolute value.
			ClearAssignment();
			if (region != null)
				currentRegion = region as IIntegrationRegion;
			if (currentRegion == null)
				return;
			Lornevia.CommonAndInterfaces.Interop.RegionManagement.RegionType regionType = currentRegion.RegionType;
			double sa = 0;
			// Reads the region's TOTAL sA category into totalSa, which later percent and absolute
			// conversions depend on.
			currentRegion.GetSaValue(ref sa, 0, 0, Lornevia.CommonAndInterfaces.Interop.OutputShared.EchoIntegrationOutputConstants.SA_CATEGORY.TOTAL);
			totalSa = sa;
			labelTatalsA.Text = totalSa.ToString("f0");
			double dBegin = 0.0, dEnd = 0.0;
			object objBegin = null, objEnd = null;

			if (enumViewAxis.enumEVAxisPingTime != horizontalAxisEnum)	// get time as reference
			{ 
				currentRegion.GetExtension((uint)enumViewAxis.enumEVAxisPingTime, ref objBegin, ref objEnd, ref dBegin, ref dEnd);
				long llTemp = System.Convert.ToInt64(objBegin);
				// FromFileTime takes 100-ns ticks since 1601, so the stored value is scaled from
				// milliseconds by 10000.
				DateTime dateTime= DateTime.FromFileTime(llTemp*10000);
				dateTime = TimeZone.CurrentTimeZone.ToLocalTime(dateTime);
			} 
			currentRegion.GetExtension((uint) horizontalAxisEnum, ref objBegin, ref objEnd, ref dBegin, ref dEnd);
			string sBegin = "", sEnd = "";
			switch (horizontalAxisEnum)
			{
				case enumViewAxis.enumEVAxisPingTime:
					if (objBegin != null)
					{
						long llTemp = System.Convert.ToInt64(objBegin);
						DateTime dateTime= DateTime.FromFileTime(llTemp*10000);
						dateTime = TimeZone.CurrentTimeZone.ToLocalTime(dateTime);
					}
					if (objEnd != null)
					{
						long llTemp = System.Convert.ToInt64(objEnd);
						DateTime dateTime= DateTime.FromFileTime(llTemp*10000);
						dateTime = TimeZone.CurrentTimeZone.ToLocalTime(dateTime);
						sEnd = dateTime.ToLongDateString();
					}
					break;
				case enumViewAxis.enumEVAxisPingIndex:
				case enumViewAxis.enumEVAxisPingNumber:
					// The boxed value must be a uint, or unboxing throws; for example 37 becomes
					// "Ping0037".
					if (objBegin != null)
						sBegin = "Ping" + ((uint)objBegin).ToString("D4");
					if (objEnd != null)
						sEnd = "Ping" + ((uint)objEnd).ToString("D4");
					break;
				case enumViewAxis.enumEVAxisDistance:
					// The boxed value must be a double; for example 12.345 becomes "12.3 nmi".
					if (objBegin != null)
						sBegin = ((double)objBegin).ToString("f1") + " nmi";
					if (objEnd != null)
						sEnd = ((double)objEnd).ToString("f1") + " nmi";
					break;
			}

			string interpretation;
			// Layer regions are described by whether they have a begin and an end, school regions
			// by their span, and all other types as an infinite layer. The text is only logged.
			switch (regionType)
			{
				case Lornevia.CommonAndInterfaces.Interop.RegionManagement.RegionType.Layer:
					if (objBegin != null)
					{
						if (objEnd == null)
							interpretation = string.Format("Not closed region starting at {0}", sBegin);
						else
							interpretation = string.Format("Closed layer from {0} to {1}", sBegin, sEnd);
					}
					else
						interpretation = "Infinite horizontal layer";
					break;
				case Lornevia.CommonAndInterfaces.Interop.RegionManagement.RegionType.School:
					interpretation = string.Format("School box from {0} to {1}", sBegin, sEnd);
					break;
				default:
				case Lornevia.CommonAndInterfaces.Interop.RegionManagement.RegionType.Uninterpreted:
					interpretation = "Infinite horizontal layer";
					break;
			}
			MsgLog.LogDebugMessage(interpretation);
			// Loads the new region's stored assignment into the rows now that totalSa is known.
			GetAssignmentData();
		}
		#endregion

		private void menuItemAlwaysOnTop_Click(object sender, System.EventArgs e)
		{
			// Toggles TopMost, and the menu check mark follows it.
			if (this.TopMost)
				this.TopMost = false;
			else
				this.TopMost = true;
			MenuItem item = sender as MenuItem;
			if (item != null)
				item.Checked = this.TopMost;

		}

		/// <summary>
		/// Resyncs the check mark with TopMost each time the menu opens, since the constructor
		/// checks it regardless of TopMost.
		/// </summary>
		private void menuItemAlwaysOnTop_Popup(object sender, System.EventArgs e)
		{
			MenuItem item = sender as MenuItem;
			if (item != null)
				item.Checked = this.TopMost;
		}
		#region IFormControl Implementation

		public void CloseForm()
		{
			this.Close();
		}

		public void BringFormToFront()
		{
			this.BringToFront();
		}

		public void SendFormToBack()
		{
			this.SendToBack();
		}
		#endregion
		#region SpeciesAssignmentInfo class
		/// <summary>
		/// One instance per species row. It links the species to its list item and its two editors.
		/// The percentage lives in the PercentSlider value and the absolute sA in absAssignment.
		/// </summary>
		class SpeciesAssignmentInfo
		{
			ISpecies species;
			GLItem item;
			PercentSlider control;
			InterpretationForm owner;
			/// <summary>
			/// Absolute sA for this species; the percentage itself lives only in the slider.
			/// </summary>
			double absAssignment;
			int sortOrder;
			int speciesPurpose;
			NumericUpDown	edit;
			/// <summary>
			/// The editors are created only when Item is set, so Item must be assigned before
			/// relValue or absValue are used.
			/// </summary>
			public SpeciesAssignmentInfo(ISpecies s, InterpretationForm o, int sp, int so)
			{
				species = s;
				owner = o;
				sortOrder = so;
				speciesPurpose = sp;
				absAssignment = 0;
			}

			public GLItem Item
			{
				get
				{
					return item;
				}
				set
				{
					try
					{
						item = value;
						//Create the PercentSlider for the assignment column
						control = new PercentSlider();
						control.Value = 0;
						control.Tag = this;
						control.ValueChangedEvent +=new PercentSlider.ValueChangedEventHandler(AssignmentChangedEventHandler);
						// Sub-item 2 holds the slider, 1 the purpose text and 3 the absolute
						// editor. An exception here, such as too few sub-items, is swallowed and
						// leaves the row partly built.
						item.SubItems[2].Control = control;
						item.SubItems[2].BackColor = Color.LightGray;

						item.SubItems[1].Text = speciesPurpose.ToString();
						item.SubItems[1].BackColor = Color.LightGray;


						//Create the edit control for the absolute Sa [m3] column
						edit = new NumericUpDown();
						edit.Value = 0;
						// The maximum is raised to decimal.MaxValue so any sA fits; the minimum
						// stays at the NumericUpDown default of 0.
						edit.Maximum = decimal.MaxValue;
						edit.Tag = this;
						edit.ValueChanged +=new EventHandler(abs_ValueChanged);

						item.SubItems[3].Control = edit;
						item.SubItems[3].BackColor = Color.LightGray;
					}
					catch (Exception e)
					{

					}
				}
			}

			public int SortOrder					// Higher values get placed at the top
			{
				get
				{
					return sortOrder;
				}
				set
				{
					sortOrder = value;
				}
			}

			public int SpeciesPurpose
			{
				get
				{
					return speciesPurpose;
				}
				set
				{
					speciesPurpose = value;
				}
			}

			public string CommonName
			{
				get
				{
					return species.CommonName;
				}
			}
			public float relValue
			{
				get
				{
					return control.Value;
				}
				set
				{
					try
					{
						control.Value = value;
						// Absolute value is total*percent/100, e.g. 25 of 400 gives 100. If a step
						// throws, absAssignment falls back to 0.
						absAssignment = owner.totalSa * value/100;
						edit.Value = (decimal)absAssignment;
					}
					catch (Exception e)
					{
						absAssignment = 0;
					}
				}

			}
			public double absValue
			{
				get
				{
					return absAssignment;
				}
				set
				{
					try 
					{
						absAssignment = value;
						edit.Value = (decimal)absAssignment;
						// The percent is truncated to an integer, e.g. 101 of 400 gives 25.
						// Exceptions are swallowed.
						int val = (int)(absAssignment*100/owner.totalSa);
						control.Value = val;
					}
					catch (Exception e)
					{

					}
				}
			}
			public int SpeciesID
			{
				get
				{
					return species.SpeciesCode;
				}
			}

			/// <summary>
			/// An increase larger than the unassigned remainder is capped. For example, with a
			/// total of 400, 300 assigned and this row at 100, moving the slider to 60% (240) is an
			/// increase of 140, which exceeds the remainder of 100, so the row becomes 200 and the
			/// slider is reset to 50. On failure the slider is reset to 0.
			/// </summary>
			public void AssignmentChangedEventHandler(object sender, System.EventArgs args)
			{
				try 
				{
					double tmpAbsAssignment = owner.totalSa * control.Value/100;
					if ((tmpAbsAssignment > absAssignment) && (tmpAbsAssignment - absAssignment > (owner.totalSa - owner.assignedSa)))
					{
						absAssignment = absAssignment + owner.totalSa - owner.assignedSa;
						float val = (float)(absAssignment*100/owner.totalSa);
						control.Value = val;
					}
					else
						absAssignment = owner.totalSa * control.Value/100;
					edit.Value = (decimal)absAssignment;
					owner.NotifyAssignmentChanged(this);
				}
				catch (Exception e)
				{
					control.Value = 0;
				}
			}

			private void abs_ValueChanged(object sender, System.EventArgs e)
			{
				try 
				{
					// Acts only while the editor has focus, so values set from code in relValue,
					// absValue or the slider handler do not loop back here.
					if (!edit.ContainsFocus)
						return;
					double newValue = (double)edit.Value;
					// Same cap as the slider: with a total of 400, 350 assigned and this row at
					// 50, typing 200 gives 100. The percent is recomputed after either branch.
					if ((newValue > absAssignment) && (newValue - absAssignment > (owner.totalSa - owner.assignedSa)))
					{
						absAssignment = absAssignment + owner.totalSa - owner.assignedSa;
						edit.Value = (decimal)absAssignment;
					}
					else
						absAssignment = (double)edit.Value;
						float val = (float)(absAssignment*100/owner.totalSa);
					control.Value = val;
					owner.NotifyAssignmentChanged(this);
				}
				catch (Exception ex)
				{
				}
			}

		}
		#endregion

		private void buttonUp_Click(object sender, System.EventArgs e)
		{
			// Swaps the selected row with the one above it; the first row stays put. Only the
			// displayed list changes before the order is persisted.
			if (glacialList1.SelectedItems.Count == 0)
				return;
			int index = glacialList1.Items.FindItemIndex((GLItem)glacialList1.SelectedItems[0]);
			if (index < 1)
				return;
			GLItem tmpItem = glacialList1.Items[index-1];
			glacialList1.Items[index-1] = glacialList1.Items[index];
			glacialList1.Items[index] = tmpItem;
			glacialList1.Refresh();
			PersistSortOrder(GenerateSortOrder());		
		}

		private void buttonDown_Click(object sender, System.EventArgs e)
		{
			if (glacialList1.SelectedItems.Count == 0)
				return;
			// Uses the last selected item and swaps it with the row below; the last row stays put.
			int index = glacialList1.Items.FindItemIndex((GLItem)glacialList1.SelectedItems[glacialList1.SelectedItems.Count-1]);
			if (index > glacialList1.Items.Count-2)
				return;
			GLItem tmpItem = glacialList1.Items[index+1];
			glacialList1.Items[index+1] = glacialList1.Items[index];
			glacialList1.Items[index] = tmpItem;
			glacialList1.Refresh();
			PersistSortOrder(GenerateSortOrder());		
		}
		#region ISurveyDatabaseChangeObserver Members

		/// <summary>
		/// The hint is ignored; all rows are cleared and rebuilt, then the selected region is
		/// reloaded.
		/// </summary>
		public void NotifyDatabaseChanged(long hint)
		{
			glacialList1.Items.Clear();
			Initialize();
			Start();
		}

		#endregion

	}
}
