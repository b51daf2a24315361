/*
 * Tracks the trawl sensors reported by a fishing gear manager and keeps one TrawlInfoParameter per
 * sensor key, drawing the depth and height ones as lines on an echogram. The constructor
 * subscribes to the sensor list and replays its current value through NotifyValueChanged. That
 * method adds entries for new sensors, closes and drops entries whose key no longer appears, and
 * then picks the main line. Redraw, scroll, show and segment requests fan out over the same sorted
 * entry list, and Close releases the entries and both kinds of subscription. Distance and opening
 * come from a sensor when one was found and its manual flag is off, otherwise from a manual
 * parameter; TrawlLineParameter reads them back through this class and reports the main depth
 * through NewDepth.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using System.Windows;

namespace Lornevia.EchoSounderViews.WpfEchogram
{
    class TrawlInfo : IParameterSubscriber2
    {
        /// <summary>
        /// Incremented by NotifyAttributeChanged for each attribute change on the sensor list
        /// subscription.
        /// </summary>
        int attrCount = 0;
        IParameterServerDN _parameterServer;
        ParameterProxySet _parameterSet;
        IParameterProviderDN _fishingGearMgr;
        EchogramView _parent;
        /// <summary>
        /// The two flags decide whether Distance2Trawl and TrawlOpening read a sensor entry or the
        /// matching manual value; all four live under the fishing gear manager path.
        /// </summary>
        BoolParameterProxy distanceManual = new BoolParameterProxy();
        DoubleParameterProxy manualDistance = new DoubleParameterProxy();
        BoolParameterProxy openingManual = new BoolParameterProxy();
        DoubleParameterProxy manualOpening = new DoubleParameterProxy();
        /// <summary>
        /// Keyed by the ITI sensor name, or by a quality description plus the last two characters
        /// of the transducer name. SetMain's fallback and the opening propagation both depend on
        /// this key order.
        /// </summary>
        readonly SortedList<string, TrawlInfoParameter> _parameterList = new SortedList<string, TrawlInfoParameter>();
        /// <summary>
        /// Cached sources for Distance2Trawl and TrawlOpening; set once from the first matching
        /// sensor and reset to null when that entry is removed.
        /// </summary>
        TrawlInfoParameter distance2Trawl;
        TrawlInfoParameter trawlOpening;
        TrawlLineParameter mainTrawlLine;
        /// <summary>
        /// Only ever incremented, so numbers of removed lines are not handed out again.
        /// </summary>
        int _lineCount = 1;	// Used as the color number for drawing lines
        /// <summary>
        /// Notifications carrying any other cookie are ignored; reset to 0 once the subscription
        /// closes successfully.
        /// </summary>
        int _sensorListCookie;
        bool _showTrawl;

        /// <summary>
        /// srv is cast with "as", so a server of another type leaves _parameterServer null for
        /// every entry created from it. The sensor list is subscribed and replayed before the
        /// manual proxies are added and subscribed.
        /// </summary>
        public TrawlInfo(IParameterProviderDN fishingGearMgr, object srv, EchogramView echogramView)
        {
            _fishingGearMgr = fishingGearMgr;
            _parent = echogramView;
            _parameterServer = srv as IParameterServerDN;
            _parameterSet = new ParameterProxySet(_parameterServer);
            if (_fishingGearMgr != null)
            {
                object pValue;
                int result;
                _fishingGearMgr.SubscribeEx1_r(EKText.SensorListString, this, out _sensorListCookie, out pValue, out result);
                if (result >= 0)
                {
                    // Replays the subscribed value so the entries exist before the first real
                    // notification; the time argument is unused.
                    NotifyValueChanged(_sensorListCookie, pValue, 0, null);
                }
            }
            _parameterSet.Add(distanceManual.Initialize(EKText.FishingGearManagerString + "/Distance2TrawlManual"));
            _parameterSet.Add(manualDistance.Initialize(EKText.FishingGearManagerString + "/ManualDistance2Trawl"));
            _parameterSet.Add(openingManual.Initialize(EKText.FishingGearManagerString + "/TrawlOpeningManual"));
            _parameterSet.Add(manualOpening.Initialize(EKText.FishingGearManagerString + "/ManualTrawlOpening"));
            // One Subscribe call covers all four manual proxies added above.
            _parameterSet.Subscribe("Local");
        }
        /// <summary>
        /// Ends the sensor list subscription first, then closes each entry, then unsubscribes and
        /// terminates the manual proxies. Closed entries remain in _parameterList.
        /// </summary>
        public void Close()
        {
            if (_fishingGearMgr != null)
            {
                int result = -20;
                _fishingGearMgr.CloseSubscriptionEx_r(EKText.SensorListString, _sensorListCookie, out result);
                // The cookie is only cleared when the close call reports success.
                if (result >= 0) _sensorListCookie = 0;
                _fishingGearMgr = null;
            }
            foreach(var tlp in _parameterList.Values)
            {
                tlp.Close();
            }   
            if (_parameterSet != null)
            {
                _parameterSet.Unsubscribe();
                _parameterSet.Terminate();
                _parameterSet = null;
            }
            _parameterServer = null;
        }

        /// <summary>
        /// The given view becomes the parent only if none is set yet, but every entry redraws
        /// against the given view as passed, null included.
        /// </summary>
        internal void RedrawTrawl(EchogramView echogramView)
        {
            if (_parent == null) _parent = echogramView;
            foreach (var tlp in _parameterList.Values)
            {
                tlp.Redraw(echogramView);
            }
        }

        /// <summary>
        /// Passes the width to each entry; base entries ignore it and line entries shift their
        /// drawn lines.
        /// </summary>
        internal void ScrollTrawl(double scrollWidth)
        {
            foreach (var tlp in _parameterList.Values)
            {
                tlp.Scroll(scrollWidth);
            }
        }

        #region IParameterSubscriber2 Members

        public void NotifyAttributeChanged(int lCookie, string bstrAttribName, object vAttribValue, object pIUnkParam)
        {
            if (lCookie == _sensorListCookie)
            {
                attrCount++;
            }
        }

        // Called when sensor list is updated
        public void NotifyValueChanged(int lCookie, object vPar, ulong dwlTime, object pIUnkParam)
        {
            // vPar is not read; the current children of the fishing gear manager are read instead.
            // If no child list comes back, the pass skips adding and removing but still runs the
            // opening propagation and SetMain.
            if (lCookie == _sensorListCookie)
            {
                // received on startup and when transducer added/removed
                IEnumerable sensorList = (_fishingGearMgr as IComponentInfo).Children;
                if (sensorList != null)
                {
                    // Keys met in this pass; any existing key not in it is closed and dropped
                    // after the loop. A transducer whose sensor name query fails adds no keys, so
                    // its existing entries are dropped.
                    var seenKeys = new HashSet<string>();
                    foreach (var transducer in sensorList)
                    {
                        int result = 0;
                        object pType;
                        (transducer as IParameterProviderDN).GetParameter_r(EKText.SensorNameString, out pType, out result);
                        if (result >= 0)
                        {
                            string type = (string)pType;
                            // For ITI transducers the key is the sensor name itself, so only the
                            // first child creates an entry; later children find the key present.
                            // Example: "ITI Depth" with children A and B yields one line built
                            // from A.
                            if (type.Contains("ITI"))
                            {
                                string tTd = (transducer as IComponentInfo).Name;
                                seenKeys.Add(type);
                                foreach (IComponentInfo sensor in ((transducer as IComponentInfo).Children))
                                {
                                    if (!_parameterList.Keys.Contains(type))
                                    {
                                        // Depth and Height types become drawn lines; others are
                                        // value-only entries, of which the first "True range" and
                                        // the first "Opening" become the distance and opening
                                        // sources.
                                        if (type.Contains("Depth") || type.Contains("Height"))
                                        {
                                            // Post-increment, so the first line created gets
                                            // number 1. ITI lines get no ParentView here; their
                                            // view arrives with Redraw.
                                            _parameterList.Add(type, new TrawlLineParameter(tTd, sensor, _parameterServer, type, _lineCount++, this));
                                        }
                                        else
                                        {
                                            _parameterList.Add(type, new TrawlInfoParameter(tTd, sensor, _parameterServer));
                                            if (distance2Trawl == null && type.Contains("True range"))
                                            {
                                                distance2Trawl = _parameterList[type];
                                            }
                                            if (trawlOpening == null && type.Contains("Opening"))
                                            {
                                                trawlOpening = _parameterList[type];
                                            }
                                        }
                                        // New entries copy the current show flag.
                                        _parameterList[type].ShowTrawl = ShowTrawl;
                                    }
                                }
                            }
                            else
                            {
                                string tTd = (transducer as IComponentInfo).Name;
                                foreach (IComponentInfo quality in ((transducer as IComponentInfo).Children))
                                {
                                    // Only children whose names contain "_H" or "_D" become lines;
                                    // others are skipped.
                                    if (quality.Name.Contains("_H") || quality.Name.Contains("_D"))
                                    {
                                        // Example: description "Height" on transducer "Sensor12"
                                        // gives key "Height12". Names shorter than two characters
                                        // make Substring throw.
                                        string qKey = quality.Description + tTd.Substring(tTd.Length - 2, 2);
                                        seenKeys.Add(qKey);
                                        if (!_parameterList.Keys.Contains(qKey))
                                        {
                                            _parameterList.Add(qKey, new TrawlLineParameter(tTd, quality, _parameterServer, qKey, _lineCount++, this));
                                            if (_parent != null)
                                            {
                                                _parameterList[qKey].ParentView = _parent; // Abnormal way of transporting parent
                                                // Sets it directly.
                                            }
                                            _parameterList[qKey].ShowTrawl = ShowTrawl;
                                        }
                                    }
                                }
                           }
                        }
                    }
                    // Parameters whose sensors are no longer in the list are closed and dropped.
                    foreach (var key in _parameterList.Keys.Where(k => !seenKeys.Contains(k)).ToList())
                    {
                        // The keys were copied with ToList because removing from a SortedList
                        // while enumerating its Keys throws.
                        var removed = _parameterList[key];
                        _parameterList.Remove(key);
                        // Closing removes the lines from the canvas, so it runs on the Wpf thread.
                        if (_parent != null)
                            _parent.Dispatcher.BeginInvoke(new Action(removed.Close));
                        else
                            removed.Close();
                        // Clearing the cached references makes the getters fall back to manual
                        // values and lets SetMain choose again.
                        if (removed == distance2Trawl) distance2Trawl = null;
                        if (removed == trawlOpening) trawlOpening = null;
                        if (removed == mainTrawlLine) mainTrawlLine = null;
                    }
                }
                // If any line shows the opening, the first line in key order also gets it.
                // Example: "Depth01" and "Height02" (height lines show the opening by default)
                // leave both flagged. The flag is never cleared here.
                bool displayOpening = _parameterList.Values.OfType<TrawlLineParameter>().Any(tip => tip.DisplayOpening);
                if (displayOpening)
                {
                    foreach (var tip in _parameterList.Values)
                    {
                        if (tip is TrawlLineParameter)
                        {
                            (tip as TrawlLineParameter).DisplayOpening = true;
                            break;
                        }
                    }
                }
                // Runs after every sensor list notification, so the main line follows additions
                // and removals.
                SetMain();
            }
        }
        #endregion

        /// <summary>
        /// The main line prefers a name containing "Height0"; otherwise the first line in key
        /// order. Only the previous main line carries the flag, so it alone is cleared before choosing.
        /// </summary>
        private void SetMain()
        {
            bool gotMainDepth = false;
            if (mainTrawlLine != null) mainTrawlLine.MainDepth = false;
            foreach (var line in _parameterList.Values)
            {
                // DisplayName is the key the line was created with, so the match is on that key.
                if (line is TrawlLineParameter && (line as TrawlLineParameter).DisplayName != null && (line as TrawlLineParameter).DisplayName.Contains("Height0"))
                {
                    gotMainDepth = true;
                    (line as TrawlLineParameter).MainDepth = true;
                    mainTrawlLine = line as TrawlLineParameter;
                    break;
                }
            }
            if (!gotMainDepth)
            {
                foreach (var line in _parameterList.Values)
                {
                    if (line is TrawlLineParameter)
                    {
                        (line as TrawlLineParameter).MainDepth = true;
                        mainTrawlLine = line as TrawlLineParameter;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Entries are updated first, a redraw with the current parent follows only when turning
        /// on, and the stored flag is set last. Entries created later copy the stored flag.
        /// </summary>
        public bool ShowTrawl
        {
            get { return _showTrawl; }
            set
            {
                foreach (var tlp in _parameterList.Values)
                {
                    tlp.ShowTrawl = value;
                }
                if (value) RedrawTrawl(_parent);
                _showTrawl = value;
            }
        }

        /// <summary>
        /// Base entries report no data, so only lines contribute; each segment carries the line
        /// number as its color and the entry's opening flag.
        /// </summary>
        public void GetTrawlSegments(long startPing, long stopPing, out List<TrawlLineSegment> segments)
        {
            segments = new List<TrawlLineSegment>();
            foreach(var tlp in _parameterList.Values)
            {
                int color;
                SortedList<long, double> upper;
                SortedList<long, double> lower;
                bool gotData = tlp.GetTrawlSegments(startPing, stopPing, out color, out upper, out lower);
                if (gotData)
                {
                    bool doOpening = false;
                    if (tlp is TrawlLineParameter)
                        doOpening = (tlp as TrawlLineParameter).DisplayOpening;
                    segments.Add(new TrawlLineSegment(color, upper, lower, doOpening));
                }
            }
        }

        /// <summary>
        /// The setter writes only the manual parameter, so a set value shows through the getter
        /// only when the manual flag is on or no range sensor was found.
        /// </summary>
        public double Distance2Trawl
        {
            get 
            {
                if (distance2Trawl != null && !distanceManual.GetValue())
                    return distance2Trawl.CurrentValue;
                return manualDistance.GetValue(); 
            }
            set { manualDistance.SetValue(value); }
        }
        /// <summary>
        /// Same rule as Distance2Trawl, using the opening sensor and its manual flag and value.
        /// </summary>
        public double TrawlOpening
        {
            get 
            {
                if (trawlOpening != null && !openingManual.GetValue())
                    return trawlOpening.CurrentValue;
                return manualOpening.GetValue(); 
            }
            set { manualOpening.SetValue(value); }
        }
        #region Event OnNewTrawlDepth Details
        public event NewTrawlDepth OnNewTrawlDepth = null;
        /// <summary>
        /// Called by the main line for each accepted point, before any drawing happens.
        /// </summary>
        internal void NewDepth(double depth)
        {
            if (OnNewTrawlDepth != null)
            {
                OnNewTrawlDepth(depth);
            }
        }
        #endregion

    }
}
