/*
 * Keeps per-ping depth bounds for a layer in two maps keyed by ping number, one for upper and one
 * for lower bounds. SetRange writes both maps, then OnRangeHistoryChanged copies the last
 * enumerated entries into StartRange and Range and notifies listeners. ClearHistory trims each map
 * to one entry under key 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.EchoSounderViews.RegionsManager.DepthLayer
{
    public class RangeHistory
    {
        string _layerType;

        /// <summary>
        /// Upper bound per ping, equal to the rangeStart given to SetRange; the lower map holds
        /// rangeStart plus range under the same key.
        /// </summary>
        readonly Dictionary<int, double> _upperRangeHistory = new Dictionary<int, double>();
        public Dictionary<int, double> UpperRangeHistory { get { return _upperRangeHistory; } }

        readonly Dictionary<int, double> _lowerRangeHistory = new Dictionary<int, double>();
        public Dictionary<int, double> LowerRangeHistory { get { return _lowerRangeHistory; } }

        public RangeHistory()
        {
            LayerType = EKText.SurfaceString;
        }
        /// <summary>
        /// A repeated ping number overwrites its earlier bounds rather than adding another entry.
        /// Example: SetRange(5, 50, 10) stores 10 as upper and 60 as lower for ping 5.
        /// </summary>
        public void SetRange(int pingNumber, double range, double rangeStart)
        {
            if (_upperRangeHistory.ContainsKey(pingNumber))
            {
                _upperRangeHistory[pingNumber] = rangeStart;
            }
            else
            {
                _upperRangeHistory.Add(pingNumber, rangeStart);
            }

            if (_lowerRangeHistory.ContainsKey(pingNumber))
            {
                _lowerRangeHistory[pingNumber] = rangeStart + range;
            }
            else
            {
                _lowerRangeHistory.Add(pingNumber, rangeStart + range);
            }

            this.OnRangeHistoryChanged(new EventArgs());
        }

        /// <summary>
        /// A map with more than one entry keeps only its last value, re-keyed to 0; a map with zero
        /// or one entry is left unchanged. No change event is raised.
        /// </summary>
        internal void ClearHistory()
        {
            if(_upperRangeHistory.Count > 1)
            {
                var myValue = _upperRangeHistory.Last();
                _upperRangeHistory.Clear();
                _upperRangeHistory.Add(0, myValue.Value);
            }
            if(_lowerRangeHistory.Count > 1)
            {
                var myValue = _lowerRangeHistory.Last();
                _lowerRangeHistory.Clear();
                _lowerRangeHistory.Add(0, myValue.Value);
            }
        }
        
        public double StartRange
        {
            get;
            set;
        }
        public double Range
        {
            get;
            set;
        }
        public string LayerType
        {
            get { return _layerType; }
            // LayerTypeChanged is raised on every set, even when the value is the same.
            set { _layerType = value; OnLayerTypeChanged(new EventArgs()); }
        }

        public event EventHandler RangeHistoryChanged;
        /// <summary>
        /// Each map needs at least one entry, which SetRange has just ensured. In the example
        /// above, StartRange becomes 10 and Range becomes 60 minus 10, so 50.
        /// </summary>
        internal void OnRangeHistoryChanged(EventArgs e)
        {
            StartRange = UpperRangeHistory.ElementAt<KeyValuePair<int, double>>(UpperRangeHistory.Count - 1).Value;
            Range = LowerRangeHistory.ElementAt<KeyValuePair<int, double>>(LowerRangeHistory.Count - 1).Value - StartRange;


            EventHandler handler = RangeHistoryChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        public event EventHandler<LayerTypeEventArgs> LayerTypeChanged;
        internal void OnLayerTypeChanged(EventArgs e)
        {
            EventHandler<LayerTypeEventArgs> handler = LayerTypeChanged;
            if (handler != null)
            {
                handler(this, new LayerTypeEventArgs(LayerType));
            }
        }
    }
}
