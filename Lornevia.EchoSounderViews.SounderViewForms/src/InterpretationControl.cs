/*
 * Implements a COM-visible user control that lets the user split a region's total sA among survey
 * species. Each species gets a list row with a percent slider and an absolute-value box, and the
 * two are kept in step. The host drives the control through AcquireServices, Start, Stop and
 * ReleaseServices, and Start subscribes to the current channel, horizontal axis and region list
 * parameters, whose handlers pick a region and reload its assignment. Each SpeciesAssignmentInfo
 * row reads totalSa and assignedSa from the owning control. Every user edit flows through
 * NotifyAssignmentChanged, which refreshes the summary labels and writes the nonzero shares back
 * to the current region as a 2-by-N float array. LoadState and SaveState keep the host window's
 * position in thousandths of the primary screen and its size in pixels.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using GlacialComponents.Controls;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Interop.OutputShared;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Interop.RegionManagement;
using Lornevia.CommonAndInterfaces.Interop.ScreenManagement;
using Lornevia.CommonAndInterfaces.Interop.SurveyManagement;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using ISpecies = Lornevia.CommonAndInterfaces.Interop.SurveyManagement.ISpecies;

namespace Lornevia.EchoSounderViews.SounderViewForms
{
	[ComVisible(true)]
	[ProgId("Lornevia.EchoSounderViews.SounderViewForms.InterpretationViewControl")]
	[Guid("419C2FCB-EC59-4041-923F-AE33A03321EB")]
	public partial class InterpretationControl : System.Windows.Forms.UserControl, ISurveyDatabaseChangeObserver, IObjectRunControl, IPersistState
	{
		/// <summary>
		/// Service references filled in by AcquireServices and set back to null by ReleaseServices.
		/// </summary>
		private ISurveyManager surveyManager;
		private ISurveyDatabaseManager databaseManager;
		/// <summary>
		/// Application prefix passed to ParameterProxySet.Subscribe when the parameter proxies are
		/// bound.
		/// </summary>
		private string serverApplicationPrefix = "Local";

		/// <summary>
		/// Parameter proxies are bound to their server paths in InitializeParameters, and their
		/// change events feed CurrentChannelChanged, HorizontalAxisChanged and RegionListChanged.
		/// </summary>
		private StringParameterProxy currentChannel = new StringParameterProxy();
		private IntParameterProxy horizontalAxis = new IntParameterProxy();
		private IntParameterProxy regionList = new IntParameterProxy();

		private GlacialList glacialList1;

		private IRegionManager regionManager;
		/// <summary>
		/// Region whose sA is being assigned. A null region argument to SetNewRegion keeps this
		/// value, so a refresh re-reads the same region.
		/// </summary>
		private IIntegrationRegion currentRegion;

		private IScreenManager screenManager;
		private IParameterServer parameterServer;

		private ParameterProxySet paramSet;

		private string channelID;
		/// <summary>
		/// Holds one SpeciesAssignmentInfo per species row. UpdateAssignmentSummary,
		/// SetAssignmentData, GetAssignmentData and ClearAssignment all walk it.
		/// </summary>
		ArrayList speciesAssignments = new ArrayList();
		/// <summary>
		/// Chooses how SetNewRegion formats the region's start and end. HorizontalAxisChanged
		/// updates it.
		/// </summary>
		enumViewAxis horizontalAxisEnum;
		/// <summary>
		/// totalSa is the region's total sA, read in SetNewRegion. assignedSa is the sum of all
		/// rows' absolute values, recomputed by UpdateAssignmentSummary. The row classes read both
		/// through their owner to limit how much can still be assigned.
		/// </summary>
		double totalSa;
		double assignedSa;

		/// <summary>
		/// One species row. The slider holds the share as a percent of totalSa, and absAssignment
		/// and the NumericUpDown hold the same share in absolute sA.
		/// </summary>
		class SpeciesAssignmentInfo
		{
			private ISpecies species;
			private GLItem item;
			private PercentSlider control;
			private InterpretationControl owner;
			private NumericUpDown edit;

			double absAssignment;
			int sortOrder;
			int speciesPurpose;
			/// <summary>
			/// Starts with no assignment. The list row and its controls exist only once Item is
			/// set.
			/// </summary>
			public SpeciesAssignmentInfo(ISpecies s, InterpretationControl o, int sp, int so)
			{
				this.species = s;
				this.owner = o;
				this.sortOrder = so;
				this.speciesPurpose = sp;
				absAssignment = 0.0;
			}

			// Properties ------------------------------------------
			public GLItem Item
			{
				get
				{
					return this.item;
				}
				// Builds the row's editors: purpose text in subitem 1, a percent slider in subitem
				// 2 and an absolute-value box in subitem 3. Both editors carry this object in Tag,
				// and any exception here is swallowed, which can leave the row without controls.
				set
				{
					try
					{
						this.item = value;

						control = new PercentSlider();

						control.Value = 0.0f;
						control.Tag = this;

						control.ValueChangedEvent += new PercentSlider.ValueChangedEventHandler(AssignmentChangedEventHandler);

						item.SubItems[2].Control = control;
						item.SubItems[2].BackColor = Color.LightGray;


						item.SubItems[1].Text = this.speciesPurpose.ToString();
						item.SubItems[1].BackColor = Color.LightGray;



						edit = new NumericUpDown();
						edit.Value = 0;
						// The upper bound is left open, so the remaining-sA check in
						// abs_ValueChanged is what limits larger entries.
						edit.Maximum = decimal.MaxValue;
						edit.Tag = this;
						edit.ValueChanged +=new EventHandler(abs_ValueChanged);


						item.SubItems[3].Control = this.edit;
						item.SubItems[3].BackColor = Color.LightGray;
					}
					catch(Exception)
					{
					}
				}
			}
			public int SortOrder
			{
				get
				{
					return this.sortOrder;
				}
				set
				{
					this.sortOrder = value;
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
					return this.species.CommonName;
				}
			}

			/// <summary>
			/// Setting a percent also derives the absolute value. For example, 25 with totalSa 800
			/// gives 800 * 25 / 100 = 200. On any exception the absolute value falls back to 0.
			/// </summary>
			public float relValue
			{
				get
				{
					return this.control.Value;
				}
				set
				{
					try
					{
						this.control.Value = value;
						
						this.absAssignment = this.owner.totalSa * value/100;
						this.edit.Value    = (decimal)this.absAssignment;

					}
					catch(Exception)
					{
						this.absAssignment = 0;
					}
				}
			}
			/// <summary>
			/// Setting an absolute value drives the slider in whole percents because of the int
			/// cast. For example, 333 of 1000 gives 33.3, which is truncated to 33.
			/// </summary>
			public double absValue
			{
				get
				{
					return this.absAssignment;
				}
				set
				{
					try
					{
						this.absAssignment   = value;

						this.edit.Value	     = (decimal)this.absAssignment;

						int relValue = (int) (this.absAssignment*100.0/this.owner.totalSa);

						this.control.Value   = relValue;
					}
					catch(Exception)
					{
					}
				}
			}
			public int SpeciesID
			{
				get
				{
					return this.species.SpeciesCode;
				}
			}

			/// <summary>
			/// Handles slider moves and caps any increase at the sA not yet assigned. Example:
			/// totalSa 1000, assignedSa 800, this row at 200, slider moved to 60%. The request is
			/// 600, a rise of 400, which exceeds the 200 left, so the row becomes 400 and the
			/// slider is reset to 40. Afterwards the owner recomputes totals and writes to the
			/// region, and on error the slider is zeroed.
			/// </summary>
			public void AssignmentChangedEventHandler(object sender, EventArgs args)
			{
				try
				{
					double assignment;
					assignment= this.owner.totalSa * this.control.Value/100;

					if(assignment > this.absAssignment && (assignment - this.absAssignment) > (this.owner.totalSa - this.owner.assignedSa))
					{
						this.absAssignment += (this.owner.totalSa - this.owner.assignedSa);
						float relVal = (float) (this.absAssignment*100.0/this.owner.totalSa);
						this.control.Value   = relVal;
					}
					else
					{
						this.absAssignment = this.owner.totalSa * this.control.Value/100;
					}
					this.edit.Value    = (decimal)this.absAssignment;
					this.owner.NotifyAssignmentChanged(this);
				}
				catch(Exception)
				{
					this.control.Value = 0.0f;
				}
			}

			private void abs_ValueChanged(object sender, EventArgs e)
			{
				try
				{
					// Only edits the user types react. Setting edit.Value from code (the relValue
					// and absValue setters) also raises ValueChanged, and without this check
					// those writes would re-enter here.
					if (!this.edit.ContainsFocus)
						return;

					// Applies the same cap as the slider handler, but to a typed absolute value.
					// After the check the slider is set from the absolute value.
					double value = (double)this.edit.Value;
					if(value > this.absAssignment && (value - this.absAssignment) > (this.owner.totalSa - this.owner.assignedSa))
					{
						this.absAssignment += (this.owner.totalSa - this.owner.assignedSa);
						this.edit.Value   = (decimal)this.absAssignment;
					}
					else
					{
						this.absAssignment = (double)this.edit.Value;
					}
					float relVal = (float) (this.absAssignment*100.0/this.owner.totalSa);
					this.control.Value   = relVal;
					this.owner.NotifyAssignmentChanged(this);
				}
				catch(Exception)
				{
				}
			}

		}





		/// <summary>
		/// Win32 calls that LoadState and SaveState use to find and place the window that hosts
		/// this control.
		/// </summary>
		[DllImport("user32.dll", CharSet=CharSet.Unicode)]
		public static extern IntPtr GetParent(IntPtr hWnd);

		[DllImport("user32.dll", CharSet=CharSet.Unicode)]
		public static extern bool SetWindowPos(
			IntPtr hWnd,           // window handle
			IntPtr hWndInsertAfter,// placement-order handle
			int x,                // horizontal position
			int y,                 // vertical position
			int cx,               // width
			int cy,                // height
			uint flag                // window-positioning flags
			);	

		[DllImport("user32.dll", CharSet=CharSet.Unicode)]
		public static extern bool ClientToScreen(
			IntPtr hWnd,           // window handle
			out Point point				// point in screen coordinates
			);	


		/// <summary>
		/// Notified in Stop when set.
		/// </summary>
		IFormOwner2 owner;

		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label labelTatalsA;
		private System.Windows.Forms.Label labelAssignedsA;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label labelAssignedsARel;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button buttonDown;
		private System.Windows.Forms.Button buttonUp;
		private System.Windows.Forms.Label labelBubbleCorrection;
		private System.Windows.Forms.Label label4;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private readonly System.ComponentModel.Container components = null;

		public InterpretationControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				components?.Dispose();
			}
			base.Dispose( disposing );
		}
        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InterpretationControl));
            GlacialComponents.Controls.GLColumn glColumn1 = new GlacialComponents.Controls.GLColumn();
            GlacialComponents.Controls.GLColumn glColumn2 = new GlacialComponents.Controls.GLColumn();
            GlacialComponents.Controls.GLColumn glColumn3 = new GlacialComponents.Controls.GLColumn();
            GlacialComponents.Controls.GLColumn glColumn4 = new GlacialComponents.Controls.GLColumn();
            this.glacialList1 = new GlacialComponents.Controls.GlacialList();
            this.buttonDown = new System.Windows.Forms.Button();
            this.buttonUp = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelBubbleCorrection = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.labelAssignedsARel = new System.Windows.Forms.Label();
            this.labelAssignedsA = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.labelTatalsA = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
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
            glColumn1.LastSortState = GlacialComponents.Controls.ColumnSortState.Ascending;
            glColumn1.Name = "Column1";
            glColumn1.Parent = this.glacialList1;
            glColumn1.Text = "Species";
            glColumn1.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            glColumn1.Width = 100;
            glColumn2.ActiveControlItems = ((System.Collections.ArrayList)(resources.GetObject("glColumn2.ActiveControlItems")));
            glColumn2.CheckBoxes = false;
            glColumn2.ImageIndex = -1;
            glColumn2.LastSortState = GlacialComponents.Controls.ColumnSortState.Ascending;
            glColumn2.Name = "Column1x";
            glColumn2.Parent = this.glacialList1;
            glColumn2.Text = "Purpose";
            glColumn2.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            glColumn2.Width = 50;
            glColumn3.ActiveControlItems = ((System.Collections.ArrayList)(resources.GetObject("glColumn3.ActiveControlItems")));
            glColumn3.CheckBoxes = false;
            glColumn3.ImageIndex = -1;
            glColumn3.LastSortState = GlacialComponents.Controls.ColumnSortState.Ascending;
            glColumn3.Name = "Column2";
            glColumn3.Parent = this.glacialList1;
            glColumn3.Text = "sA Assignment";
            glColumn3.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            glColumn3.Width = 240;
            glColumn4.ActiveControlItems = ((System.Collections.ArrayList)(resources.GetObject("glColumn4.ActiveControlItems")));
            glColumn4.CheckBoxes = false;
            glColumn4.ImageIndex = -1;
            glColumn4.LastSortState = GlacialComponents.Controls.ColumnSortState.Ascending;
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
            this.glacialList1.GridLines = GlacialComponents.Controls.GLGridLines.Both;
            this.glacialList1.GridLineStyle = GlacialComponents.Controls.GLGridLineStyles.Dotted;
            this.glacialList1.GridTypes = GlacialComponents.Controls.GLGridTypes.Columns;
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
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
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
            // InterpretationControl
            // 
            this.Controls.Add(this.glacialList1);
            this.Controls.Add(this.buttonDown);
            this.Controls.Add(this.buttonUp);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.groupBox1);
            this.Name = "InterpretationControl";
            resources.ApplyResources(this, "$this");
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
		/// <summary>
		/// Binds the three proxies to paths joined from EKText names with "/" and attaches their
		/// handlers. Subscribe is called only after that. TerminateParameters relies on paramSet
		/// created here.
		/// </summary>
		private void InitializeParameters(Object srv)
		{
			paramSet = new ParameterProxySet(srv);

			paramSet.Add(currentChannel.Initialize(EKText.SurveyManagerString + "/" + EKText.CurrentChannelString));
			paramSet.Add(horizontalAxis.Initialize(EKText.SurveyManagerString + "/" + EKText.HorizontalAxisString));
			paramSet.Add(regionList.Initialize(EKText.RegionManagerString + "/" + EKText.RegionListChangeString));

			currentChannel.ValueChangeEvent += new ValueChangeEventHandler(CurrentChannelChanged);
			horizontalAxis.ValueChangeEvent += new ValueChangeEventHandler(HorizontalAxisChanged);
			regionList.AttributeChangeEvent += new AttributeChangeEventHandler(RegionListChanged);

			paramSet.Subscribe(this.serverApplicationPrefix);
		}

		void TerminateParameters()
		{
			paramSet.Terminate();
		}

		// generate a string with the order of all items and their associated  speciescodes.
		// the string will look like:
		//7,1;2,2;4,3;...
		// the comma separates one itempair and the semi colon separates them.
		// for the first item the speciescode is 7 and the corresponding listindex is 1.
		string GenerateSortOrder()
		{
			// Stays null when there are no species rows, so callers then get null rather than an
			// empty string.
			string sortOrder = null;

			foreach(SpeciesAssignmentInfo info in speciesAssignments)
			{
				// The row's current position in the list, which changes when the up and down
				// buttons swap rows.
				int listIndex = this.glacialList1.Items.FindItemIndex(info.Item);
				int speciesid          = info.SpeciesID;
				string itemSortOrder   = speciesid.ToString() + "," + listIndex.ToString();

				if(sortOrder != null)
					sortOrder += ";";

				sortOrder += itemSortOrder;
			}

			return sortOrder;
		}



		/// <summary>
		/// Loads the region the region manager has selected, then shows its bubble correction.
		/// Without a region manager it only logs. A failed bubble correction read is logged and
		/// leaves 0.00 on screen. Any other exception is logged and rethrown as a COMException.
		/// </summary>
		private void Init()
		{
			object data = null;
			try
			{
				if(this.regionManager == null)
				{
					MsgLog.LogDebugMessage("InterpretationForm::Start - RegionManager not valid.");
					return;
				}

				this.regionManager.GetSelectedRegion(ref data);
				if(data != null)
				{
					SetNewRegion(data);
				}

				IParameterProvider provider = this.regionManager as IParameterProvider;
				if(provider != null)
				{
					double d = 0;
					try
					{ d = (double)provider.GetParameter(EKText.BubbleCorrectionString); }
					catch(Exception e1)
					{
						MsgLog.LogDebugMessage(string.Concat("InterpretationForm::Start - failed to get bubble correction, ", e1.Message));}
					this.labelBubbleCorrection.Text = d.ToString("f2");
				}

			}
			catch(Exception e)
			{
				MsgLog.LogDebugMessage(string.Concat("InterpretationForm::Start - Unexpected exception, ", e.Message));
				throw new System.Runtime.InteropServices.COMException("InterpretationForm::Start - Unexpected exception");
			}
		}


		/// <summary>
		/// Ignores removals. An empty channel id only skips the reload, and any other value
		/// retitles the control and reloads the current region's assignment.
		/// </summary>
		public void CurrentChannelChanged(object sender, ValueChangeEventArgs args)
		{
			if(args.changeType == ChangeType.Remove)
				return;

			this.channelID = args.parameterValue.ToString();

			if(this.channelID != null && this.channelID.Length > 0)
			{
				this.Text="Interpretation, " + this.channelID;

				GetAssignmentData();
			}
		}

		public void HorizontalAxisChanged(object sender, ValueChangeEventArgs args)
		{
			if(args.changeType == ChangeType.Remove)
				return;

			// The parameter arrives as text. Int32.Parse throws on a non-numeric value.
			this.horizontalAxisEnum = (enumViewAxis) Int32.Parse(args.parameterValue.ToString());

		}




		// rgionlist change notifications:
		public void RegionListChanged(object sender, AttributeChangeEventArgs args)
		{
			if(args.changeType == ChangeType.Remove)
				return;

			// The region change attribute switches regions only when it carries a different object
			// than currentRegion. "RegionsRefresh" passes null, which clears the rows and re-reads
			// the current region.
			if(args.attributeName == EKText.RegionChangeString && this.currentRegion != args.attributeValue)
			{	
				this.SetNewRegion(args.attributeValue);
			}
			if(args.attributeName == "RegionsRefresh")
			{
				this.SetNewRegion(null);
			}
		}

		private void NotifyAssignmentChanged(SpeciesAssignmentInfo species)
		{
			this.UpdateAssignmentSummary();
			this.SetAssignmentData();
		}


		/// <summary>
		/// Example: rows of 500 and 250 with totalSa 1000 show 750 and "75.0 %". When totalSa is
		/// zero the percent shows 0.0.
		/// </summary>
		private void UpdateAssignmentSummary()
		{
			// update the total assignment.
			this.assignedSa = 0.0;
			foreach(SpeciesAssignmentInfo info in this.speciesAssignments)
			{
				this.assignedSa += info.absValue;
			}
			this.labelAssignedsA.Text = this.assignedSa.ToString("f0");
			float relAssigned = 0.0f;
			if(this.totalSa != 0)
				relAssigned = (float) (this.assignedSa*100.0/this.totalSa);

			this.labelAssignedsARel.Text = relAssigned.ToString("f1") + " %";

		}
		/// <summary>
		/// Packs only rows with a nonzero percent into the front columns, as species id in row 0
		/// and percent in row 1. Unused trailing columns stay zero because the array is sized for
		/// every row. Nothing is written without a current region.
		/// </summary>
		void SetAssignmentData()
		{
			if(this.currentRegion == null)
				return;

			float[,] data = new System.Single[2, speciesAssignments.Count];
			int speciesCount = 0;
			foreach(SpeciesAssignmentInfo info in speciesAssignments)
			{
				if(info.relValue != 0.0f)
				{
					data[0,speciesCount] = info.SpeciesID;
					data[1,speciesCount] = info.relValue;
					speciesCount++;
				}
			}

			this.currentRegion.SpeciesAssignment = data;

		}

		/// <summary>
		/// Reads the region's 2-by-N array and copies each matching species' percent into its row
		/// through relValue. Rows with no match keep their value. If the read fails or the array is
		/// empty, only the summary is refreshed.
		/// </summary>
		void GetAssignmentData()
		{
			if(this.currentRegion == null)
				return;

			float[,] data = null;
			try
			{
				data = this.currentRegion.SpeciesAssignment as float[,];
			}
			catch(Exception)
			{
			}
			if(data != null && data.Length > 0)
			{
				foreach(SpeciesAssignmentInfo info in this.speciesAssignments)
				{
					// data.Length counts every element of the 2-by-N array, so half of it is N. A
					// 2x3 array has length 6 and gives 3 columns.
					for(int i = 0; i < (data.Length/2); i++)
					{
						int speciesid = (int) data[0,i];
						if(info.SpeciesID == speciesid)
						{
							info.relValue   = data[1,i];
							break;
						}
					}
				}
			}
			UpdateAssignmentSummary();

			// update the interpretation line
			try
			{
				// Writes the assignment back only when the region's editing-state flags lack the
				// excluded bit. Failures while reading the flags are swallowed.
				uint flags = (uint) (int) currentRegion.GetChannelData((uint)regionDataFields.IntRegion_EditingState,null);
				if(0 == (flags & (uint)EditIntStatusBits.RIDF_EXCLUDED)) // Region is valid
				{
					this.SetAssignmentData();
				}
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// Zeroes every row through relValue, which also zeroes its absolute value and edit box.
		/// </summary>
		private void ClearAssignment()
		{
			foreach(SpeciesAssignmentInfo info in this.speciesAssignments)
			{
				info.relValue = 0.0f;
			}
		}


		/// <summary>
		/// Clears all rows first, so a region change never shows the previous region's shares. It
		/// then reads the new total sA, builds a start and end description for the log and loads
		/// the stored assignment.
		/// </summary>
		private void SetNewRegion(object region)
		{
			ClearAssignment();

			if(region != null)
			{
				currentRegion = region as IIntegrationRegion;
			}

			if(this.currentRegion != null)
			{
				RegionType regionType = this.currentRegion.RegionType;
				double data = 0;
				currentRegion.GetSaValue(ref data,0,0,EchoIntegrationOutputConstants.SA_CATEGORY.TOTAL);
				this.totalSa = data;
				this.labelTatalsA.Text = this. totalSa.ToString("f0");
				double origVal1 = 0.0;
				double origVal2 = 0.0;

				object origStart = null;
				object origEnd = null;

				if(enumViewAxis.TIME != this.horizontalAxisEnum)
				{
					currentRegion.GetExtension((uint) enumViewAxis.TIME, ref origStart, ref origEnd, ref origVal1, ref origVal2);
					long ll = System.Convert.ToInt64( origStart);
					// FromFileTime takes 100-nanosecond units, so multiplying by 10000 treats the
					// stored value as milliseconds.
					DateTime stime = DateTime.FromFileTime(ll*10000);
					stime = TimeZone.CurrentTimeZone.ToLocalTime(stime);
				}

				currentRegion.GetExtension((uint) this.horizontalAxisEnum,ref origStart, ref origEnd, ref origVal1, ref origVal2);

				string startString = "";
				string endString   = "";
				// handle different axis modes
				switch(this.horizontalAxisEnum)
				{
					case enumViewAxis.TIME:
						if(origStart != null)
						{
							long ll = System.Convert.ToInt64( origStart);
							DateTime stime = DateTime.FromFileTime(ll*10000);
							stime = TimeZone.CurrentTimeZone.ToLocalTime(stime);
							startString = stime.ToLongDateString();
						}
						if(origEnd != null)
						{
							long ll = System.Convert.ToInt64( origEnd);
							DateTime etime = DateTime.FromFileTime(ll*10000);
							etime = TimeZone.CurrentTimeZone.ToLocalTime(etime);
							endString = etime.ToLongDateString();
						}
						break;
					case enumViewAxis.PING_INDEX:
					case enumViewAxis.ABSOLUTE_PING_NUMBER:
						if(origStart != null)
						{
							// Ping bounds are unboxed as uint and padded to four digits. For
							// example, 7 becomes "Ping0007".
							startString = "Ping" + ((uint)origStart).ToString("D4");
						}
						if(origEnd != null)
						{
							endString = "Ping" + ((uint)origEnd).ToString("D4");
						}
						break;
					case enumViewAxis.DISTANCE:
						if(origStart != null)
						{
							startString = ((double)origStart).ToString("f1") + " nmi";
						}
						if(origEnd != null)
						{
							endString = ((double)origEnd).ToString("f1") + " nmi";
						}
						break;
				}


				string regionString;

				switch(regionType)
				{
					case RegionType.LAYER:
						// For a layer, a null start means it is unbounded horizontally, and a
						// start without an end means it is still open.
						if(origStart != null)
						{
							if(origEnd == null)
								regionString = string.Format("Not closed region starting at {0}", startString);
							else
								regionString = string.Format("Closed layer from {0} to {1}", startString, endString);
						}
						else
						{
							regionString= "Infinite horizontal layer";						
						}
						break;
					case RegionType.SCHOOL_BOX:
						regionString = string.Format("School box from {0} to {1}", startString, endString);
						break;
					default:
						regionString= "Infinite horizontal layer";						
						break;
				}
				MsgLog.LogDebugMessage(regionString);

				GetAssignmentData();

				return;
			}

		}



		/// <summary>
		/// Moves the first selected row up one place by swapping it with its neighbour. The top row
		/// (index 0) stays put. The new order is then persisted.
		/// </summary>
		private void buttonUp_Click(object sender, System.EventArgs e)
		{
			if(this.glacialList1.SelectedItems.Count == 0)
				return;

			int index = this.glacialList1.Items.FindItemIndex((GLItem) this.glacialList1.SelectedItems[0]);

			if(index < 1)
				return;

			GLItem item = this.glacialList1.Items[index-1];
			this.glacialList1.Items[index-1] = this.glacialList1.Items[index];
			this.glacialList1.Items[index] = item;

			this.glacialList1.Refresh();

			this.PersistSortOrder(this.GenerateSortOrder());		

		}

		/// <summary>
		/// Uses the last selected row. With 5 rows, index 4 is greater than 3, so the bottom row
		/// stays put. Otherwise it swaps with the next row and the new order is persisted.
		/// </summary>
		private void buttonDown_Click(object sender, System.EventArgs e)
		{
			if(this.glacialList1.SelectedItems.Count == 0)
				return;

			int index = this.glacialList1.Items.FindItemIndex((GLItem) this.glacialList1.SelectedItems[this.glacialList1.SelectedItems.Count-1]);

			if(index > this.glacialList1.Items.Count - 2)
				return;

			GLItem item = this.glacialList1.Items[index+1];
			this.glacialList1.Items[index+1] = this.glacialList1.Items[index];
			this.glacialList1.Items[index] = item;

			this.glacialList1.Refresh();

			this.PersistSortOrder(this.GenerateSortOrder());		

		}
		#region ISurveyDatabaseChangeObserver Members

		/// <summary>
		/// Empties the list's rows before Initialize and Init run again.
		/// </summary>
		public void NotifyDatabaseChanged(long hint)
		{
			this.glacialList1.Items.Clear();
			Initialize();
			Init();
		}

		#endregion

		#region IObjectRunControl Members

		public void LoadConfiguration(object pUnkConfigManager)
		{
		}

		/// <summary>
		/// Looks up every service through the run context and registers as a database change
		/// observer when the database manager is an ISurveyDatabase. MsgLog is initialized only
		/// when a status sink is found. Exceptions are logged and rethrown as COMException.
		/// </summary>
		void IObjectRunControl.AcquireServices(object pUnkRunContext)
		{
			try
			{
				ServiceLocator srvLocator = new ServiceLocator(pUnkRunContext);
				surveyManager  = srvLocator.LocateService(typeof(ISurveyManager)) as ISurveyManager;
				databaseManager = srvLocator.LocateService(typeof(ISurveyDatabaseManager)) as ISurveyDatabaseManager;
				parameterServer   = srvLocator.LocateService(typeof(IParameterServer)) as IParameterServer;
				screenManager	= srvLocator.LocateService(typeof(IScreenManager)) as IScreenManager;
				regionManager	= srvLocator.LocateService(typeof(IRegionManager)) as IRegionManager;


				Lornevia.CommonAndInterfaces.ManagedInterfaces.ISurveyDatabase database = this.databaseManager as Lornevia.CommonAndInterfaces.ManagedInterfaces.ISurveyDatabase;
				if(database != null)
					database.AddDatabaseChangeObserver(this, 0);	// 0 Nofify change in child nodes.

				object statusSink = srvLocator.LocateService(typeof(IStatusMessageSink3));

				if(statusSink != null)
				{
					MsgLog.Initialize(statusSink);
					MsgLog.LogDebugMessage("InterpretationForm.AcquireServices");
				}
			}
			catch(Exception e)
			{
				MsgLog.LogDebugMessage("InterpretationForm::AcquireServices - Unexpected exception, " + e.Message);
				throw new System.Runtime.InteropServices.COMException("InterpretationForm::AcquireServices - Unexpected exception");
			}
		}

		/// <summary>
		/// Parameters are subscribed before Initialize and Init run, and failures are reported to
		/// the host as COMException.
		/// </summary>
		void IObjectRunControl.Start()
		{
			try
			{
				// initialize parameterProxy wrappers:
				InitializeParameters( parameterServer);

				Initialize();
				// local init.
				Init();
			}
			catch(Exception e)
			{
				MsgLog.LogDebugMessage("InterpretationForm::Start - Unexpected exception, " + e.Message);
				throw new System.Runtime.InteropServices.COMException("InterpretationForm::Start - Unexpected exception");
			}
		}


		/// <summary>
		/// Notifies the owner form, ends the parameter subscriptions and removes the database
		/// observer. Errors are rethrown as COMException.
		/// </summary>
		void IObjectRunControl.Stop()
		{
			try
			{
				if(this.owner != null)
				{
					owner.NotifyFormClosed(this);
				}

				TerminateParameters();

				ISurveyDatabase database = this.databaseManager as ISurveyDatabase;
				if(database != null)
					database.RemoveDatabaseChangeObserver(this);
			}
			catch(Exception e)
			{
				MsgLog.LogDebugMessage("InterpretationForm::Stop - Unexpected exception, " + e.Message);
				throw new System.Runtime.InteropServices.COMException("InterpretationForm::Stop - Unexpected exception");
			}
		}

		/// <summary>
		/// Only drops references, so Stop has to run first for the subscriptions and observer to be
		/// undone.
		/// </summary>
		void IObjectRunControl.ReleaseServices()
		{

			try
			{
				surveyManager = null;
				databaseManager = null;
				parameterServer = null;
				screenManager = null;
				regionManager   = null;
				this.currentRegion = null;
				this.owner   = null;
			}
			catch(Exception e)
			{
				MsgLog.LogDebugMessage("InterpretationForm::ReleaseServices - Unexpected exception, " + e.Message);
				throw new System.Runtime.InteropServices.COMException("InterpretationForm::ReleaseServices - Unexpected exception");
			}

		}
		#endregion

		#region IPersistState Members
		// Notes:
		// All IPersistState methods has an appliction prefix indetifing the appliction that is assosiated with the application.
		// Structured storage is "Context" sensitive.
		// At the IUnknown pointer there is one of the objects:
		//	IStructuredParameterStorage		- C++ interface
		//	IStructuredParameterStorage2	- C++ interface
		//	IParameterStorage				- Managed class
		//  IContextState					- Managed class
		// Depending on the message the apropriate class is handed out to the object.

		public void LoadState(object pUnkStateContext, bool bPartialLoad, object pIUnkClientsEnum)
		{
			try
			{
                ParamStg parameterStore = new ParamStg(pUnkStateContext);

                if (parameterStore != null)
                {
                    if (bPartialLoad)
                    {
                        // Stored left and top are in thousandths of the primary screen, while
                        // width and height are pixels. The defaults apply when a key is absent.
                        int width = parameterStore.GetLongValue("width", 500);
                        int height = parameterStore.GetLongValue("heigth", 267);
                        int left = parameterStore.GetLongValue("left", 100);
                        int top = parameterStore.GetLongValue("top", 400);
                        // move it
                        int pwidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
                        int pheigth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;

                        // Clamps to 0..980 and scales to pixels. Example: top 400 on a 1080-pixel
                        // screen gives 401 * 1080 / 1000 = 433.
                        if (top > 980)
                            top = 980;
                        if (top < 0)
                            top = 0;
                        top = (top + 1) * pheigth / 1000;
                        if (left > 980)
                            left = 980;
                        if (left < 0)
                            left = 0;
                        left = (left + 1) * pwidth / 1000;
                        // Walks up from the control to its parent, the form and the form's parent.
                        // The screen origin of the last one's client area is subtracted so the
                        // screen position becomes relative to that parent.
                        IntPtr w = InterpretationControl.GetParent(this.Handle);
                        IntPtr form = InterpretationControl.GetParent(w);
                        IntPtr parent = InterpretationControl.GetParent(form);
                        Point pt = new Point(0, 0);
                        if (parent != IntPtr.Zero)
                            InterpretationControl.ClientToScreen(parent, out pt);

                        if (form != IntPtr.Zero)
                            InterpretationControl.SetWindowPos(form, IntPtr.Zero, left - pt.X, top - pt.Y, width, height, 0x0004);
                    }
                }
            }
            catch (Exception e)
            {
                System.Text.StringBuilder message = new System.Text.StringBuilder("InterpretationControl: LoadState caught execption: ");
                message.Append(e);
                MsgLog.LogDebugMessage(message.ToString());
            }
		}
		/// <summary>
		/// Saves only on partial saves and only when the context is an
		/// IStructuredParameterStorage2. Errors are logged rather than thrown.
		/// </summary>
		public void SaveState(object pUnkStateContext, bool bPartialSave, object pIUnkClientsEnum)
		{

            try
            {
                CommonAndInterfaces.InteropInterfaces.IStructuredParameterStorage2 parameterStore = pUnkStateContext as
                    CommonAndInterfaces.InteropInterfaces.IStructuredParameterStorage2;
                if (parameterStore != null)
                {
                    if (bPartialSave)
                    {
                        IntPtr w = InterpretationControl.GetParent(this.Handle);
                        IntPtr form = InterpretationControl.GetParent(w);
                        if (form != IntPtr.Zero)
                        {
                            Rectangle rect = new Rectangle(0, 0, 0, 0);

                            rect = Win32Util.GetWindowRect(form);
                            // A host window 24 pixels tall or less is not saved.
                            if (rect.Height <= 24)
                                return;
                            // Positions past 980 thousandths are not saved, matching the clamp in
                            // LoadState. Example: left 1900 on a 1920-pixel screen is 989.
                            if (rect.Left * 1000 / System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width > 980 ||
                                rect.Top * 1000 / System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height > 980)
                                return;

                            parameterStore.SetLongValue("left", rect.Left * 1000 / System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width);
                            parameterStore.SetLongValue("top", rect.Top * 1000 / System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height);
                            parameterStore.SetLongValue("width", rect.Width);
                            parameterStore.SetLongValue("heigth", rect.Height);
                        }
                        else
                        {
                            // Without a parent form, the control's own size and screen position
                            // are stored with fixed offsets added to the size and subtracted from
                            // the position.
                            parameterStore.SetLongValue("width", this.Bounds.Size.Width + 12);
                            parameterStore.SetLongValue("heigth", this.Bounds.Size.Height + 31);
                            Point pt = this.PointToScreen(new Point(0, 0));
                            parameterStore.SetLongValue("left", (pt.X - 6) * 1000 / System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width);
                            parameterStore.SetLongValue("top", (pt.Y - 25) * 1000 / System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                System.Text.StringBuilder message = new System.Text.StringBuilder("InterpretationControl: SaveState caught execption: ");
                message.Append(e);
                MsgLog.LogDebugMessage(message.ToString());
            }
		}

		#endregion

	}
}
