/*
 * A tab page that lays a row of settings over a MatrixView, which fills the rest of the page. Each
 * settings control passes its new value straight to the view through SetInfo, under the keys
 * "BiteMode", "StartSample" and "SampleRange". Two labels show text given through SetTransmitPulse
 * and SetTestSignal. Label updates go through BeginInvoke when they come from another thread.
 */
using System;
using System.Windows.Forms;

namespace Lornevia.PerformancePrediction.TdElementInfo
{
    /// <summary>
    /// Tab page of the element matrix: the BITE mode, start sample and sample range above the
    /// MatrixView, and the test signal and transmit pulse the view reports.
    /// </summary>
    public class MatrixTabPage : TabPage
    {
        /// <summary>
        /// These defaults seed both the view's constructor and the boxes' starting values, so the
        /// view and the controls agree before the user touches anything.
        /// </summary>
        private const int DefaultStartSample = 0;
        private const int DefaultSampleRange = 100;

        private readonly ComboBox biteModeBox = new ComboBox();
        private readonly NumericUpDown startSampleBox = new NumericUpDown();
        private readonly NumericUpDown sampleRangeBox = new NumericUpDown();
        private readonly Label testSignalLabel = new Label();
        private readonly Label transmitPulseLabel = new Label();

        public MatrixTabPage(IInformation topLevel)
        {
            Text = "Matrix";
            // The change handlers below read the View property when they fire, so View must be set
            // before any control can raise an event.
            View = new MatrixView(topLevel, this, BITEModeType.None, DefaultStartSample, DefaultSampleRange,
                DecimationMethodType.Average, true, 0.1, 1.0, Double2LevelConverter.ScaleMethodType.Logarithmic,
                ScaleColorType.Color256, 15, 30, true);
            View.Dock = DockStyle.Fill;

            biteModeBox.Name = "biteModeBox";
            biteModeBox.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (BITEModeType mode in Enum.GetValues(typeof(BITEModeType)))
            {
                biteModeBox.Items.Add(mode);
            }
            // The selection is set before the handler is attached, so building the page sends no
            // "BiteMode" to the view.
            biteModeBox.SelectedItem = BITEModeType.None;
            biteModeBox.SelectedIndexChanged += (sender, e) => View.SetInfo("BiteMode", biteModeBox.SelectedItem);

            startSampleBox.Name = "startSampleBox";
            // The minimum stays at its default of 0 and the maximum is int.MaxValue, so the (int)
            // cast in the handler can't overflow.
            startSampleBox.Maximum = int.MaxValue;
            startSampleBox.Value = DefaultStartSample;
            startSampleBox.ValueChanged += (sender, e) => View.SetInfo("StartSample", (int)startSampleBox.Value);

            sampleRangeBox.Name = "sampleRangeBox";
            // DefaultSampleRange must lie between 1 and ElementAmplitudeData.MaxNumberOfSamples,
            // or setting Value below throws ArgumentOutOfRangeException.
            sampleRangeBox.Minimum = 1;
            sampleRangeBox.Maximum = ElementAmplitudeData.MaxNumberOfSamples;
            sampleRangeBox.Value = DefaultSampleRange;
            // The handler is attached after the starting value is set, so the view only hears
            // about changes the user makes.
            sampleRangeBox.ValueChanged += (sender, e) => View.SetInfo("SampleRange", (int)sampleRangeBox.Value);

            testSignalLabel.AutoSize = true;
            transmitPulseLabel.AutoSize = true;

            FlowLayoutPanel settings = new FlowLayoutPanel();
            settings.Dock = DockStyle.Top;
            settings.AutoSize = true;
            settings.Controls.Add(new Label { Text = "BITE mode", AutoSize = true });
            settings.Controls.Add(biteModeBox);
            settings.Controls.Add(new Label { Text = "Start sample", AutoSize = true });
            settings.Controls.Add(startSampleBox);
            settings.Controls.Add(new Label { Text = "Sample range", AutoSize = true });
            settings.Controls.Add(sampleRangeBox);
            settings.Controls.Add(testSignalLabel);
            settings.Controls.Add(transmitPulseLabel);

            // The view fills what the settings row leaves.
            Controls.Add(View);
            Controls.Add(settings);
        }

        /// <summary>
        /// The matrix shown on this page.
        /// </summary>
        public MatrixView View { get; private set; }

        /// <summary>
        /// Shows the transmitter voltage/current setting the view follows.
        /// </summary>
        public void SetTransmitPulse(int txVoltageCurrent)
        {
            SetText(transmitPulseLabel, "Tx voltage/current: " + txVoltageCurrent);
        }

        /// <summary>
        /// Shows the BITE test signal the view follows.
        /// </summary>
        public void SetTestSignal(float amplitude, float frequency)
        {
            SetText(testSignalLabel, "Test signal amplitude: " + amplitude + " frequency: " + frequency);
        }

        /// <summary>
        /// Parameter notifications may come on another thread than the window's.
        /// </summary>
        private void SetText(Label label, string text)
        {
            if (label.InvokeRequired)
            {
                // BeginInvoke returns at once and the text changes later on the window's thread;
                // text is captured by the lambda, so a later call can't alter it.
                label.BeginInvoke((MethodInvoker)(() => label.Text = text));
            }
            else
            {
                label.Text = text;
            }
        }
    }
}
