using System;
using System.Drawing;
using System.Windows.Forms;
using Lornevia.CommonAndInterfaces.Interop.HelpManagement;
using Lornevia.CommonAndInterfaces.InteropInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Base of the WinForms dialogs that are created by name and opened through IFormControl: it
    /// finds the services, gives the dialog its OK, Cancel, Apply and Help buttons, and calls the
    /// dialog's AcceptChanges on OK and Apply.
    /// </summary>
    public class BaseForm : Form, IFormControl
    {
        protected Button ButtonOk;
        protected Button ButtonCancel;
        protected Button ButtonApply;
        protected Button ButtonHelp;

        private IHelpMgr _helpManager;
        private bool _modeless;

        public BaseForm()
        {
            ButtonOk = AddButton("OK", 4);
            ButtonCancel = AddButton("Cancel", 3);
            ButtonApply = AddButton("Apply", 2);
            ButtonHelp = AddButton("Help", 1);
            ButtonApply.Enabled = false;
            ButtonOk.Click += ButtonOk_Click;
            ButtonCancel.Click += ButtonCancel_Click;
            ButtonApply.Click += ButtonApply_Click;
            ButtonHelp.Click += ButtonHelp_Click;
        }

        /// <summary>
        /// The integrator the dialog was initialised with.
        /// </summary>
        protected object Integrator { get; private set; }

        /// <summary>
        /// The parameter server, found through the integrator (a dialog may locate its own).
        /// </summary>
        protected object ParameterServer { get; set; }

        /// <summary>
        /// The help topic that the Help button shows.
        /// </summary>
        protected string HelpId { get; set; }

        void IFormControl.Initialize(object p)
        {
            var parameters = p as object[];
            Integrator = parameters[0];
            var locator = new ServiceLocator(Integrator);
            ParameterServer = locator.LocateService(typeof(IParameterServerDN));
            _helpManager = locator.LocateService(typeof(IHelpMgr)) as IHelpMgr;
            AcquireServices(locator, parameters);
        }

        uint IFormControl.Activate(int lModeless)
        {
            _modeless = lModeless != 0;
            return DisplayForm();
        }

        /// <summary>
        /// Called by Initialize, after Integrator and ParameterServer are set.
        /// </summary>
        protected virtual void AcquireServices(ServiceLocator locator, object[] parameters)
        {
        }

        /// <summary>
        /// Called when the dialog has closed.
        /// </summary>
        protected virtual void ReleaseServices()
        {
        }

        /// <summary>
        /// Called on OK and Apply; returning true keeps the dialog open after OK.
        /// </summary>
        protected virtual bool AcceptChanges()
        {
            return false;
        }

        /// <summary>
        /// Shows the dialog, modal unless Activate asked for modeless; returns 0 (S_OK).
        /// </summary>
        protected virtual uint DisplayForm()
        {
            if (_modeless)
            {
                Show();
            }
            else
            {
                ShowDialog();
            }
            return 0;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            ReleaseServices();
            base.OnFormClosed(e);
        }

        /// <summary>
        /// The buttons sit in a row at the bottom right; position counts from the right.
        /// </summary>
        private Button AddButton(string text, int position)
        {
            var button = new Button
            {
                Text = text,
                Size = new Size(75, 23),
                Anchor = AnchorStyles.Bottom | AnchorStyles.Right
            };
            button.Location = new Point(ClientSize.Width - position * 81, ClientSize.Height - 29);
            Controls.Add(button);
            return button;
        }

        private void ButtonOk_Click(object sender, EventArgs e)
        {
            if (!AcceptChanges())
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void ButtonApply_Click(object sender, EventArgs e)
        {
            AcceptChanges();
            ButtonApply.Enabled = false;
        }

        private void ButtonHelp_Click(object sender, EventArgs e)
        {
            if (_helpManager != null)
            {
                _helpManager.ShowHelp(this, HelpId);
            }
        }
    }
}
