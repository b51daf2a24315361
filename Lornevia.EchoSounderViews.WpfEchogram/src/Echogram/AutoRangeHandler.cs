/*
 * Adjusts an echogram's displayed range and range start as new depths arrive, each only while its
 * BoolParameter flag is set. SetNewDepth is the entry point: AutoRange runs first and
 * AutoRangeStart second, so the start adjustment sees any range that was just set. New range
 * values are snapped to a table that arrives as a ';'-separated "ValueList" attribute. The table
 * holds display-unit values, so figures are converted through the parent's DepthUnit on the way in
 * and back to internal units on the way out. After Release the parent reference is null, so no
 * other member may be called.
 */
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;

namespace Lornevia.EchoSounderViews.WpfEchogram.Echogram {
    internal class AutoRangeHandler {
        private EchogramDataModel _parent;

        /// <summary>
        /// Largest depth seen while growing. It is also passed to and replaced by MaxDepthInView
        /// together with _maxDepthIndex.
        /// </summary>
        private double _lastMaxDepth;

        private RangeTableWrapper RangeTables = new RangeTableWrapper();

        private readonly BoolParameter _autoRange = new BoolParameter();

        private readonly BoolParameter _autoRangeStart = new BoolParameter();

        /// <summary>
        /// Table entry one step below the last range chosen by FindNearest, in internal units. It
        /// is 0 when the first entry was chosen. A new table resets it to 10000 so that it does not
        /// cap the shrink test until the next lookup.
        /// </summary>
        private double _lastStepAbove=10000;
        /// <summary>
        /// Ping index stored with _lastMaxDepth; -1 means none has been recorded yet.
        /// </summary>
        private long _maxDepthIndex = -1;

        internal AutoRangeHandler(EchogramDataModel parent) {
            _parent = parent;
        }

        internal void Release() {
            _parent = null;
        }

        internal void RangeTableAttributeChangeEvent(object sender, AttributeChangeEventArgs args) {
            var attributeName = args.attributeName;
            if (attributeName == "ValueList") {
                object values = args.attributeValue;
                RangeTables.SetRangeTable(values.ToString().Split(';'));
                _lastStepAbove = 10000;
            }
        }

        private void AutoRange(double newDepth, long currentPing) {
            var range = (double)_parent.Range;
            var startRange = (double)_parent.RangeStart;
            // Depths of 3 or less, depths above 10000 and depths above the start are ignored.
            if (newDepth <= 3 || newDepth > 10000) return;
            if (newDepth < startRange) return;
            // Example: start 0, range 100 and _lastStepAbove 50 allow shrinking only for depths up
            // to 37.5. When _lastStepAbove is 0 this test can pass only when the depth equals the
            // start.
            if (newDepth - startRange <= 0.75 * (System.Math.Min(range, _lastStepAbove))) { // May Reduce range
                if ((((range + startRange) * 0.88) > (_lastMaxDepth = _parent.MaxDepthInView(_lastMaxDepth, ref _maxDepthIndex)))) { // Only reduce one step at a time
                    // Example table 10;20;50;100: a maximum in view of 40 gives 42, which is
                    // snapped up to 50. Because 50 is below 99, the range becomes 50, never less
                    // than 10.
                    var stepped = FindNearest((1.05*(_parent.MaxDepthInView(_lastMaxDepth, ref _maxDepthIndex) - startRange)), out _lastStepAbove, true);
                    if (stepped < 0.99 * range) {
                        _parent.Range.Set(System.Math.Max(stepped, 10));
                        return;
                    }
                }
            } else { // May Increase range
                if (newDepth > _lastMaxDepth) {
                    _lastMaxDepth = newDepth;
                    _maxDepthIndex = currentPing;
                }
                // Growth triggers at 85% of the span. Example: start 0, range 50, depth 45 gives
                // 45 × 1.15 = 51.75, which the example table snaps up to 100. This path has no
                // floor of 10.
                if ((newDepth - startRange) >= 0.85 * range) {
                    _parent.Range.Set(FindNearest((newDepth - startRange)* 1.15, out _lastStepAbove, true));
                }
            }
        }

        /// <summary>
        /// Finds the first table entry that is at least the input. If that is the first entry,
        /// valueAbove stays 0. If no entry is large enough, the last entry is both the result and
        /// valueAbove. With down false, the nearer neighbour is picked and ties go up: 30 between
        /// 20 and 50 gives 20.
        /// </summary>
        private double FindNearest(double inValue, out double valueAbove, bool down) {
            valueAbove = 0;
            if (_parent.Parent.DepthUnit != null) {
               inValue = ((IEngineeringUnitDisplayValue)_parent.Parent.DepthUnit).DisplayValue(inValue);
            }

            var flen = RangeTables.CurrentRangeTable.Length;
            var i = 0;
            var foundGreater = false;
            for (i = 0; i < flen; i++) {
                if (RangeTables.CurrentRangeTable[i] >= inValue) {
                    foundGreater = true;
                    break;
                }
            }
            if (i == 0) {
                return MakeInternalValue(0);
            }

            if (!foundGreater) {
                valueAbove = MakeInternalValue(flen - 1);    
                return MakeInternalValue(flen - 1);
            }

            if (!down && (RangeTables.CurrentRangeTable[i] - inValue) > (inValue - RangeTables.CurrentRangeTable[i - 1])) {
                if ((--i) == 0) {
                    return MakeInternalValue(0);
                }
            }
            valueAbove = MakeInternalValue(i - 1);    
            return MakeInternalValue(i);
        }

