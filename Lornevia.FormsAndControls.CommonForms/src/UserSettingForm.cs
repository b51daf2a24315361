/*
 * Shows the settings known to a state-file manager service in two lists, user settings and factory
 * defaults, and lets the user activate, save, rename or delete them. AcquireServices finds the
 * logging sink and the IStateFileManager, reads the file extension and the two directories when
 * the manager also acts as IParameterProvider, then fills the lists. Names are shown without the
 * extension and get it back when they are passed to ActivateState or SaveCurrentStateAs. Rename
 * and delete work on the files directly, through paths built by GetFullSettingFileName. Selecting
 * in one list clears the other, so at most one list holds a selection when Apply or OK activates
 * the chosen setting.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.Interop.StateManager;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.FormsAndControls.CommonForms
{
    public partial class UserSettingForm : Lornevia.CommonAndInterfaces.Utility.BaseForm
    {
        /// <summary>
        /// These defaults remain only when no parameter provider is found; AcquireServices
        /// overwrites all three otherwise.
        /// </summary>
        string extension = ".set";
        string userSettingFilePath = "";
        string factorySettingFilePath = "";

        public UserSettingForm()
        {
            InitializeComponent();
            HelpId = "UserSetting";
        }
        // -------------------------------------------------------
        protected override void AcquireServices(ServiceLocator locator, object[] parameters)
        {
            object statusMessageSink = locator.LocateService(typeof(IStatusMessageSink2));
            // The log is set up first so that the failures caught below can be reported.
            MsgLog.Initialize(statusMessageSink);
            // ---
            stateFileManager = locator.LocateService(typeof(IStateFileManager)) as IStateFileManager;
            IParameterProvider paramsProvider = null;
            try
            {
                // A manager that is not also an IParameterProvider leaves the default extension
                // and directories in place.
                if (stateFileManager != null)
                    paramsProvider = stateFileManager as IParameterProvider;

                if (paramsProvider != null)
                {
                    // A returned value that is not a string throws InvalidCastException, which the
                    // catch below logs, and FillUserLists is then skipped.
                    extension = (string)paramsProvider.GetParameter("SettingFileExt");
                    userSettingFilePath = (string)paramsProvider.GetParameter("SettingFileDir");
                    factorySettingFilePath = (string)paramsProvider.GetParameter("FactoryFileDir");
                }

                // A missing state-file manager makes FillUserLists throw, which is logged.
                // base.AcquireServices runs in every case.
                FillUserLists();
            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage("LoadSettingForm failed to get new state name" + e.Message);
            }

            base.AcquireServices(locator, parameters);

        }
        // -----------------------------------------------------------
        protected override bool AcceptChanges()
        {
            // Apply is enabled only while exactly one item is selected, so its state decides
            // whether a setting is activated. The method returns false either way.
            if (ButtonApply.Enabled == true)
            {
                ApplyChanges();
            }
            return (false);
        }
        // -----------------------------------------------------------
        private void FillUserLists()
        {
            // The list is built in two passes. User states go to the user list, except the one
            // whose name equals the fixed factory-defaults string; that one goes to the factory
            // list without its extension stripped. Default states are then added to the factory
            // list with the extension stripped.
            object stateList = null;
            stateFileManager.EnumListOfUserStates(ref stateList);

            ComEnumString userStateEnumList = new ComEnumString(stateList);

            if (userStateEnumList.IsOK())
            {
                // Clearing both lists and resetting the buttons happens only when the user-state
                // enumeration is usable.
                listViewFactoryDefaults.Items.Clear();
                listViewUserSettings.Items.Clear();
                ButtonApply.Enabled = false;
                buttonEdit.Enabled = false;
                buttonDelete.Enabled = false;
                int iUserIndex = 0;
                int iFactoryIndex = 0;
                foreach (string settingName in userStateEnumList)
                {
                    if (settingName == "Lornevia Factory Defaults")
                    {
                        ListViewItem item = listViewFactoryDefaults.Items.Add(settingName);
                        if (iFactoryIndex < imageListFactoryDefaults.Images.Count)
                            item.ImageIndex = iFactoryIndex;
                        else
                            item.ImageIndex = 0;// default index
                        iFactoryIndex++;
                    }
                    else
                    {
                        // The trailing extension is stripped for display, so "Survey.set" shows as
                        // "Survey". ApplyChanges adds the extension back.
                        ListViewItem item = listViewUserSettings.Items.Add(DisplayName(settingName));
                        // The n-th item takes the n-th image and falls back to image 0 past the
                        // end: with the 11 user images, the 12th item (index 11) gets index 0.
                        if (iUserIndex < imageListUserSettings.Images.Count)
                            item.ImageIndex = iUserIndex;
                        else
                            item.ImageIndex = 0;// default index
                        iUserIndex++;
                    }
                }
            }

            // The ref argument is reset so that the second call does not receive the first
            // enumeration.
            stateList = null;
            stateFileManager.EnumListOfDefaultStates(ref stateList);

            ComEnumString defaultStateEnumList = new ComEnumString(stateList);

            if (defaultStateEnumList.IsOK())
            {
                // This counter starts at 0 again, so default states take images from the start of
                // the factory image list, whatever the first pass added.
                int iFactoryIndex = 0;
                foreach (string settingName in defaultStateEnumList)
                {
                    ListViewItem item = listViewFactoryDefaults.Items.Add(DisplayName(settingName));
                    if (iFactoryIndex < imageListFactoryDefaults.Images.Count)
                        item.ImageIndex = iFactoryIndex;
                    else
                        item.ImageIndex = 0;// default index
                    iFactoryIndex++;
                }
            }

        }

        /// <summary>
        /// The setting name without its trailing extension, e.g. "Survey.v2.set" gives "Survey.v2".
        /// </summary>
        private string DisplayName(string settingName)
        {
            // The match ignores case: with ".set", "Plan.SET" becomes "Plan", and a name that is
            // only ".set" becomes an empty string.
            if (!string.IsNullOrEmpty(extension) && settingName.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
                return settingName.Substring(0, settingName.Length - extension.Length);
            return settingName;
        }
        // -----------------------------------------------------------
        private void ApplyChanges()
        {
            try
            {
                Cursor current = this.Cursor;
                this.Cursor = Cursors.WaitCursor;
                string selectedItem = null;
                // A factory selection takes precedence. Since each selection handler clears the
                // other list, normally only one branch can match.
                if (listViewFactoryDefaults.SelectedItems.Count == 1)
                {
                    selectedItem = listViewFactoryDefaults.SelectedItems[0].Text + extension;
                }
                else if (listViewUserSettings.SelectedItems.Count == 1)
                {
                    selectedItem = listViewUserSettings.SelectedItems[0].Text + extension;
                }
                if (selectedItem != null)
                {
                    try
                    {
                        // A failed activation is only logged. The buttons below are disabled
                        // whether or not it succeeded.
                        this.stateFileManager.ActivateState(selectedItem, false, null, false);
                    }
                    catch (Exception)
                    {
                        MsgLog.LogDebugMessage("Failed when activating state: " + selectedItem);
                    }
                    finally
                    {
                        this.Cursor = current;
                    }
                    ButtonApply.Enabled = false;
                    buttonEdit.Enabled = false;
                    buttonDelete.Enabled = false;
                }

            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage("LoadSettingForm failed to ApplyChanges: " + e.Message);
            }
        }
        /// <summary>
        /// Null or empty names give null. The Integrator cast runs before the directory checks and
        /// throws if the integrator is not an IInstallationInfo2.
        /// </summary>
        private string GetFullSettingFileName(string settingName, bool isFactorySetting)
        {
            if (settingName == null) return null;
            if (settingName.Length == 0) return null;
            IInstallationInfo2 instInfo = (IInstallationInfo2)base.Integrator;
            string dataCatalog = instInfo.ApplicationDataRootCatalog;
            // A rooted directory is joined by plain concatenation, so it must end in a separator:
            // "C:\Sets\" + "Plan" + ".set".
            if (isFactorySetting && System.IO.Path.IsPathRooted(this.factorySettingFilePath))
                return this.factorySettingFilePath + settingName + this.extension;
            if (false == isFactorySetting && System.IO.Path.IsPathRooted(this.userSettingFilePath))
                return this.userSettingFilePath + settingName + this.extension;
            // A relative directory is placed under the application data root and normalized: root
            // C:\Data, directory Settings and name Plan give C:\Data\Settings\Plan.set.
            return System.IO.Path.GetFullPath(dataCatalog + "/" + (isFactorySetting ? this.factorySettingFilePath : this.userSettingFilePath) + "/" + settingName + this.extension);
        }

        private void buttonSaveUserSetting_Click(object sender, EventArgs e)
        {
            SettingNameForm nameForm = new SettingNameForm();
            // Cancel or an empty name saves nothing. Otherwise the lists are rebuilt so the new
            // entry appears.
            if (DialogResult.OK == nameForm.ShowDialog(this) && nameForm.SettingName.Length > 0)
            {
                stateFileManager.SaveCurrentStateAs(nameForm.SettingName + this.extension, EffectOnSave.ActivateStateOnClient);
                this.FillUserLists();
            }
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            if (listViewUserSettings.SelectedItems.Count > 0)
            {
                // The confirmation text lists each selected name in quotes, one per line.
                string settingNames = "User settings:" + "\n\n";
                foreach (ListViewItem item in listViewUserSettings.SelectedItems)
                {
                    settingNames += "\"" + item.Text + "\"\n";
                }
                settingNames += "\nwill be deleted.";
                if (DialogResult.OK == MessageBox.Show(this, settingNames, "Delete Settings", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning))
                {
                    foreach (ListViewItem item in listViewUserSettings.SelectedItems)
                    {
                        // Both the user path and the factory path are tried for each name. An item
                        // is removed from the list only when a file is found and deleted, so names
                        // with no file on disk stay listed.
                        string userFileName = GetFullSettingFileName(item.Text, false);
                        string factoryFileName = GetFullSettingFileName(item.Text, true);
                        if (System.IO.File.Exists(userFileName))
                        {
                            System.IO.File.Delete(userFileName);
                            listViewUserSettings.Items.Remove(item);
                        }
                        if (System.IO.File.Exists(factoryFileName))
                        {
                            System.IO.File.Delete(factoryFileName);
                            listViewUserSettings.Items.Remove(item);
                        }
                    }
                }
            }
            else
            {
                // With nothing selected, Apply and Edit are disabled. Delete is disabled on every
                // path.
                ButtonApply.Enabled = false;
                buttonEdit.Enabled = false;
            }
            buttonDelete.Enabled = false;
        }
        #region Edit
        private void buttonEdit_Click(object sender, EventArgs e)
        {
            if (listViewUserSettings.SelectedItems.Count == 1)
            {
                SettingNameForm nameForm = new SettingNameForm();
                ListViewItem item = listViewUserSettings.SelectedItems[0];
                nameForm.SettingName = item.Text;
                // The old path is computed before the dialog runs, because the dialog overwrites
                // SettingName with the new name.
                string fullFileName = GetFullSettingFileName(nameForm.SettingName, false);
                if (DialogResult.OK == nameForm.ShowDialog(this) && !string.IsNullOrEmpty(nameForm.SettingName))
                {
                    // File.Move throws if the source is missing or the target already exists;
                    // nothing here catches that.
                    System.IO.File.Move(fullFileName, GetFullSettingFileName(nameForm.SettingName, false));
                    item.Text = nameForm.SettingName;
                }
            }
        }

        #endregion

        #region listview Item select

        private void listViewFactoryDefaults_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing the other list keeps a single source for ApplyChanges. Delete is never
            // enabled for factory items. Edit is enabled here, but buttonEdit_Click acts only on a
            // single user-list selection.
            listViewUserSettings.SelectedItems.Clear();
            if (listViewFactoryDefaults.SelectedItems.Count > 0)
            {
                buttonDelete.Enabled = false;
                if (listViewFactoryDefaults.SelectedItems.Count == 1)
                {
                    ButtonApply.Enabled = true;
                    buttonEdit.Enabled = true;
                }
                else
                {
                    ButtonApply.Enabled = false;
                    buttonEdit.Enabled = false;
                }
            }
            else
            {
                ButtonApply.Enabled = false;
            }
        }

        private void listViewUserSettings_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Here, unlike the factory handler, an empty selection leaves the button states as
            // they were.
            listViewFactoryDefaults.SelectedItems.Clear();
            if (listViewUserSettings.SelectedItems.Count > 0)
            {
                buttonDelete.Enabled = true;
                if (listViewUserSettings.SelectedItems.Count == 1)
                {
                    ButtonApply.Enabled = true;
                    buttonEdit.Enabled = true;
                }
                else
                {
                    ButtonApply.Enabled = false;
                    buttonEdit.Enabled = false;
                }
            }
        }
        #endregion
        //-----------------------------------------------
        private void UserSettingForm_Load(object sender, EventArgs e)
        {
        }
        #region user interface event
        private void groupBox1_Enter(object sender, EventArgs e)
        {
        }

        private void listView_Enter(object sender, EventArgs e)
        {
            ListView view = sender as ListView;
            // Enter fires when the list gains focus. Selecting the item under the mouse lets one
            // click both switch lists and pick an item. When focus arrives from the keyboard there
            // may be no item under the mouse, and then nothing is selected.
            Point pt = view.PointToClient(Control.MousePosition);
            ListViewItem item = view.GetItemAt(pt.X, pt.Y);
            if (item != null)
                item.Selected = true;//for easier switch between listviews by the mouse
        }
        #endregion
    }
}
