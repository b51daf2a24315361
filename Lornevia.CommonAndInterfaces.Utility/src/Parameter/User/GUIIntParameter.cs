/*
 * Binds an int parameter to a NumericUpDown, a CheckBox, or both. Incoming values arrive through
 * ValueChanged on any thread and are posted to the control's thread before they are shown, while
 * user edits flow back through SetValue. On the first value the attribute collection supplies the
 * minimum and maximum, and only after that is the control's ValueChanged event hooked. A nonzero
 * scaleFactor multiplies the parameter value for display and divides it back on input.
 */
using System;
using System.Windows.Forms;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    public class GUIIntParameter : IntParameterProxy
    {
        private NumericUpDown numericUpDown;
        private CheckBox checkBox;

        /// <summary>
        /// Zero means unscaled. With 0.1, a stored 250 shows as 25.0, and an entered 25.0 is stored
        /// as 250.
        /// </summary>
        public decimal scaleFactor = 0.0M;

        public GUIIntParameter() : base() { }
        public GUIIntParameter(string path) : base (path) { }

        public void Attach(Control control)
        {
            // The check compares exact runtime types, so a control derived from NumericUpDown or
            // CheckBox is not attached.
            if (control.GetType() == typeof(NumericUpDown))
            {
                numericUpDown = (NumericUpDown)control;
                if (numericUpDown != null)
                {
                    numericUpDown.LostFocus += new System.EventHandler(numericUpDownLostFocus);
                }
            }
            else if(control.GetType() == typeof(CheckBox))
            {
                checkBox = (CheckBox)control;
                if(checkBox != null)
                {
                    checkBox.CheckedChanged += new EventHandler(checkBoxCheckedChanged);
                }
            }
        }

        /// <summary>
        /// Callback function for handling value changes
        /// Executed in event handler thread
        /// </summary>
        protected override void ValueChanged(object val, UInt64 time, object pIUnkParam)
        {
            // The base stores the new int before the controls read it through GetValue.
            base.ValueChanged(val, time, pIUnkParam);

            if(numericUpDown != null)
            {
                AttributeCollection ac = null;
                if(firstChange == true)
                {
                        // The collection is built on the calling thread and passed on as the third
                        // argument, so the call re-entered on the UI thread finds an
                        // AttributeCollection and takes the else branch.
                        if (pIUnkParam is IParameterDN) ac = new AttributeCollection(pIUnkParam);
                    else                            ac = pIUnkParam as AttributeCollection;
                }

                if (numericUpDown.InvokeRequired == true)
                {
                    numericUpDown.BeginInvoke(new ValueChangedDelegate(ValueChanged), new Object[] { val, time, ac });
                    return;
                }

                // The limits are set first because NumericUpDown throws when Value is set outside
                // Minimum and Maximum, which start at 0 and 100.
                if (firstChange) UpdateMinMax(ac);
                if(scaleFactor != 0)
                {
                    numericUpDown.Value = (decimal)GetValue() * scaleFactor;
                } else
                {
                    numericUpDown.Value = GetValue();
                }
                if(firstChange == true && this.numericUpDown != null)
                {
                    // This is hooked only after the first value is written, so that assignment
                    // does not run numericUpDownValueChanged; later assignments do, and they pass
                    // SetValue the number converted back from the display.
                    numericUpDown.ValueChanged += new System.EventHandler(numericUpDownValueChanged);
                }
                firstChange = false;
            }

            if(checkBox != null)
            {
                if (checkBox.InvokeRequired == true)
                {
                    checkBox.BeginInvoke(new ValueChangedDelegate(ValueChanged), new Object[] { val, time, pIUnkParam });
                    return;
                }
                checkBox.Checked = GetValue() != 0;
            }
        }

        protected override void AttributeChanged(string attributeName, Object attributeValue, Object pIUnkParam)
        {
            AttributeCollection ac = pIUnkParam is IParameterDN ? new AttributeCollection(pIUnkParam) : pIUnkParam as AttributeCollection;

            if (numericUpDown != null && numericUpDown.InvokeRequired == true)
            {
                numericUpDown.BeginInvoke(new AttributeChangedDelegate(AttributeChanged), new Object[] { attributeName, attributeValue, ac });
                return;
            }
            UpdateMinMax(ac);
        }

        private void numericUpDownValueChanged(object sender, EventArgs e)
        {
            if(scaleFactor != 0)
            {
                // The cast truncates toward zero: 2.57 with scaleFactor 0.1 gives 25.7, which is
                // stored as 25.
                SetValue((int)(numericUpDown.Value / scaleFactor));
            } else
            {
                SetValue((int)numericUpDown.Value);
            }
        }

        /// <summary>
        /// Losing focus also pushes the displayed value, which covers edits made before the
        /// ValueChanged hook exists.
        /// </summary>
        private void numericUpDownLostFocus(object sender, EventArgs e)
        {
            if(scaleFactor != 0)
            {
                SetValue((int)(numericUpDown.Value / scaleFactor));
            } else
            {
                SetValue((int)numericUpDown.Value);
            }
        }

        private void checkBoxCheckedChanged(object sender, EventArgs e)
        {
            // Checked maps to 1 and unchecked to 0; the display side treats any nonzero value as
            // checked.
            SetValue(Convert.ToInt32(checkBox.Checked));
        }
        
        private void UpdateMinMax(AttributeCollection ac)
        {
            try
            {
                // Unboxing requires a boxed int. A missing collection or another type throws, and
                // the catch logs the error with the path and skips the remaining limits.
                if (ac.Contains(ParamAttributes.Minimum)) numericUpDown.Minimum = (int)ac[ParamAttributes.Minimum].Value * (scaleFactor != 0 ? scaleFactor : 1);
                if (ac.Contains(ParamAttributes.Maximum)) numericUpDown.Maximum = (int)ac[ParamAttributes.Maximum].Value * (scaleFactor != 0 ? scaleFactor : 1);
                if (ac.Contains(ParamAttributes.Name)) Logging.MsgLog.LogDebugMessage("GUIIntParameter.UpdateMinMax for " + Path + " with" + ac[ParamAttributes.Name].Value);
            }
            catch (Exception ex)
            {
                Logging.MsgLog.LogDebugMessage(ex.Message + ", param:" + Path);
            }
        }
    }
}