        private double MakeInternalValue(int index) {
            if (_parent.Parent.DepthUnit != null) {
                return _parent.Parent.DepthUnit.InternalValue(RangeTables.CurrentRangeTable[index]);
            }
            return RangeTables.CurrentRangeTable[index];
        }

        internal void SetRangeUnitChange() {
            // Re-snaps the current range to the nearest table entry, with a floor of 10, and
            // refreshes _lastStepAbove.
            _parent.Range.Set(System.Math.Max(FindNearest(_parent.Range.Value, out _lastStepAbove, false), 10));
        }

        private bool AutoRangeStart(double depth) {
            var range = (double) _parent.Range;
            var startRange = (double) _parent.RangeStart;
            int trigger = (int)(0.5 * range);
            const double absMaxStart = 10000;
            const double absMinStart = 0.0;

            // A depth of exactly 0 counts as handled and changes nothing.
            if (depth == 0.0) {
                return true;
            }

            if ((depth < 0.0) || (depth > absMaxStart) || (startRange < 0.0) || (range <= 0.0)) {
                if (depth < 0.0 || depth > absMaxStart) {
                    MsgLog.LogWarningMessage("Invalid depth = " + depth.ToString("F2") + " in AutoRangeStart");
                }
                if (range <= 0) {
                    MsgLog.LogWarningMessage("Invalid range = " + range.ToString("F2") + " in AutoRangeStart");
                }
                if (startRange < 0) {
                    MsgLog.LogWarningMessage("Invalid start range = " + startRange.ToString("F2") + " in AutoRangeStart");
                }
                return false;
            }
            //---------Step = 1/5 af range; Trigger 50% of range;
            int step = (int)(range) / 5;
            if (step == 0) step = 1;  // Prevent division by zero
            var newStart = startRange;
            if (depth <= (startRange + (.2 * range))) { 
                //In the top 20 % , move up if depth above behind 50 % trigger (single step)
                if (depth > trigger) {
                    // The trigger compares absolute depth with half the range, not depth below the
                    // start. Example: range 100, start 100, depth 110 gives (60 / 20) × 20 = 60.
                    newStart = ((int)(depth - (0.5 * range)) / step) * step;
                } else {
                    newStart = 0;
                }
            } else if (depth >= (startRange + (.8 * range))) {// Bottom 20%  , move by full step  
                // Example: range 100, start 0, depth 85 gives step 20 and new start 20. The depth
                // then sits at 65% of the view.
                newStart = ((int)(depth - (0.5 * range)) / step) * step;
            } else if (((int)startRange % step) != 0) { // Initial Non Aligned start --> Make it Aligned
                // A negative result truncates toward zero and is then clamped to 0 below.
                newStart = ((int)(depth - trigger) / step) * step;
            }

            // Check new Startrange to be within allowed limits
            if (newStart < absMinStart) {
                newStart = absMinStart;
            }
            else if (newStart > absMaxStart) {
                newStart = absMaxStart;
            }

            // The parameter is written only when the start really moves.
            if (System.Math.Abs(newStart - startRange) > 0.0001) {
                _parent.RangeStart.Set(newStart);
            }
            return true;
        }

        /// <summary>
        /// Disabling clears both flag values, locks the start flag and marks auto-range as not
        /// enabled. Enabling only restores the Enabled attribute and unlocks the start flag; it
        /// leaves both values as they are.
        /// </summary>
        internal void AutoRangeEnable(bool enabled) {
            if (enabled) {
                _autoRange.SetAttribute(ParamAttributes.Enabled, 1);
                _autoRangeStart.Unlock();
            } else {
                _autoRange.Set(false);
                _autoRangeStart.Set(false);
                _autoRangeStart.Lock();
                _autoRange.SetAttribute(ParamAttributes.Enabled, 0);
            }
        }

        internal bool IsEnabled() {
            int status;
            object valueObj;
            string valueStr;
            // Only a successful read (status 0) of a 0 attribute counts as disabled, and that case
            // also clears both flags. Any other outcome reports enabled.
            _autoRange.GetAttribute_r(ParamAttributes.Enabled, out valueObj, out status, out valueStr);
            if ((status == 0) && ((int)valueObj == 0)) {
                _autoRange.Set(false);
                _autoRangeStart.Set(false);
                return false;
            }
            return true;
        }

        internal void SetNewDepth(double newDepth, long currentPing) {
            if (AutoRangeValue) AutoRange(newDepth, currentPing);
            if (AutoRangeStartValue) AutoRangeStart(newDepth);
        }

        internal bool AutoRangeValue { get { return (bool)_autoRange; } }
        internal bool AutoRangeStartValue { get { return (bool)_autoRangeStart; } }

        internal BoolParameter AutoRangeParam { get { return _autoRange; } }
        internal BoolParameter AutoRangeStartParam { get { return _autoRangeStart; } }
    }
}
