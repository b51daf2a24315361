/*
 * Wraps a 0 to 100 TrackBar in a user control that keeps its own float value. The settingValue
 * flag, raised around writes from code, lets trackBar_ValueChanged ignore them. Only user moves
 * update the value and raise the event.
 */
using System;
using System.Windows.Forms;

namespace Lornevia.EchoSounderViews.SounderViewForms
{
    /// <summary>
    /// The percent slider of an interpretation row (0 to 100). Moving the slider raises
    /// ValueChangedEvent; setting Value from code does not.
    /// </summary>
    public class PercentSlider : UserControl
    {
        public delegate void ValueChangedEventHandler(object sender, EventArgs args);

        public event ValueChangedEventHandler ValueChangedEvent;

        private readonly TrackBar trackBar = new TrackBar();
        private float value;
        private bool settingValue;

        public PercentSlider()
        {
            trackBar.Minimum = 0;
            trackBar.Maximum = 100;
            trackBar.TickStyle = TickStyle.None;
            trackBar.Dock = DockStyle.Fill;
            trackBar.ValueChanged += new EventHandler(trackBar_ValueChanged);
            Controls.Add(trackBar);
        }

        /// <summary>
        /// The percent shown.
        /// </summary>
        public float Value
        {
            get { return value; }
            set
            {
                this.value = value;
                settingValue = true;
                try
                {
                    // The float is rounded and clamped only for the bar, because TrackBar rejects
                    // values outside its range. The stored value stays as given: 150.4 is kept but
                    // shown as 100.
                    trackBar.Value = Math.Max(trackBar.Minimum, Math.Min(trackBar.Maximum, (int)Math.Round(value)));
                }
                finally
                {
                    // Cleared in finally, so a throwing write cannot leave later user moves
                    // ignored.
                    settingValue = false;
                }
            }
        }

        private void trackBar_ValueChanged(object sender, EventArgs e)
        {
            if (settingValue)
                return;
            // A user move stores the bar's whole number, so any fraction set earlier is lost.
            value = trackBar.Value;
            ValueChangedEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}
