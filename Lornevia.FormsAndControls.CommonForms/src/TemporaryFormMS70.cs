/*
 * Provides a test panel whose buttons each load a library at run time and open a form from it,
 * plus two settings kept on a parameter server. AcquireServices stores the initialization
 * parameters and binds two parameter proxies: an integer shown by the sector-view check box, and a
 * string whose "ValueList" attribute fills the channel-window list box. Choosing a list entry
 * enables Open, which writes the entry back to the server at once. Apply and OK commit only the
 * sector-view value. OpenDialog passes on parameters[0], so AcquireServices must run before any
 * dialog button is clicked.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;

using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces;

namespace Lornevia.FormsAndControls.CommonForms
{
    public partial class TemporaryFormMS70 : Lornevia.CommonAndInterfaces.Utility.BaseForm
    {
        public TemporaryFormMS70()
        {
            InitializeComponent();
            // Open stays disabled until listBoxChannelWindow_SelectedIndexChanged reports a
            // selection.
            buttonOpenWindow.Enabled = false;
        }

        private void TemporaryFormMS70_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Both proxies join one set over the given server, and the handlers and the check-box
        /// binding are in place before Subscribe is called.
        /// </summary>
        private void InitializeParameters(object srv)
        {
            serverParamSet = new ParameterProxySet(srv);
            serverParamSet.Add(sectorViewParameter.Initialize(@"ScreenManager/Sector"));
            serverParamSet.Add(channelWindowsParameter.Initialize(@"ScreenManager/ChannelWindow"));
            channelWindowsParameter.AttributeChangeEvent += new AttributeChangeEventHandler(channelWindowsParameter_AttributeChangeEvent);
            channelWindowsParameter.ValueChangeEvent += new ValueChangeEventHandler(channelWindowsParameter_ValueChangeEvent);

            sectorViewParameter.Attach(checkBoxSectorView);
            serverParamSet.Subscribe("Local");

        }

        /// <summary>
        /// Only the sector-view value is committed here, and only when it differs; the channel
        /// window is committed directly in OpenWindow.
        /// </summary>
        private void UpdateChangedParameters()
        {
            if (sectorViewParameter.HasChanged())
                sectorViewParameter.AcceptChanges();
        }

        private void OpenWindow()
        {
            // SelectedIndex is -1 when nothing is selected, and then nothing is sent.
            if (listBoxChannelWindow.SelectedIndex >= 0)
            {
                channelWindowsParameter.SetValue(listBoxChannelWindow.SelectedItem.ToString());
                channelWindowsParameter.AcceptChanges();

                // Open stays disabled until the next selection change, and the form is kept above
                // other windows.
                buttonOpenWindow.Enabled = false;
                TopMost = true;
            }
        }

        /// <summary>
        /// Loads the library from the bin folder below the application root and shows the named
        /// form through IFormControl. LoadFrom throws if the file is absent. A type that is not
        /// found, or does not implement IFormControl, opens nothing.
        /// </summary>
        private void OpenDialog(string assembly, string typeName)
        {
            string appPath = Lornevia.CommonAndInterfaces.Utility.ApplicationProperties.ApplicationRootPath;
            // No separator is added, so the argument must start with one: a root of C:\App joined
            // with \bin\TestTank.dll gives C:\App\bin\TestTank.dll.
            string fullAssemblyName = appPath + assembly;
            Assembly dialogAssembly = Assembly.LoadFrom(fullAssemblyName);

            // CreateInstance gives null for a type it cannot find, and the cast gives null for a
            // type that does not implement IFormControl.
            IFormControl dialog = dialogAssembly.CreateInstance(typeName) as IFormControl;
            if (dialog != null)
            {
                // Only the first element is passed on, so the array stored by AcquireServices must
                // hold at least one item.
                dialog.Initialize(new Object[] { parameters[0] }); // Use the same parameters as we do
                dialog.Activate(0);
            }
        }

        /// <summary>
        /// Acquire the services we need 
        /// </summary>
        /// <param name="locator">A ServiceLocator instance</param>
        /// <param name="parameters">Initialization parameters, passed on to the opened dialogs</param>
        protected override void AcquireServices(ServiceLocator locator, object[] parameters)
        {
            // InitializeParameters uses the ParameterServer value inherited from BaseForm, and it
            // runs before base.AcquireServices.
            this.parameters = parameters;        // Keep a copy of those we got
            InitializeParameters(ParameterServer);
            base.AcquireServices(locator, parameters);
        }

        private void buttonDataSource_Click(object sender, EventArgs e)
        {
            OpenDialog(@"\bin\RemoteClientMMI.dll", @"Lornevia.RemotingServices.RemoteClientMMI.DataSourcesForm");
        }

        private void buttonTestTank_Click(object sender, EventArgs e)
        {
            OpenDialog(@"\bin\TestTank.dll", @"Lornevia.TestComponents.TestTank.TestTankForm");
        }

        private void checkBoxSectorView_CheckedChanged(object sender, EventArgs e)
        {
            // The checked state is bound to the parameter by Attach, so this handler only enables
            // Apply; the value is committed on Apply or OK.
            ButtonApply.Enabled = true;
        }

        private void buttonApply_Click(object sender, EventArgs e)
        {
            UpdateChangedParameters();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            UpdateChangedParameters();
        }

        private void channelWindowsParameter_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Removals and null values leave the list unchanged.
            if (args.changeType == ChangeType.Remove)
                return;

            if (args.parameterValue == null)  
                return;

            // The list comes from the ValueList attribute, not from the value itself: "A;B;C"
            // gives three entries, and "A;;B" gives three, one of them empty.
            IParameterAttribute valueListAttribute = args.Attributes["ValueList"];
            string valueList = valueListAttribute.Value as string;
            string[] list = valueList.Split(new char[] {';'});
            listBoxChannelWindow.Items.Clear();
            listBoxChannelWindow.Items.AddRange(list);
        }

        private void channelWindowsParameter_AttributeChangeEvent(object sender, AttributeChangeEventArgs args)
        {

        }

        private void listBoxChannelWindow_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selecting an entry enables both Apply and Open.
            ButtonApply.Enabled = true;
            buttonOpenWindow.Enabled = true;
        }

        private void buttonOpenWindow_Click(object sender, EventArgs e)
        {
            OpenWindow();
        }

        private void buttonAnnotation_Click(object sender, EventArgs e)
        {
            OpenDialog(@"\bin\Annotation.dll", @"Lornevia.EchoSounderViews.Annotation.AnnotationForm");
        }

        private void buttonEthernetOutput_Click(object sender, EventArgs e)
        {
            OpenDialog(@"\bin\SounderOutputMgr.dll", @"Lornevia.DataOutputManagement.Output.EthernetOutputForm");
        }
    }
}
