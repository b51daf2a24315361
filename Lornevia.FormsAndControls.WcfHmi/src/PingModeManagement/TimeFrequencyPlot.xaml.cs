/*
 * Draws the pings held by TimeFrequencyPlotViewModel as rectangles on the Graph canvas, with
 * transmit time along x and frequency along y. The constructor creates the view model, which sets
 * the margins and frequency bounds on this control and calls UpdateGraph each time it rebuilds its
 * ping list. A resize of the canvas also redraws it. UpdateGraph first fits the scales to the data
 * and then draws a bar and a label for each ping.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;


namespace Lornevia.FormsAndControls.WcfHmi.PingModeManagement
{
    public partial class TimeFrequencyPlot : FormBase2
    {
        private double _fMin;
        private double _fMax;
        /// <summary>
        /// Both setters keep this equal to FMax - FMin, and SetScaleAuto may widen it further.
        /// </summary>
        private double _fSpan;

        public IServiceProvider ServiceProvider;

        public double FMin
        {
            get { return _fMin; }
            set
            {
                _fMin = value;
                _fSpan = _fMax - _fMin;
            }

        }

        public double FMax
        {
            get { return _fMax; }
            set
            {
                _fMax = value;
                _fSpan = _fMax - _fMin;
            }
        }

        public int BottomMargin { get; set; }
        public int LeftMargin { get; set; }

        /// <summary>
        /// This is the length of the time axis in milliseconds.
        /// </summary>
        private double _tSpan = 5;

        public TimeFrequencyPlot()
        {
            _fSpan = _fMax - _fMin;
            InitializeComponent();

            ViewModel = new TimeFrequencyPlotViewModel(this);
            FormBottomLine.Content = ViewModel;

            Graph.Visibility = Visibility.Visible;
            Graph.SizeChanged += graph_SizeChanged;
        }

        public void UpdateGraph()
        {
            // Clearing the canvas first makes each redraw start empty instead of stacking on the
            // old bars.
            Graph.Children.Clear();

            var pingDataList = ((TimeFrequencyPlotViewModel)ViewModel).PingDataList;
            SetScaleAuto(pingDataList);

            foreach (var pingData in pingDataList)
            {
                for (int i = 0; i < 10; i++) // retry loop
                    if (DrawBar(Graph, pingData))
                        break;
            }
        }
           
        private bool DrawBar(Canvas canvas, PingTfpd pingdata)
        {
            // The plot area is the canvas minus the margins. Bar height is bandwidth as a share of
            // _fSpan, and bar width is pulse length in ms as a share of _tSpan.
            double height = canvas.ActualHeight - BottomMargin;
            double width = canvas.ActualWidth - LeftMargin;
            if (width < 0)
                width = 0;

            Rectangle bar = new Rectangle
                {
                    Height = (pingdata.Bandwidth*height)/_fSpan,
                    Width = (pingdata.Duration*1000.0)*width/_tSpan
                };
            bar.SetResourceReference(Shape.FillProperty, "ButtonBackground");
            bar.SetResourceReference(Shape.StrokeProperty, "ButtonFrame");

            // Top is the upper band edge, fc + BW/2, measured down from the top edge. With a plot
            // height of 300, FMin 65000, a span of 40000, fc 85000 and BW 4000, top = 300 -
            // 300*22000/40000 = 135, and the bar is 30 high.
            double top = height - height*(pingdata.Frequency + pingdata.Bandwidth/2.0 - _fMin)/_fSpan;
            Canvas.SetTop(bar, top);

            // The x position is the transmit delay in ms scaled to the plot width.
            double left = width*pingdata.TxDelay*1000.0/_tSpan;
            Canvas.SetLeft(bar, left);

            // The invariant culture fixes the decimal point in the tooltip whatever the UI culture
            // is.
            string measure = pingdata.PingName + ": fc=" + (pingdata.Frequency/1000.0).ToString("F1", CultureInfo.InvariantCulture) + "kHz" +
                             ", Pl=" + (pingdata.Duration*1000.0).ToString("F1", CultureInfo.InvariantCulture) + "ms" +
                             ", BW=" + (pingdata.Bandwidth/1000.0).ToString("F1", CultureInfo.InvariantCulture) + "kHz";

            bar.ToolTip = measure;

            canvas.Children.Add(bar);

            var barText = new TextBlock() { FontSize = 14};

            barText.Text = pingdata.PingName ?? "No name ...";

            barText.SetResourceReference(TextBlock.ForegroundProperty, "ButtonText");
            barText.ToolTip = measure;
            Canvas.SetTop(barText, top + 1);
            Canvas.SetLeft(barText, left + 1);
            canvas.Children.Add(barText);

            return true;
        }

        /// <summary>
        /// This only ever widens _fSpan to the data's frequency spread, and minFreq ignores
        /// frequencies of zero or below. With no pings the span is negative, so _fSpan is unchanged
        /// and _tSpan becomes 1.
        /// </summary>
        private void SetScaleAuto(List<PingTfpd> plotData)
        {
            double maxFreq = 0;
            double minFreq = double.MaxValue;
            double maxTime = 0;

            foreach (var pingData in plotData)
            {
                if (pingData.Frequency > maxFreq)
                    maxFreq = pingData.Frequency;

                if (pingData.Frequency < minFreq && pingData.Frequency > 0)
                    minFreq = pingData.Frequency;

                if (maxTime <= pingData.TxDelay + pingData.Duration)
                    maxTime = pingData.TxDelay + pingData.Duration;
            }

            double span = maxFreq - minFreq;

            if (_fSpan < span)
                _fSpan = span;

            // This is the latest end time in ms plus 1, truncated: an end at 0.0123 s gives 13 ms.
            _tSpan = (int) (maxTime*1000.0 + 1.0);
        }

        private void graph_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateGraph();
        }
    }
}
