/*
 * Shows a double parameter in a NumericUpDown and writes the user's edits back to the proxy.
 * Server values arrive through ValueChanged, which reads the limits on the first value, moves
 * itself to the control's thread and writes the display value. User edits leave the control by
 * ValueChanged or LostFocus and are divided back by scaleFactor before SetValue. Attach must come
 * before the first value, or the control is never updated.
 */
using System;
using System.Windows.Forms;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    /// <summary>
    /// Binds a double parameter to a NumericUpDown, optionally scaled.
    /// </summary>
    public class GUIDoubleParameter : DoubleParameterProxy
    {
        private NumericUpDown numericUpDown;

        /// <summary>
        /// Display = stored × scaleFactor; 0 means unscaled.
        /// </summary>
        public decimal scaleFactor = 0.0M;

        public GUIDoubleParameter() : base() { }
        public GUIDoubleParameter(string path) : base(path) { }

        public void Attach(Control control)
        {
            // The type must match exactly, so a control derived from NumericUpDown is ignored.
            if (control.GetType() == typeof(NumericUpDown))
            {
                numericUpDown = (NumericUpDown)control;
                numericUpDown.LostFocus += new System.EventHandler(numericUpDownLostFocus);
            }
        }

        /// <summary>
        /// Callback function for handling value changes
        /// Executed in event handler thread
        /// </summary>
        protected override void ValueChanged(object val, UInt64 time, object pIUnkParam)
        {
            // The base proxy takes the value first; the display below is built from GetValue.
            base.ValueChanged(val, time, pIUnkParam);

            if (numericUpDown != null)
            {
                AttributeCollection ac = null;
                // Limits are read only on the first change.
                if (firstChange == true)
                {
                    // The collection is built on the calling thread, so the call repeated on the
                    // UI thread gets it as pIUnkParam and takes the AttributeCollection branch.
                    if (pIUnkParam is IParameterDN)
                        ac = new AttributeCollection(pIUnkParam);
                    else
                        ac = pIUnkParam as AttributeCollection;
                }

                if (numericUpDown.InvokeRequired == true)
                {
                    numericUpDown.BeginInvoke(new ValueChangedDelegate(ValueChanged), new Object[] { val, time, ac });
                    // firstChange is still true here, so the repeated call reads the limits and
                    // hooks the control.
                    return;
                }

                // Limits are set before Value because a value outside Minimum and Maximum makes
                // NumericUpDown throw.
                if (firstChange) UpdateMinMax(ac);
                if (scaleFactor != 0)
                {
                    // Example: stored 0.25 with scaleFactor 100 displays 25.
                    numericUpDown.Value = (decimal)GetValue() * scaleFactor;
                }
                else
                {
                    numericUpDown.Value = (decimal)GetValue();
                }
                if (firstChange == true)
                {
                    // Hooked only after the first Value is written, so the server's own value is
                    // not sent back through SetValue.
                    numericUpDown.ValueChanged += new System.EventHandler(numericUpDownValueChanged);
                }
                firstChange = false;
            }
        }

        protected override void AttributeChanged(string attributeName, Object attributeValue, Object pIUnkParam)
        {
            // The collection is built before the thread switch, as in ValueChanged.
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
            // Example: 30 shown with scaleFactor 100 gives SetValue(0.3).
            SetValue(scaleFactor != 0 ? (double)(numericUpDown.Value / scaleFactor) : (double)numericUpDown.Value);
        }

        private void numericUpDownLostFocus(object sender, EventArgs e)
        {
            SetValue(scaleFactor != 0 ? (double)(numericUpDown.Value / scaleFactor) : (double)numericUpDown.Value);
        }

        private void UpdateMinMax(AttributeCollection ac)
        {
            try
            {
                // Unboxing needs a boxed double; another type, or a null ac, ends in the catch below.
                if (ac.Contains(ParamAttributes.Minimum)) numericUpDown.Minimum = (decimal)(double)ac[ParamAttributes.Minimum].Value * (scaleFactor != 0 ? scaleFactor : 1);
                // Limits are scaled like the value: a maximum of 0.5 with scaleFactor 100 gives
                // 50.
                if (ac.Contains(ParamAttributes.Maximum)) numericUpDown.Maximum = (decimal)(double)ac[ParamAttributes.Maximum].Value * (scaleFactor != 0 ? scaleFactor : 1);
            }
            catch (Exception ex)
            {
                Logging.MsgLog.LogDebugMessage(ex.Message + ", param:" + Path);
            }
        }
    }
}
