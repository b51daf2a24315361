/*
 * Mirrors a string parameter into WinForms controls and sends user edits back through SetValue.
 * Attach records a ComboBox, NumericUpDown, TextBox or Label by exact type. Several controls can
 * be attached, but ValueChanged updates only the first non-null one in the order combo box,
 * numeric box, text box, label. A call from another thread is posted back to that control's thread
 * with BeginInvoke, and the whole method runs again there.
 */
using System;
using System.Windows.Forms;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    public class GUIStringParameter : StringParameterProxy
    {
        private ComboBox combobox;
        private NumericUpDown numericUpDown;
        private TextBox textBox;
        private Label label;

        public GUIStringParameter() { }

        public GUIStringParameter(string path) : base(path) { }

        public void Attach(Control control)
        {
            if (control.GetType() == typeof(ComboBox))
            {
                combobox = (ComboBox)control;
                if (combobox != null)
                {
                    // SelectionChangeCommitted is raised for user selections, not for the
                    // SelectedIndex assignment in ValueChanged, so showing an incoming value does
                    // not call SetValue.
                    combobox.SelectionChangeCommitted += new EventHandler(SelectionChangeCommitted);
                }
            }
            else if (control.GetType() == typeof(NumericUpDown))
            {
                numericUpDown = (NumericUpDown)control;
                if (numericUpDown != null)
                {
                    // Both events send Value formatted as text with the current culture;
                    // ValueChanged also fires when an incoming value is written to the control.
                    numericUpDown.ValueChanged += new EventHandler(numericUpDownValueChanged);
                    numericUpDown.LostFocus += new EventHandler(numericUpDownLostFocus);
                }
            }
            else if (control.GetType() == typeof(TextBox))
            {
                textBox = (TextBox)control;
                if (textBox != null)
                {
                    // TextChanged fires on every keystroke and on the Text assignment in
                    // ValueChanged, so each change reaches SetValue.
                    textBox.TextChanged += new EventHandler(textBoxTextChanged);
                    textBox.LostFocus += new EventHandler(textBoxLostFocus);
                }
            }
            else if (control.GetType() == typeof(Label))
            {
                // A label is display only and gets no event handlers.
                label = (Label)control;
            }
        }

        /// <summary>
        /// Callback function for handling value changes
        /// Executed in event handler thread
        /// </summary>
        protected override void ValueChanged(object val, ulong time, object pIUnkParam)
        {
            // This runs on the calling thread, and again when the call is posted to the control's
            // thread.
            base.ValueChanged(val, time, pIUnkParam);
            if (combobox != null)
            {
                if (combobox.InvokeRequired == true)
                {
                    // There is no return after posting; the else-if chain already keeps the other
                    // controls from being touched.
                    combobox.BeginInvoke(new ValueChangedDelegate(ValueChanged), new Object[] { val, time, pIUnkParam });
                }
                else
                {
                    // FindStringExact returns -1 for text that is not in the list, which clears
                    // the selection.
                    combobox.SelectedIndex = combobox.FindStringExact(GetValue());
                }
            }
            else if (numericUpDown != null)
            {
                if (numericUpDown.InvokeRequired == true)
                {
                    numericUpDown.BeginInvoke(new ValueChangedDelegate(ValueChanged), new Object[] { val, time, pIUnkParam });
                }
                else
                {
                    // The text is a number as the control writes it back; other text, such as an
                    // empty string, leaves the control as it is.
                    decimal value;
                    if (decimal.TryParse(GetValue(), out value))
                    {
                        numericUpDown.Value = value;
                    }
                }
            }
            else if (textBox != null)
            {
                if (textBox.InvokeRequired == true)
                {
                    textBox.BeginInvoke(new ValueChangedDelegate(ValueChanged), new Object[] { val, time, pIUnkParam });
                }
                else
                {
                    textBox.Text = GetValue();
                }
            }
            else if (label != null)
            {
                if (label.InvokeRequired == true)
                {
                    label.BeginInvoke(new ValueChangedDelegate(ValueChanged), new Object[] { val, time, pIUnkParam });
                }
                else
                {
                    label.Text = GetValue();
                }
            }
        }

        private void SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The text of the chosen list entry is stored as the parameter value.
            SetValue(combobox.SelectedItem.ToString());
        }

        private void numericUpDownValueChanged(object sender, EventArgs e)
        {
            SetValue(numericUpDown.Value.ToString());
        }

        private void numericUpDownLostFocus(object sender, EventArgs e)
        {
            SetValue(numericUpDown.Value.ToString());
        }

        private void textBoxTextChanged(object sender, EventArgs e)
        {
            SetValue(textBox.Text);
        }

        private void textBoxLostFocus(object sender, EventArgs e)
        {
            SetValue(textBox.Text);
        }
    }
}
