/*
 * Draws one depth or height sensor as a scrolling line on the echogram canvas, optionally with a
 * second line offset by the trawl opening. A point is accepted only when the value and quality
 * notifications carry the same time and quality exceeds 20. AcceptPoint then maps it to a ping and
 * depth through CalculatePoint, stores it in a capped history, reports the main depth, and queues
 * AddPoint on the dispatcher. Redraw rebuilds both lines from the histories, Scroll shifts them,
 * and GetTrawlSegments copies the history for a ping range. Both histories are changed and
 * enumerated under the one lock on _lineHistory.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Threading;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

namespace Lornevia.EchoSounderViews.WpfEchogram
{
    class TrawlLineParameter : TrawlInfoParameter
    {
        TrawlInfo _parent;
        ScrollLine _myLine;
        ScrollLine _underTelna;
        readonly string _displayName;
        /// <summary>
        /// Ping to adjusted depth for the trawl line and, in _uLineHistory, ping to depth plus
        /// opening. Once a list passes 1000 entries, the lowest pings are removed until 900 remain.
        /// </summary>
        readonly SortedList<long, double> _lineHistory = new SortedList<long, double>();
        readonly SortedList<long, double> _uLineHistory = new SortedList<long, double>();
        readonly int _lineNumber = 1;
        /// <summary>
        /// Set when the display name contains "Height"; the sensor value is then measured up from
        /// the bottom and converted to a depth.
        /// </summary>
        bool heightType = false;
        /// <summary>
        /// Refreshed from the view's echogram type on every CreateClearLines call.
        /// </summary>
        bool bottomEchogram = false;
        /// <summary>
        /// Times of the last value and quality notifications; a point is taken only when they
        /// match.
        /// </summary>
        ulong valueTime = 0;
        ulong qualityTime = 0;

        public TrawlLineParameter(string id, IComponentInfo component, IParameterServerDN srv, string displayName, int lineNumber, TrawlInfo parent)
            : base(id, component, srv)
        {
            _displayName = displayName;
            if (_displayName != null && _displayName.Contains("Height")) heightType = true;
            _lineNumber = lineNumber;
            _parent = parent;
            // Height lines show the opening by default; TrawlInfo may turn it on for others.
            DisplayOpening = heightType;
        }

        protected override void InitializeParameters()
        {
            // The quality proxy is added before the base adds the value proxy and subscribes both
            // together.
            parameterSet.Add(qualityValue.Initialize(EKText.FishingGearManagerString + "/" + sensorID + "/" + sensorValueName + "/" + EKText.QualityString));
            qualityValue.ValueChangeEvent += new ValueChangeEventHandler(qualityValue_ValueChangeEvent);
            base.InitializeParameters();
        }

        void qualityValue_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            qualityTime = args.parameterTime;
            // Whichever notification completes the pair triggers the point. Example: value at time
            // 500 then quality 25 at 500 accepts it, quality 20 does not. A repeated notification
            // with the same time accepts again, and the history ignores the repeated ping.
            if (qualityTime == valueTime && qualityValue.GetValue() > 20)
            {
                AcceptPoint();
            }
        }

        protected override void sensorValue_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            valueTime = args.parameterTime;
            if (qualityTime == valueTime && qualityValue.GetValue() > 20)
            {
                AcceptPoint();
            }
        }

        void AcceptPoint()
        {
            // Points are dropped until a view is known; World2View is cached on first use.
            if (parentView == null) return;
            if (_world2View == null) _world2View = parentView.World2View;

            int result = 0;
            long pingNum;
            // The view's last ping time is used, not the notification time.
            ulong time = parentView.LastPingTime;
            double depth = CalculatePoint(time, sensorValue.GetValue(), out result, out pingNum);
            // -10 is CalculatePoint's signal that the bottom depth was below 2, so the point is
            // skipped.
            if (result == -10) return;
            // -20 means no lower point; AddPoint draws the lower point only when depth2 is above
            // -15.
            double depth2 = -20;
            if (DisplayOpening)
            {
                // The lower line needs a positive opening or existing lower history; with opening
                // 0 and history present, depth2 equals depth.
                if (_parent.TrawlOpening > 0 || _uLineHistory.Count > 0)
                {
                    depth2 = depth + _parent.TrawlOpening;
                    lock (_lineHistory)
                    if (!_uLineHistory.Keys.Contains(pingNum))
                    {
                        _uLineHistory.Add(pingNum, depth2);
                        if (_uLineHistory.Count > 1000)
                        {
                            while (_uLineHistory.Count > 900)
                                _uLineHistory.RemoveAt(0);
                        }
                    }
                }
            }
            // The main line reports its depth whether or not the trawl is shown.
            if (MainDepth)
            {
                _parent.NewDepth(depth);
            }
            // The lambda captures this point's values, so it draws them even if later points
            // arrive before it runs.
            if (showTrawl)
            {
                // Make sure it is done onthe Wpf thread
                parentView.Dispatcher.BeginInvoke(DispatcherPriority.Input, new DispatcherOperationCallback(
                    delegate(object d)
                    {
                        AddPoint(pingNum, depth, depth2, result, time);
                        return null;
                    }), null);
            }
        }
        void AddPoint(long pingNum, double depth, double depth2, int resultD, ulong time)
        {
            try
            {
                // Lines are created lazily; with no view they stay null and the point is dropped.
                if (_myLine == null)
                    CreateClearLines();
                if (_myLine == null) return;
                if (_world2View == null) return;
                double y = 0;
                // A nonzero result from CalculatePoint skips the depth conversion and the drawing.
                // Redraw always passes 0.
                if (resultD == 0)
                    y = _world2View.Depth2Pixel(depth, 0, pingNum, out resultD);
                double x = 0;
                int result = 0;
                if (resultD == 0)
                {
                    x = _world2View.Ping2Pixel(pingNum, 0, out result);
                    // A Ping2Pixel result of 2 leaves the point off the line.
                    if (result != 2)
                        _myLine.AddPoint(new Point(x, y));
                }

                // If the upper depth failed, x is still 0 here, so the lower point is skipped too.
                if (DisplayOpening && _underTelna != null && resultD == 0 && result != 2 && depth2 > -15)
                {
                    double y2 = _world2View.Depth2Pixel(depth2, 0, pingNum, out resultD);
                    _underTelna.AddPoint(new Point(x, y2));
                }
            }
            catch (Exception ee)
            {
                // Exceptions are logged and swallowed so a bad point does not stop later ones.
                MsgLog.LogDebugMessage("TrawlInfo caught exception in Line:AddPoint. " + ee.Message);
            }
        }

        /// <summary>
        /// Returns the depth to draw, the ping it belongs to and a combined result, where 0 means
        /// usable. Without a World2View the depth comes back unchanged with ping 0 and nothing
        /// stored.
        /// </summary>
        double CalculatePoint(ulong time, double depth, out int resultD, out long pingNum)
        {
            resultD = 0;
            pingNum = 0;
            int result;
            double calcDepth = depth;
            if (_world2View == null) return depth;
            if (heightType)
            {
                pingNum = _world2View.Time2Ping(time, 0, out result);
                // For a height sensor, the trawl's depth (bottom minus height) is used for the
                // slant correction below.
                calcDepth = _world2View.DepthAtPing(pingNum, out resultD) - depth;
            }
            // When the distance is above 0.2 and, less 20, within the view distance scaled by
            // 1852, the point is placed behind the current ping. Example: distance 500 and depth
            // 300 give sqrt(250000 - 90000) = 400, divided by 1852 before finding the ping. If the
            // distance does not exceed the depth it is used as is.
            if (_parent.Distance2Trawl - 20 < _world2View.ViewDistance * 1852 && _parent.Distance2Trawl > 0.2)
            {
                long firstPing = _world2View.Time2Ping(time, 0, out result);
                double trawlDist = _parent.Distance2Trawl;
                if (_parent.Distance2Trawl > calcDepth)
                    trawlDist = Math.Sqrt((trawlDist * trawlDist) - (calcDepth * calcDepth));
                trawlDist = trawlDist/1852;
                pingNum = _world2View.PingRelativeDistance(firstPing, trawlDist, out result);
            }
            else
            {
                pingNum = _world2View.Time2Ping(time, 0, out result);
            }
            if (heightType)
            {
                // A bottom-referenced echogram draws height as a negative offset; otherwise depth
                // is the bottom depth at the chosen ping minus the height.
                if (bottomEchogram)
                {
                    depth = -depth;
                }
                else
                {
                    double bDepth = _world2View.DepthAtPing(pingNum, out resultD);
                    if (bDepth < 2)
                    {
                        resultD = -10;
                        return 0;
                    }
                    depth = bDepth - depth;
                }
            }
            else
            {
                // Depth sensors on a bottom-referenced echogram are drawn relative to the bottom.
                if (bottomEchogram) depth -= _world2View.DepthAtPing(pingNum, out resultD);
            }
            // Only fully successful points are stored; otherwise both results are summed so the
            // caller sees a nonzero result.
            if (resultD == 0 && result == 0)
            {
                lock (_lineHistory)
                if (!_lineHistory.Keys.Contains(pingNum))
                {
                    _lineHistory.Add(pingNum, depth);
                    if (_lineHistory.Count > 1000)
                    {
                        while (_lineHistory.Count > 900)
                            _lineHistory.RemoveAt(0);
                    }
                }
            }
            else
            {
                resultD += result;
            }
            return depth;
        }

        /// <summary>
        /// Adopts the given view, recreates or clears both lines and replays the history. depth2 is
        /// not reset between pings, so a ping with no lower entry repeats the last lower depth
        /// found; before any is found it stays -20 and no lower point is drawn.
        /// </summary>
        internal override void Redraw(EchogramView echogramView)
        {
            parentView = echogramView;
            if (parentView != null)
                _world2View = parentView.World2View;
            CreateClearLines();
            double depth2 = -20;
            lock (_lineHistory)
            foreach (long pingNum in _lineHistory.Keys)
            {
                if (DisplayOpening && _uLineHistory.Keys.Contains(pingNum))
                    depth2 = _uLineHistory[pingNum];

                AddPoint(pingNum, _lineHistory[pingNum], depth2, 0, 0);
            }
        }

        internal override void Scroll(double scrollWidth)
        {
            if (_myLine != null)
            {
                _myLine.Scroll(0, scrollWidth);
            }
            if (_underTelna != null)
            {
                _underTelna.Scroll(0, scrollWidth);
            }
        }

        void CreateClearLines()
        {
            if (parentView == null) return;
            int eResult;
            object pEquipType;
            parentView.GetParameter_r(EKText.EchogramTypeString, out pEquipType, out eResult);
            bottomEchogram = (((string)pEquipType) == EKText.BottomString);
            if (_myLine == null)
            {
                _myLine = new ScrollLine();
                string tColor = "TrendColor" + _lineNumber.ToString("D02", CultureInfo.InvariantCulture);
                _myLine.SetColor(tColor);
                _myLine.SetTooltip(_displayName);
                parentView.echogramCanvas.Children.Add(_myLine);
            }
            else
            {
                _myLine.ClearPoints();
            }
            // The lower line exists only while the opening is shown.
            if (DisplayOpening)
            {
                if (_underTelna == null)
                {
                    _underTelna = new ScrollLine();
                    string tColor = "TrendColor" + _lineNumber.ToString("D02", CultureInfo.InvariantCulture);
                    _underTelna.SetColor(tColor);
                    _underTelna.SetTooltip(_displayName + " Bottom Gear");
                    parentView.echogramCanvas.Children.Add(_underTelna);
                }
                else
                {
                    _underTelna.ClearPoints();
                }
            }
        }

        /// <summary>
        /// Lines are removed from the canvas while parentView is still set, because ClearLines
        /// needs it; references, histories and subscriptions are released afterwards.
        /// </summary>
        internal override void Close()
        {
            ClearLines();
            parentView = null;
            _parent = null;
            lock (_lineHistory)
            {
                _uLineHistory.Clear();
                _lineHistory.Clear();
            }
            base.Close();
        }

        /// <summary>
        /// Expects parentView to be set whenever a line exists.
        /// </summary>
        void ClearLines()
        {
            if (_myLine != null)
            {
                _myLine.ClearPoints();
                parentView.echogramCanvas.Children.Remove(_myLine);
                _myLine = null;
            }
            if (_underTelna != null)
            {
                _underTelna.ClearPoints();
                parentView.echogramCanvas.Children.Remove(_underTelna);
                _underTelna = null;
            }
        }

        /// <summary>
        /// With a view, the work runs on its dispatcher and reads showTrawl when it executes, so
        /// after quick toggles the last value set decides.
        /// </summary>
        internal override bool ShowTrawl
        {
            set
            {
                showTrawl = value;
                if (parentView != null)
                {
                    // Make sure it is done onthe Wpf thread
                    parentView.Dispatcher.BeginInvoke(DispatcherPriority.Input, new DispatcherOperationCallback(
                        delegate(object d)
                        {
                            if (showTrawl)
                                CreateClearLines();
                            else
                                ClearLines();
                            return null;
                        }), null);
                }
                // If parent is null, the trawl is displayed before the echogram is completely loaded
                // and the ShowTrawl will therefor be called more than once.
                else
                {
                    if (showTrawl)
                        CreateClearLines();
                    else
                        ClearLines();
                }
            }
        }

        /// <summary>
        /// Copies history entries with pings in the half-open range from startPing to stopPing:
        /// uLine from the trawl line, lLine from the opening line. Example: pings 10, 11 and 12
        /// with range 10 to 12 give 10 and 11. Returns true if either copy is non-empty.
        /// </summary>
        internal override bool GetTrawlSegments(long startPing, long stopPing, out int color, out SortedList<long, double> uLine, out SortedList<long, double> lLine)
        {
            bool gotData = false;
            color = _lineNumber;
            uLine = new SortedList<long, double>();
            lock (_lineHistory)
            foreach (var pair in _lineHistory)
            {
                if (pair.Key >= startPing && pair.Key < stopPing)
                {
                    uLine.Add(pair.Key, pair.Value);
                    gotData = true;
                }
            }
            lLine = new SortedList<long, double>();
            lock (_lineHistory)
            foreach (var pair in _uLineHistory)
            {
                if (pair.Key >= startPing && pair.Key < stopPing)
                {
                    lLine.Add(pair.Key, pair.Value);
                    gotData = true;
                }
            }
            return gotData;
        }
        /// <summary>
        /// Read each time a point is accepted or drawn; changing it affects later points only.
        /// </summary>
        public bool DisplayOpening { get; set; }
        public string DisplayName { get { return _displayName; } }
        /// <summary>
        /// Set by TrawlInfo.SetMain; only the main line raises NewDepth.
        /// </summary>
        public bool MainDepth { get; set; }
    }
}
