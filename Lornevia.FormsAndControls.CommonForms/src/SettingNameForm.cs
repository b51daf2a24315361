/*
 * Modal dialog that holds one text box for a setting name, closed through OK or Cancel.
 */
using System.Windows.Forms;

namespace Lornevia.FormsAndControls.CommonForms
{
    /// <summary>
    /// Asks for the name of a user setting (save and rename in UserSettingForm).
    /// </summary>
    public class SettingNameForm : Form
    {
        private TextBox textBoxName = new TextBox();
        private Button buttonOk = new Button();
        private Button buttonCancel = new Button();

        public SettingNameForm()
        {
            Text = "Setting name";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // The client area fits the controls: the text box ends at x 250 and the buttons at y
            // 63, inside 260 by 70.
            ClientSize = new System.Drawing.Size(260, 70);
            textBoxName.SetBounds(10, 10, 240, 20);
            buttonOk.SetBounds(94, 40, 75, 23);
            buttonOk.Text = "OK";
            // With a DialogResult set on each button, clicking it closes a modally shown form with
            // that result.
            buttonOk.DialogResult = DialogResult.OK;
            buttonCancel.SetBounds(175, 40, 75, 23);
            buttonCancel.Text = "Cancel";
            buttonCancel.DialogResult = DialogResult.Cancel;
            Controls.AddRange(new Control[] { textBoxName, buttonOk, buttonCancel });
            // Enter presses OK and Esc presses Cancel.
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
        }

        /// <summary>
        /// The name typed in the dialog.
        /// </summary>
        public string SettingName
        {
            get { return textBoxName.Text; }
            set { textBoxName.Text = value; }
        }
    }
}
