/*
 * Edits an echogram's TS-response upper and lower limits and follow-gain flag through the same
 * acquire, edit, accept and release cycle as the scattering-volume form. Binding uses the first
 * parameter, or else the selected echogram of the first IModeControl child of the window manager.
 * The setters require the upper limit to stay at least 1 above the lower limit. Values that break
 * this are dropped without notice.
 */
using System.Linq;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.EchoSounderViews.WpfEchogram.Forms {
    public class TsResponseFormControlViewModel : FormControlViewModel {
        private IEchogramConfiguration _echogram;
        private double _upperLimit;
        private double _lowerLimit;
        private bool _followGain;

        public TsResponseFormControlViewModel(IFormService formService) : base(formService) {
            HelpId = "tsf.html";
            Name = "TsResponseFormControlViewModel";
        }
        public override void OnAcquireServices(object[] parameters) {
            if ((parameters != null) && (parameters.Length > 0)) {
                _echogram = parameters[0] as IEchogramConfiguration;
            }
            if (_echogram == null) {
                var wMgr = ServiceProvider.GetService(typeof(IWindowManager2)) as IComponentInfo;
                if (wMgr != null){
                    var modeCtrl = wMgr.Children.OfType<IModeControl>().FirstOrDefault();
                    if (modeCtrl != null) {
                        _echogram = modeCtrl.SelectedEchogram as IEchogramConfiguration;
                    }
                }
            }
            if (_echogram != null) {
                _echogram.NotifyTsResponseLimitsChanged += Echogram_NotifyTsResponseLimitsChanged;
                // Lower first: with both fields still 0, an upper limit below 1 would be rejected
                // before the lower limit moved down.
                LowerLimit = _echogram.TsResponseLowerLimit;
                UpperLimit = _echogram.TsResponseUpperLimit;
                FollowGain = _echogram.TsResponseLimitsGain;
                // The loading writes set HasChanges, so it is reset here to mark the form as
                // unedited.
                HasChanges = false;
            }
            base.OnAcquireServices(parameters);
        }

        private void Echogram_NotifyTsResponseLimitsChanged(double upperLimit, double lowerLimit) {
            // Whichever limit is moved first keeps the gap rule true for the intermediate state. A
            // lower range moves lower first; otherwise upper moves first.
            if (upperLimit < LowerLimit + 1) {
                LowerLimit = lowerLimit;
                UpperLimit = upperLimit;
            } else {
                UpperLimit = upperLimit;
                LowerLimit = lowerLimit;
            }
            HasChanges = false;
        }

        public override void OnReleaseServices() {
            if (_echogram != null) {
                _echogram.NotifyTsResponseLimitsChanged -= Echogram_NotifyTsResponseLimitsChanged;
                _echogram = null;
            }
            base.OnReleaseServices();
        }

        public override bool OnAcceptChanges() {
            if (_echogram == null) return false;

            // The handler is unsubscribed during the write-back so that this view model does not
            // react to notifications for values it is itself storing.
            _echogram.NotifyTsResponseLimitsChanged -= Echogram_NotifyTsResponseLimitsChanged;
            _echogram.TsResponseLowerLimit = LowerLimit;
            _echogram.TsResponseUpperLimit = UpperLimit;
            _echogram.TsResponseLimitsGain = FollowGain;
            _echogram.NotifyTsResponseLimitsChanged += Echogram_NotifyTsResponseLimitsChanged;
            // Unlike a bare true, the accept result here comes from the base form.
            return base.OnAcceptChanges();
        }

        public double UpperLimit {
            get { return _upperLimit; }
            set {
                // A rejected value raises no PropertyChanged, so a bound view is not told the
                // value stayed unchanged.
                if (value < LowerLimit + 1) return;
                _upperLimit = value;
                OnPropertyChanged("UpperLimit");
                HasChanges = true;
            }
        }

        public double LowerLimit {
            get { return _lowerLimit; }
            set {
                if (value > UpperLimit - 1) return;
                _lowerLimit = value;
                OnPropertyChanged("LowerLimit");
                HasChanges = true;
            }
        }
        
        public bool FollowGain {
            get { return _followGain; }
            set {
                _followGain = value;
                OnPropertyChanged("FollowGain");
                HasChanges = true;
            }
        }

        public double UpperLimitMaximum {
            get { return 0.0; }
        }

        /// <summary>
        /// The lower bound offered to the view. Neither setter checks it.
        /// </summary>
        public double LowerLimitMinimum {
            get { return -120.0; }
        }
    }
}
