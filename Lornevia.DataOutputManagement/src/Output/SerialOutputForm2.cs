/*
 * Edits a variable-length list of serial or LAN output lines, one row per line in a GlacialList,
 * each row holding port, setup button, telegram, talker ID and channel controls inside an
 * OutputSetupInfo. AcquireServices binds four list-level proxies (supported telegrams, channels,
 * available ports and the semicolon-separated line ID list) and polls them; their change handlers
 * cache the lists and push them to every row. When the line ID list arrives, AvailableLineOutputs
 * rebuilds all rows and a second proxy set with four parameters per line, whose change events are
 * routed back to the rows through LineOutputParameterChanged. Row edits write into the bound
 * proxies and enable Apply, and AcceptChanges calls AcceptChanges on both proxy sets. Add and
 * Remove edit the line ID list and the per-line proxy set together with the rows.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using GlacialComponents.Controls;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.SensorIoManagement.PortSetup;

namespace Lornevia.DataOutputManagement.Output
{
    /// <summary>
    /// Summary description for SerialOutputForm.
    /// </summary>
    [System.Runtime.InteropServices.Guid("B73130A0-03B4-4ee8-8CFD-3ACBA566F73A")]
    [System.Runtime.InteropServices.ProgId("Lornevia.Output.SerialOutputForm")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class SerialOutputForm2 : BaseForm
    {
        #region Private class to define line outputs

        /// <summary>
        /// String proxy tagged with the output line it belongs to and which of the four row fields
        /// it carries, so a single handler can route any per-line value to the right row and
        /// control.
        /// </summary>
        private class LineOutputParameter : StringParameterProxy
        {
            /// <summary>
            /// Compared with the row's item text in OutputSetupInfo.LineOutputParameterChanged; a
            /// parameter is applied only to the row whose text equals this ID.
            /// </summary>
            public string OutputNo;
            /// <summary>
            /// Selects which control the value drives: "Port", "TalkerID", or the channel or
            /// telegram format constants from EKText.
            /// </summary>
            public string parameterName;
        }
        #endregion

        /// <summary>
        /// Holds one OutputSetupInfo per row; list-wide updates fan out through it, so it is
        /// cleared and filled together with glacialList1.Items.
        /// </summary>
        private readonly ArrayList transmitObjects = new ArrayList();

        #region Class that defines a line on the output form
        /// <summary>
        /// Owns the embedded controls of one list row and the four proxies bound to it. SubItems
        /// indexes 0 to 4 must match the column order built in InitializeComponent: port, setup
        /// button, telegram, talker ID, channel.
        /// </summary>
        private class OutputSetupInfo
        {
            private readonly GLItem item;
            private readonly ComboBox comboBoxPortSelection;
            private readonly ComboBox comboBoxChannel;
            private readonly ComboBox comboBoxTelegram;
            private readonly Button buttonSetup;
            private readonly TextBox textBoxTalkerId;
            private readonly SerialOutputForm2 owner;
            private string[] channelList;
            private string[] availablePortsList;
            /// <summary>
            /// These stay null until LineOutputParameterChanged hands this row a matching
            /// parameter, so every handler checks for null before writing a value back.
            /// </summary>
            private LineOutputParameter selPort;
            private LineOutputParameter selChannel;
            private LineOutputParameter selTelegram;
            private LineOutputParameter selTalkerId;

            public OutputSetupInfo(GLItem i, SerialOutputForm2 o, int speciesPurpose)
            {
                item = i;
                owner = o;

                // Port selection
                comboBoxPortSelection = new ComboBox();
                // "None" sits at index 0 in every combo box and is the choice that disables the
                // rest of the row; the real entries are filled in later by AvailablePortsChanged,
                // SupportedTelegrams and ChannelsChanged.
                comboBoxPortSelection.Items.AddRange(new object[] { "None" });
                comboBoxPortSelection.Tag = this;
                comboBoxPortSelection.SelectedIndexChanged += comboBoxDepthPort_SelectedIndexChanged;
                comboBoxPortSelection.Click += comboBoxDepthPort_Click;
                item.SubItems[0].Control = comboBoxPortSelection;
                item.SubItems[0].BackColor = Color.LightGray;

                buttonSetup = new Button();
                buttonSetup.Text = "Setup";
                buttonSetup.Click += buttonSetup_Click;
                item.SubItems[1].Control = buttonSetup;
                buttonSetup.BackColor = Color.LightGray;
                item.SubItems[1].BackColor = Color.Gray;

                comboBoxTelegram = new ComboBox();
                comboBoxTelegram.Items.AddRange(new object[] { "None" });
                comboBoxTelegram.Tag = this;
                comboBoxTelegram.SelectedIndexChanged += comboBoxTelegram_SelectedIndexChanged;
                comboBoxTelegram.Click += comboBoxTelegram_Click;
                item.SubItems[2].Control = comboBoxTelegram;
                item.SubItems[2].BackColor = Color.LightGray;

                // TalkerID
                textBoxTalkerId = new TextBox();
                textBoxTalkerId.Tag = this;
                textBoxTalkerId.Click += textBoxTalkerId_Click;
                textBoxTalkerId.TextChanged += textBoxTalkerId_TextChanged;
                textBoxTalkerId.LostFocus += textBoxTalkerId_LostFocus;
                item.SubItems[3].Control = textBoxTalkerId;
                item.SubItems[3].BackColor = Color.LightGray;

                comboBoxChannel = new ComboBox();
                comboBoxChannel.Items.AddRange(new object[] { "None" });
                comboBoxChannel.Tag = this;
                comboBoxChannel.SelectedIndexChanged += comboBoxChannel_SelectedIndexChanged;
                comboBoxChannel.Click += comboBoxChannel_Click;

                item.SubItems[4].Control = comboBoxChannel;
                item.SubItems[4].BackColor = Color.LightGray;

                // Lets the row recolor its controls through SetFocus whenever the list item
                // reports a change.
                item.ChangedEvent += item_ChangedEvent;
                // The back link that buttonRemove_Click uses to find and remove this object from
                // transmitObjects.
                item.UserObject = this;
            }

            #region Comboboxes update
            /// <summary>
            /// Index 0 ("None") disables telegram, channel, talker ID and setup. Talker ID stays
            /// enabled only when a telegram is selected and its text is exactly three characters
            /// long. The -1 check comes first so SelectedItem is never dereferenced when no
            /// telegram is selected.
            /// </summary>
            void comboBoxDepthPort_SelectedIndexChanged(object sender, EventArgs e)
            {
                comboBoxChannel.Enabled = comboBoxPortSelection.SelectedIndex != 0;
                comboBoxTelegram.Enabled = comboBoxPortSelection.SelectedIndex != 0;
                textBoxTalkerId.Enabled = comboBoxPortSelection.SelectedIndex != 0;
                if (textBoxTalkerId.Enabled && comboBoxTelegram.SelectedIndex == -1)
                {
                    textBoxTalkerId.Enabled = false;
                }
                else if (textBoxTalkerId.Enabled && comboBoxTelegram.SelectedItem.ToString().Length != 3)
                {
                    textBoxTalkerId.Enabled = false;
                }
                buttonSetup.Enabled = comboBoxPortSelection.SelectedIndex != 0;
                if (selPort != null)
                {
                    // Without a bound proxy the choice changes only the screen, but Apply is still
                    // enabled below.
                    selPort.SetValue((string)comboBoxPortSelection.SelectedItem);
                }
                owner.NotifyConfigurationChanged(this);
            }

            /// <summary>
            /// Clicks that arrive while the drop-down list is open do not reselect the row; other
            /// clicks make this row the selected one.
            /// </summary>
            void comboBoxDepthPort_Click(object sender, EventArgs e)
            {
                if (comboBoxPortSelection.DroppedDown)
                {
                    return;
                }
                ActivateInfo();
            }

            void comboBoxTelegram_Click(object sender, EventArgs e)
            {
                if (comboBoxTelegram.DroppedDown)
                {
                    return;
                }
                ActivateInfo();
            }

void textBoxTalkerId_Click(object sender, EventArgs e)
            {
                ActivateInfo();
            }

            void comboBoxChannel_Click(object sender, EventArgs e)
            {
                if (comboBoxChannel.DroppedDown)
                {
                    return;
                }
                ActivateInfo();
            }

            /// <summary>
            /// Deselects every item of the parent list and then selects this one, so clicking any
            /// embedded control gives a single selected row whatever the list's own selection state
            /// was.
            /// </summary>
            public void ActivateInfo()
            {
                if (item.Parent.Items.Count > 0)
                {
                    foreach (GLItem i in item.Parent.Items)
                    {
                        i.Selected = false;
                    }
                }
                item.Selected = true;
                item.Parent.Refresh();
            }

            /// <summary>
            /// Uses the same DarkBlue on White pair that InitializeComponent sets as the list's
            /// selection colors, so the embedded controls look like part of the highlighted row.
            /// </summary>
            public void SetFocus(bool focus)
            {
                if (focus)
                {
                    comboBoxTelegram.ForeColor = Color.White;
                    comboBoxTelegram.BackColor = Color.DarkBlue;

                    comboBoxChannel.ForeColor = Color.White;
                    comboBoxChannel.BackColor = Color.DarkBlue;

                    comboBoxPortSelection.ForeColor = Color.White;
                    comboBoxPortSelection.BackColor = Color.DarkBlue;

                    textBoxTalkerId.ForeColor = Color.White;
                    textBoxTalkerId.BackColor = Color.DarkBlue;
                }
                else
                {
                    comboBoxTelegram.ForeColor = Color.Black;
                    comboBoxTelegram.BackColor = Color.White;

                    comboBoxChannel.ForeColor = Color.Black;
                    comboBoxChannel.BackColor = Color.White;

                    comboBoxPortSelection.ForeColor = Color.Black;
                    comboBoxPortSelection.BackColor = Color.White;

                    textBoxTalkerId.ForeColor = Color.Black;
                    textBoxTalkerId.BackColor = Color.White;
                }
            }
            #endregion

            #region Event and button handling
            
            void item_ChangedEvent(object source, ChangedEventArgs e)
            {
                SetFocus(item.Selected);
            } 
            
            /// <summary>
            /// Builds the output path as output manager / depth output / row ID / and passes it,
            /// with the row's current port value, to the owner, which picks a dialog from the port
            /// name prefix.
            /// </summary>
            void buttonSetup_Click(object sender, EventArgs e)
            {
                ActivateInfo();

                string outputString = EKText.SounderOutputManagerString + "/" + EKText.DepthOutputString + "/" + item.Text + "/";
                owner.PortSetupForm(selPort.GetValue(), outputString);
            }
            #endregion

            /// <summary>
            /// Applies the same three-character telegram rule for the talker ID box as the port
            /// handler.
            /// </summary>
            void comboBoxTelegram_SelectedIndexChanged(object sender, EventArgs e)
            {
                if (selTelegram != null)
                {
                    selTelegram.SetValue((string)comboBoxTelegram.SelectedItem);
                    textBoxTalkerId.Enabled = selTelegram.GetValue().ToString().Length == 3;
                }
                owner.NotifyConfigurationChanged(this);

            }

            /// <summary>
            /// Only a two-character entry is stored and reported as a change; typing "G" does
            /// nothing, and the proxy is written once "GP" is complete.
            /// </summary>
            void textBoxTalkerId_TextChanged(object sender, EventArgs e)
            {
                if (textBoxTalkerId.Text.Length == 2)
                {
                    if (selTalkerId != null)
                    {
                        selTalkerId.SetValue(textBoxTalkerId.Text);
                    }
                    owner.NotifyConfigurationChanged(this);
                }
            }

            /// <summary>
            /// When the box loses focus holding a partial or overlong entry, the last stored talker
            /// ID is put back so the text never differs from the stored value.
            /// </summary>
            void textBoxTalkerId_LostFocus(object sender, EventArgs e)
            {
                if (textBoxTalkerId.Text.Length != 2 && selTalkerId != null)
                {
                    textBoxTalkerId.Text = selTalkerId.GetValue();
                }
            }

            /// <summary>
            /// Rebuilds the channel list with "None" first; a null list leaves the current items in
            /// place. The stored channel is reselected only when its text is longer than five
            /// characters; FindString returns the first item starting with that text, or -1, which
            /// leaves nothing selected. Any exception is logged and the row keeps whatever was
            /// filled so far.
            /// </summary>
            public void ChannelsChanged(string[] newChannelList)
            {
                try
                {
                    channelList = newChannelList;
                    if (channelList != null)
                    {
                        comboBoxChannel.Items.Clear();
                        comboBoxChannel.Items.Add("None");
                        foreach (string s in channelList)
                        {
                            comboBoxChannel.Items.Add(s);
                        }
                    }
                    if (selChannel != null)
                    {
                        string value = selChannel.GetValue();
                        if (value != null && value.Length > 5)
                        {
                            comboBoxChannel.SelectedIndex = comboBoxChannel.FindString(value);
                        }
                    }
                }
                catch (Exception e)
                {
                    MsgLog.LogDebugMessage("SounderSerialOutput failed to read channel. " + e.Message);
                }
            }

            /// <summary>
            /// Same rebuild as for channels, with "None" first and a null list ignored, but no
            /// stored port is reselected here; LineOutputParameterChanged does that.
            /// </summary>
            public void AvailablePortsChanged(string[] newPortList)
            {
                availablePortsList = newPortList;
                if (availablePortsList != null)
                {
                    comboBoxPortSelection.Items.Clear();
                    comboBoxPortSelection.Items.Add("None");
                    foreach (string s in availablePortsList)
                    {
                        comboBoxPortSelection.Items.Add(s);
                    }
                }
            }

            /// <summary>
            /// Refills the telegram list with "None" first; the owner replays the per-line
            /// parameters afterwards so the stored telegram is selected again.
            /// </summary>
            public void SupportedTelegrams(string[] telegramList)
            {
                if (telegramList!=null)
                {
                    comboBoxTelegram.Items.Clear();
                    comboBoxTelegram.Items.Add("None");
                    foreach (var s in telegramList)
                    {
                        comboBoxTelegram.Items.Add(s);                        
                    }
                }   
            }

            /// <summary>
            /// Every row is offered every per-line parameter and keeps only those whose OutputNo
            /// equals its own ID. For port and channel, selection is set only once the list holds
            /// more than "None"; an unmatched stored value falls back to index 0. For example, a
            /// stored "Serial2" with items None, Serial1, Lan1 gives -1 and selects "None". Setting
            /// SelectedIndex raises the combo's SelectedIndexChanged handler, which writes the
            /// selected text back into the proxy and enables Apply.
            /// </summary>
            public void LineOutputParameterChanged(LineOutputParameter lop)
            {
                try
                {
                    if (lop.OutputNo != item.Text)
                    {
                        return;
                    }
                    if (lop.parameterName == "Port")
                    {
                        selPort = lop;
                        ComboBox cb = ((ComboBox)item.SubItems[0].Control);
                        int index = cb.FindString(lop.GetValue());
                        if (cb.Items.Count > 1)
                        {
                            if (index == -1)
                            {
                                index = 0;
                            }
                            cb.SelectedIndex = index;
                        }
                    }
                    else if (lop.parameterName == EKText.ChannelIDString)
                    {
                        selChannel = lop;
                        ComboBox cb = ((ComboBox)item.SubItems[4].Control);
                        int index = cb.FindString(lop.GetValue());
                        if (cb.Items.Count > 1)
                        {
                            if (index == -1)
                            {
                                index = 0;
                            }
                            cb.SelectedIndex = index;
                        }
                    }
                    else if (lop.parameterName == EKText.DepthTelegramFormatString)
                    {
                        // The telegram box is set even when it holds only "None", falling back to
                        // index 0 for unknown values.
                        selTelegram = lop;
                        int index = comboBoxTelegram.FindString(lop.GetValue());
                        if (index == -1)
                        {
                            index = 0;
                        }
                        comboBoxTelegram.SelectedIndex = index;
                    }
                    else if (lop.parameterName == "TalkerID")
                    {
                        selTalkerId = lop;
                        textBoxTalkerId.Text = selTalkerId.GetValue();
                    }
                }
                catch (Exception e)
                {
                    MsgLog.LogDebugMessage("SounderSerialOutput failed to update current data. " + e.Message);
                }
            }
            /// <summary>
            /// Stores the chosen channel text in the bound proxy, if any, and enables Apply.
            /// </summary>
            void comboBoxChannel_SelectedIndexChanged(object sender, EventArgs e)
            {
                if (selChannel != null)
                {
                    selChannel.SetValue((string)comboBoxChannel.SelectedItem);
                }
                owner.NotifyConfigurationChanged(this);
            }
        }
        #endregion


        private GlacialList glacialList1;
        /// <summary>
        /// Comma-separated port names, split in AvailablePortsChanged.
        /// </summary>
        private readonly StringParameterProxy availablePorts = new StringParameterProxy();
        /// <summary>
        /// Its value is cast to string[] in ChannelsChanged.
        /// </summary>
        private readonly ParameterProxy channels = new ParameterProxy();

        /// <summary>
        /// Semicolon-separated line IDs, for example "00;01"; each ID becomes one row and four
        /// per-line parameters.
        /// </summary>
        private readonly StringParameterProxy lineOutputs = new StringParameterProxy();
        /// <summary>
        /// Semicolon-separated telegram names, split in SupportedTelegramsReceived.
        /// </summary>
        private readonly StringParameterProxy supportedTelegrams = new StringParameterProxy();
        private const string AvailablePortsString = "AvailablePorts";
        private const string ProtocolString = "Protocol";


        /// <summary>
        /// Holds the four list-level proxies; only its changes drive the Apply button in
        /// ParameterSetStateChanged.
        /// </summary>
        private ParameterProxySet paramSet;
        /// <summary>
        /// Holds four proxies per row; it is replaced whenever a full line ID list arrives, and it
        /// is null until AvailableLineOutputs first runs.
        /// </summary>
        private ParameterProxySet paramSetLineOutputData;


        /// <summary>
        /// Cached so that rows created later by a list rebuild or by Add start with the latest
        /// lists.
        /// </summary>
        private string[] availablePortsList;
        private string[] availableChannelList;
        private string[] supportedTelegramList;

        /// <summary>
        /// Passed to PollValues, used as DataSource for new per-line parameters and passed to the
        /// port setup dialogs.
        /// </summary>
        private string serverApplicationPrefix = "Local";

        private Button buttonAdd;
        private Button buttonRemove;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public SerialOutputForm2()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Help lookup key for this form.
            HelpId = "SerialOutputForm2";
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SerialOutputForm2));
            GlacialComponents.Controls.GLColumn glColumn1 = new GlacialComponents.Controls.GLColumn();
            GlacialComponents.Controls.GLColumn glColumn2 = new GlacialComponents.Controls.GLColumn();
            GlacialComponents.Controls.GLColumn glColumn3 = new GlacialComponents.Controls.GLColumn();
            GlacialComponents.Controls.GLColumn glColumn4 = new GlacialComponents.Controls.GLColumn();
            GlacialComponents.Controls.GLColumn glColumn5 = new GlacialComponents.Controls.GLColumn();
            this.glacialList1 = new GlacialComponents.Controls.GlacialList();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonRemove = new System.Windows.Forms.Button();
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
            glColumn1.LastSortState = GlacialComponents.Controls.ColumnSortState.Descending;
            glColumn1.Name = "Column1";
            glColumn1.Parent = this.glacialList1;
            glColumn1.Text = "Port";
            glColumn1.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            glColumn1.Width = 120;
            // 
            // glColumn2
            // 
            glColumn2.ActiveControlItems = ((System.Collections.ArrayList)(resources.GetObject("glColumn2.ActiveControlItems")));
            glColumn2.CheckBoxes = false;
            glColumn2.ImageIndex = -1;
            glColumn2.LastSortState = GlacialComponents.Controls.ColumnSortState.Descending;
            glColumn2.Name = "Column1x";
            glColumn2.Parent = this.glacialList1;
            glColumn2.Text = "";
            glColumn2.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            glColumn2.Width = 70;
            // 
            // glColumn3
            // 
            glColumn3.ActiveControlItems = ((System.Collections.ArrayList)(resources.GetObject("glColumn3.ActiveControlItems")));
            glColumn3.CheckBoxes = false;
            glColumn3.ImageIndex = -1;
            glColumn3.LastSortState = GlacialComponents.Controls.ColumnSortState.Descending;
            glColumn3.Name = "Column2";
            glColumn3.Parent = this.glacialList1;
            glColumn3.Text = "Telegram";
            glColumn3.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            glColumn3.Width = 120;
            // 
            // glColumn4
            // 
            glColumn4.ActiveControlItems = ((System.Collections.ArrayList)(resources.GetObject("glColumn4.ActiveControlItems")));
            glColumn4.CheckBoxes = false;
            glColumn4.ImageIndex = -1;
            glColumn4.LastSortState = GlacialComponents.Controls.ColumnSortState.Descending;
            glColumn4.Name = "Column3";
            glColumn4.Parent = this.glacialList1;
            glColumn4.Text = "Talker ID";
            glColumn4.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            glColumn4.Width = 80;
            // 
            // glColumn5
            // 
            glColumn5.ActiveControlItems = ((System.Collections.ArrayList)(resources.GetObject("glColumn5.ActiveControlItems")));
            glColumn5.CheckBoxes = false;
            glColumn5.ImageIndex = -1;
            glColumn5.LastSortState = GlacialComponents.Controls.ColumnSortState.Descending;
            glColumn5.Name = "Column4";
            glColumn5.Parent = this.glacialList1;
            glColumn5.Text = "Channel";
            glColumn5.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            glColumn5.Width = 200;
            this.glacialList1.Columns.AddRange(new GlacialComponents.Controls.GLColumn[] {
            glColumn1,
            glColumn2,
            glColumn3,
            glColumn4,
            glColumn5});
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
            this.glacialList1.MaxHeight = 20;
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
            // buttonAdd
            // 
            resources.ApplyResources(this.buttonAdd, "buttonAdd");
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // buttonRemove
            // 
            resources.ApplyResources(this.buttonRemove, "buttonRemove");
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
            // 
            // SerialOutputForm2
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.buttonRemove);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.glacialList1);
            this.Name = "SerialOutputForm2";
            this.Controls.SetChildIndex(this.ButtonHelp, 0);
            this.Controls.SetChildIndex(this.ButtonCancel, 0);
            this.Controls.SetChildIndex(this.ButtonApply, 0);
            this.Controls.SetChildIndex(this.ButtonOk, 0);
            this.Controls.SetChildIndex(this.glacialList1, 0);
            this.Controls.SetChildIndex(this.buttonAdd, 0);
            this.Controls.SetChildIndex(this.buttonRemove, 0);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Proxies are initialized and added first, handlers attached next, and polling started
        /// last, so values that arrive after polling reach the handlers. Apply is disabled after
        /// polling is started. Any exception is logged and the form stays open with empty lists.
        /// </summary>
        protected override void AcquireServices(ServiceLocator loc, object[] parameters)
        {
            try
            {
                paramSet = new ParameterProxySet(ParameterServer);
                paramSet.Add(supportedTelegrams.Initialize(EKText.SounderOutputManagerString + "/" + EKText.DepthOutputString + "/" + "SupportedTelegrams"));
                paramSet.Add(channels.Initialize(EKText.TransceiverMgrString + "/" + EKText.ChannelsString));
                paramSet.Add(availablePorts.Initialize(EKText.SensorIOControlString + "/" + EKText.PortProviderString + "/" + AvailablePortsString));
                paramSet.Add(lineOutputs.Initialize(EKText.SounderOutputManagerString + "/" + EKText.DepthOutputString + "/" + "LineOutputs"));
                paramSet.StateChanged += ParameterSetStateChanged;

                lineOutputs.ParentForm = this;
                availablePorts.ValueChangeEvent += AvailablePortsChanged;
                channels.ValueChangeEvent += ChannelsChanged;
                lineOutputs.ValueChangeEvent += AvailableLineOutputs;
                supportedTelegrams.ValueChangeEvent += SupportedTelegramsReceived;

                paramSet.PollValues(serverApplicationPrefix);
                ButtonApply.Enabled = false;
            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage("SounderSerialOutput failed to get current data. " + e.Message);
            }
        }

        protected override void ReleaseServices()
        {
            // Undoes the ParentForm assignment made in AcquireServices.
            lineOutputs.ParentForm = null;
        }

        protected override bool AcceptChanges()
        {
            // Calls AcceptChanges on the list-level set, then on the per-line set when one exists.
            paramSet.AcceptChanges();
            if (paramSetLineOutputData != null)
            {
                paramSetLineOutputData.AcceptChanges();
            }
            return false;
        }

        /// <summary>
        /// Caches the channel array for later rows and pushes it to each current row; a value that
        /// is not a string array throws and is only logged.
        /// </summary>
        public void ChannelsChanged(object sender, ValueChangeEventArgs args)
        {
            try
            {
                availableChannelList = (string[])args.parameterValue;
                foreach (OutputSetupInfo setup in transmitObjects)
                {
                    setup.ChannelsChanged(availableChannelList);
                }
            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage("SounderSerialOutput failed to read channels. " + e.Message);
            }
        }

        /// <summary>
        /// Element-level changes and an empty list only make sure a per-line set exists, leaving
        /// the rows untouched. A full list such as "00;01" is split on ';' into rows "00" and "01";
        /// the old per-line set is terminated and replaced, and rows and transmitObjects are
        /// cleared together before rebuilding.
        /// </summary>
        public void AvailableLineOutputs(object sender, ValueChangeEventArgs args)
        {
            if (args.parameterValue == null) return;

            if (args.changeType == Lornevia.CommonAndInterfaces.ManagedInterfaces.ChangeType.Element)
            {   // ignore the list per se/just make sure we have one to add to/delete from
                if (paramSetLineOutputData == null)
                {
                    paramSetLineOutputData = new ParameterProxySet(ParameterServer);
                }
                return;
            }

            if (args.parameterValue.ToString().Length == 0)
            {
                if (paramSetLineOutputData == null)
                {
                    paramSetLineOutputData = new ParameterProxySet(ParameterServer);
                }
                return;
            }

            string[] l = args.parameterValue.ToString().Split(new[] { ';' });

            if (l != null && l.Length > 0)
            {
                if (paramSetLineOutputData == null)
                {
                    paramSetLineOutputData = new ParameterProxySet(ParameterServer);
                }
                else
                {
                    paramSetLineOutputData.Terminate();
                    paramSetLineOutputData = null;
                    paramSetLineOutputData = new ParameterProxySet(ParameterServer);
                }
                glacialList1.Items.Clear();
                transmitObjects.Clear();
                foreach(string s in l)
                {
                    GLItem newi = glacialList1.Items.Add(s);

                    // Each new row gets the cached telegram, channel and port lists before its
                    // parameters exist, so the later parameter values can be matched against
                    // filled lists.
                    OutputSetupInfo setup = new OutputSetupInfo(newi, this, 1);
                    transmitObjects.Add(setup);
                    // Rows get the lists cached so far. Channels, ports and telegrams are pushed
                    // again when they change.
                    setup.SupportedTelegrams(supportedTelegramList);
                    setup.ChannelsChanged(availableChannelList);

                    setup.AvailablePortsChanged(availablePortsList);

                    // create parameter for this item
                    LineOutputParameter portParameter = new LineOutputParameter { OutputNo = s, parameterName = "Port", ParentForm = this };
                    paramSetLineOutputData.Add(portParameter.Initialize(EKText.SounderOutputManagerString + "/" + EKText.DepthOutputString + "/" + s + "/Port"));
                    LineOutputParameter channelParameter = new LineOutputParameter { OutputNo = s, parameterName = EKText.ChannelIDString, ParentForm = this };
                    paramSetLineOutputData.Add(channelParameter.Initialize(EKText.SounderOutputManagerString + "/" + EKText.DepthOutputString + "/" + s + "/" + EKText.ChannelIDString));
                    LineOutputParameter telegramParameter = new LineOutputParameter { OutputNo = s, parameterName = EKText.DepthTelegramFormatString, ParentForm = this };
                    paramSetLineOutputData.Add(telegramParameter.Initialize(EKText.SounderOutputManagerString + "/" + EKText.DepthOutputString + "/" + s + "/" + EKText.DepthTelegramFormatString));
                    LineOutputParameter talkerIdParameter = new LineOutputParameter { OutputNo = s, parameterName = "TalkerID", ParentForm = this };
                    paramSetLineOutputData.Add(talkerIdParameter.Initialize(EKText.SounderOutputManagerString + "/" + EKText.DepthOutputString + "/" + s + "/" + talkerIdParameter.parameterName));

                }

                // The handler is attached once per newly created set, after all rows are added,
                // and polling begins only then.
                paramSetLineOutputData.ParameterChanged += LineOutputParameterChanged;
                paramSetLineOutputData.PollValues(serverApplicationPrefix);
            }
        }

        /// <summary>
        /// Splits the value on ';', caches it, refills each row, and then replays all per-line
        /// parameters so each row's stored telegram is selected again in the refilled box.
        /// </summary>
        public void SupportedTelegramsReceived(object sender, ValueChangeEventArgs args)
        {
            if (args.parameterValue == null) return;
            supportedTelegramList = args.parameterValue.ToString().Split(new[] { ';' });
            foreach (OutputSetupInfo setup in transmitObjects)
            {
                setup.SupportedTelegrams(supportedTelegramList);
            }
            if (paramSetLineOutputData != null)
            {
                LineOutputParameterChanged(this, null);
            }
        }

        public void AvailablePortsChanged(object sender, ValueChangeEventArgs args)
        {
            if (args.parameterValue == null) return;

            // Ports are split on ',' unlike the other lists, which use ';'.
            availablePortsList = args.parameterValue.ToString().Split(new[] { ',' });
            foreach (OutputSetupInfo setup in transmitObjects)
            {
                setup.AvailablePortsChanged(availablePortsList);
            }
        }

        /// <summary>
        /// Reflects only the list-level set; per-line edits enable Apply through
        /// NotifyConfigurationChanged instead.
        /// </summary>
        private void ParameterSetStateChanged(object sender, EventArgs e)
        {
            ButtonApply.Enabled = paramSet.HasChanges();
        }

        /// <summary>
        /// Runs only while the per-line set reports valid, then offers every parameter to every
        /// row; with 3 rows that is 12 parameters and 36 calls, each row keeping its own 4.
        /// </summary>
        public void LineOutputParameterChanged(object sender, ParameterChangeEventArgs args)
        {
            if (paramSetLineOutputData.IsValid())
            {
                foreach(LineOutputParameter param in paramSetLineOutputData.Parameters)
                {
                    foreach (OutputSetupInfo setup in transmitObjects)
                    {
                        setup.LineOutputParameterChanged(param);
                    }
                }
            }
        }

        /// <summary>
        /// Any row edit enables Apply, whether or not the value actually differs from the stored
        /// one.
        /// </summary>
        private void NotifyConfigurationChanged(OutputSetupInfo setup)
        {
            ButtonApply.Enabled = true;
        }

        /// <summary>
        /// Picks the dialog by prefix: "Serial…" opens the serial setup, "Lan…" opens the LAN setup
        /// with the output path, and anything else, including "None", shows "Invalid Port" with the
        /// port name as caption.
        /// </summary>
        private void PortSetupForm(string sPort, string output)
        {
            if (sPort.StartsWith("Serial"))
            {
                SerialPortSetupForm form = new SerialPortSetupForm(sPort, serverApplicationPrefix, Integrator);
                form.ShowDialog();
            }
            else if (sPort.StartsWith("Lan"))
            {
                LanPortSetupForm form = new LanPortSetupForm(sPort, serverApplicationPrefix, Integrator, false, true, output);
                form.ShowDialog();
            }
            else
            {
                MessageBox.Show("Invalid Port", sPort);
            }
        }

        /// <summary>
        /// Returns the smallest non-negative number, formatted with at least two digits, that no
        /// row uses as its text. With rows "00" and "02" the result is "01"; from 100 upward the
        /// IDs get three digits.
        /// </summary>
        private string newId()
        {
            bool again = true;
            int n = 0;

            while (again)
            {
                string s = n.ToString("D02");
                again = false;
                foreach (GLItem item in glacialList1.Items)
                {
                    if (s == item.Text)
                    {
                        again = true;
                    }
                }
                if (!again)
                {
                    return s;
                }
                n = n + 1;
            }

            return "newId";
        }

        /// <summary>
        /// Adds a row with a fresh ID and fills it from the cached lists before creating its
        /// parameters.
        /// </summary>
        private void buttonAdd_Click(object sender, EventArgs e)
        {
            GLItem newi;
            string id = newId();
            newi = glacialList1.Items.Add(id);

            OutputSetupInfo setup = new OutputSetupInfo(newi, this, 1);
            transmitObjects.Add(setup);

            setup.SupportedTelegrams(supportedTelegramList);
            setup.ChannelsChanged(availableChannelList);
            setup.AvailablePortsChanged(availablePortsList);

            // Appends the ID to the line list: "00" becomes "00;01", while an empty list gives
            // ";00", which TrimStart reduces to "00".
            string s = lineOutputs.GetValue() + ";" + id;
            s = s.TrimStart(new[] { ';' });
            lineOutputs.SetValue(s);

            // create parameters for this item
            LineOutputParameter portParameter = new LineOutputParameter();
            portParameter.OutputNo = id;
            portParameter.parameterName = "Port";
            portParameter.DataSource = serverApplicationPrefix;
            // Each parameter is routed to the row before Initialize, so the row binds it and shows
            // its starting value at once.
            setup.LineOutputParameterChanged(portParameter);
            paramSetLineOutputData.Add(portParameter.Initialize(EKText.SounderOutputManagerString + "/" + EKText.DepthOutputString + "/" + id + "/" + "Port"));

            LineOutputParameter channelParameter = new LineOutputParameter();
            channelParameter.OutputNo = id;
            channelParameter.parameterName = EKText.ChannelIDString;
            channelParameter.DataSource = serverApplicationPrefix;
            setup.LineOutputParameterChanged(channelParameter);
            paramSetLineOutputData.Add(channelParameter.Initialize(EKText.SounderOutputManagerString + "/" + EKText.DepthOutputString + "/" + id + "/" + EKText.ChannelIDString));

            LineOutputParameter telegramParameter = new LineOutputParameter();
            telegramParameter.OutputNo = id;
            telegramParameter.parameterName = EKText.DepthTelegramFormatString;
            telegramParameter.DataSource = serverApplicationPrefix;
            setup.LineOutputParameterChanged(telegramParameter);
            paramSetLineOutputData.Add(telegramParameter.Initialize(EKText.SounderOutputManagerString + "/" + EKText.DepthOutputString + "/" + id + "/" + EKText.DepthTelegramFormatString));

            LineOutputParameter talkerIdParameter = new LineOutputParameter();
            talkerIdParameter.OutputNo = id;
            talkerIdParameter.parameterName = "TalkerID";
            talkerIdParameter.DataSource = serverApplicationPrefix;
            // The talker ID starts as "SD", set before binding so the text box shows it
            // immediately.
            talkerIdParameter.SetValue("SD");
            setup.LineOutputParameterChanged(talkerIdParameter);
            paramSetLineOutputData.Add(talkerIdParameter.Initialize(EKText.SounderOutputManagerString + "/" + EKText.DepthOutputString + "/" + id + "/" + talkerIdParameter.parameterName));

            // Calls AcceptChanges on the list-level set so the new line ID is accepted here; the
            // per-line set is only accepted in AcceptChanges.
            paramSet.AcceptChanges();
        }

        /// <summary>
        /// Acts on the first selected row only; no selection does nothing. Any exception is logged.
        /// </summary>
        private void buttonRemove_Click(object sender, EventArgs e)
        {
            try
            {
                int count = glacialList1.Items.SelectedItems.Count;
                if (count < 1)
                {
                    return;
                }
                GLItem i = (GLItem)glacialList1.Items.SelectedItems[0];
                transmitObjects.Remove(i.UserObject);

                string id = i.Text;
                // Matching parameters are collected first and removed in a second loop so the
                // parameter collection is not changed while it is being enumerated.
                ArrayList paramsToRemove = new ArrayList();
                foreach (LineOutputParameter lop in paramSetLineOutputData.Parameters)
                {
                    if (lop.OutputNo == id)
                    {
                        paramsToRemove.Add(lop);
                    }
                }
                foreach (LineOutputParameter lop in paramsToRemove)
                {
                    paramSetLineOutputData.Parameters.Remove(lop);
                }
                paramsToRemove.Clear();
                paramsToRemove = null;


                // Rebuilds the ID list without this row: removing "01" from "00;01;02" yields
                // "00;02;", and TrimEnd reduces it to "00;02".
                string items = "";
                var idList = lineOutputs.GetValue().Split(new[] {';'});
                foreach (var outputId in idList)
                {
                    if (outputId != id)
                    {
                        items = items + outputId + ";";
                    }
                }
                items = items.TrimEnd(new[] { ';' });

                lineOutputs.SetValue(items);

                // The list item is removed last, after its setup object, parameters and ID are
                // gone.
                glacialList1.Items.Remove(i);
            }
            catch (Exception exc)
            {
                MsgLog.LogDebugMessage("SounderSerialOutput failed to remove channels. " + exc.Message);
            }
        }
    }
}
