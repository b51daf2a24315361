/*
 * A form view model for editing an echogram's scattering-volume upper and lower limits and its
 * follow-gain flag. OnAcquireServices binds to the echogram passed as the first parameter, or else
 * to the selected echogram of the window manager's first IModeControl child. It then loads the
 * values and subscribes to limit-change notifications. OnAcceptChanges writes the edits back, and
 * OnReleaseServices unsubscribes. The setters keep the upper limit at least 1 above the lower one
 * and silently drop any value that would break this.
 */
using System.Linq;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.EchoSounderViews.WpfEchogram.Forms {
    public class ScatteringVolumeFormControlViewModel : FormControlViewModel {
        private IEchogramConfiguration _echogram;
        private double _upperLimit;
        private double _lowerLimit;
        private bool _followGain;

        public ScatteringVolumeFormControlViewModel(IFormService formService) : base(formService) {
            HelpId = "svf.html";
            Name = "ScatteringVolumeFormControlViewModel";
        }
        public override void OnAcquireServices(object[] parameters) {
            if ((parameters != null) && (parameters.Length > 0)) {
                _echogram = parameters[0] as IEchogramConfiguration;
            }
            if (_echogram == null) {
                var wMgr = ServiceProvider.GetService(typeof(IWindowManager2)) as IComponentInfo;
                if (wMgr != null) {
                    var modeCtrl = wMgr.Children.OfType<IModeControl>().FirstOrDefault();
                    if (modeCtrl != null) {
                        _echogram = modeCtrl.SelectedEchogram as IEchogramConfiguration;
                    }
                }
            }
            if (_echogram != null) {
                _echogram.NotifyScatteringVolumeLimitsChanged += Echogram_NotifyScatteringVolumeLimitsChanged;
                // Lower is loaded first because both fields start at 0. Example: lower -70 passes
                // (-70 is not above -1), then upper -30 passes. In the other order, upper -30
                // would fail against lower 0 (-30 < 1) and be dropped.
                LowerLimit = _echogram.ScatteringVolumeLowerLimit;
                UpperLimit = _echogram.ScatteringVolumeUpperLimit;
                FollowGain = _echogram.ScatteringVolumeLimitsGain;
                // The setters mark changes, so the flag is cleared once the loaded values match
                // the echogram.
                HasChanges = false;
            }
            base.OnAcquireServices(parameters);
        }

        private void Echogram_NotifyScatteringVolumeLimitsChanged(double upperLimit, double lowerLimit) {
            // Update order chosen so neither guard rejects. Example: current -70..-30, new
            // -90..-80. Since -80 < -69, lower moves to -90 first and upper -80 is then accepted.
            // Setting upper first would fail the guard.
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
                _echogram.NotifyScatteringVolumeLimitsChanged -= Echogram_NotifyScatteringVolumeLimitsChanged;
                _echogram = null;
            }
            base.OnReleaseServices();
        }

        public override bool OnAcceptChanges() {
            var echogram = _echogram;
            if (echogram == null) return false;

            // The handler is detached while the limits are written, so any notification the
            // echogram raises for these writes is not handled here.
            echogram.NotifyScatteringVolumeLimitsChanged -= Echogram_NotifyScatteringVolumeLimitsChanged;
            echogram.ScatteringVolumeLowerLimit = LowerLimit;
            echogram.ScatteringVolumeUpperLimit = UpperLimit;
            echogram.ScatteringVolumeLimitsGain = FollowGain;
            echogram.NotifyScatteringVolumeLimitsChanged += Echogram_NotifyScatteringVolumeLimitsChanged;
            return true;
        }

        public double UpperLimit {
            get { return _upperLimit; }
            set {
                // Example: with lower -50, upper -49 is accepted and -49.5 is dropped. A dropped
                // value leaves the field and HasChanges untouched and raises no property change.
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

        /// <summary>
        /// Fixed bounds exposed for the view. Neither setter enforces them.
        /// </summary>
        public double UpperLimitMaximum {
            get { return 0.0; }
        }

        public double LowerLimitMinimum {
            get { return -100.0; }
        }
    }
}
