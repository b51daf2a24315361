/*
 * Runs a calibration through one integer parameter on the parameter server. InitializeParameters
 * subscribes to the calibration-initiate parameter and hooks its change event. StartCalibration
 * writes 1 to the parameter and switches the button text to a wait message. When the parameter
 * later changes to 0 while a calibration is under way, the form is closed through Cancel on the UI
 * dispatcher. ReleaseServices ends the subscription.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.EquipmentManagement.Properties;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.EquipmentManagement
{
    public class CalibrationFormViewModel : FormViewModel
    {
        private readonly string serverApplicationPrefix = "Local";
        private ParameterProxySet parameterSet;
        private readonly IntParameterProxy calibrationInitiate = new IntParameterProxy();
        private string calibrationStart = Resources.StartCalibration;
        public string CalibrationStart
        {
            get { return calibrationStart; }
            set { calibrationStart = value; Notify("CalibrationStart"); }
        }

        /// <summary>
        /// Set by StartCalibration and cleared when the 0 arrives, so only a run started here can
        /// close the form.
        /// </summary>
        private bool calibrating;
        private readonly Control parentControl;

        /// <summary>
        /// Only the Cancel button is shown, labelled Close; parentControl is kept so Cancel can be
        /// dispatched to its UI thread.
        /// </summary>
        public CalibrationFormViewModel(Control parentControl)
        {
            this.parentControl = parentControl;
            ApplyButtonVisibility = Visibility.Collapsed;
            OkButtonVisibility = Visibility.Collapsed;
            CancelButtonName = Resources.Close;
            HelpId = "Calibration";
        }

        public void StartCalibration()
        {
            // SetValue followed by AcceptChanges pushes the 1 to the server. The calibrating flag
            // is set only after that, so a 0 handled before this point does nothing.
            calibrationInitiate.SetValue(1);
            calibrationInitiate.AcceptChanges();
            calibrating = true;
            CalibrationStart = Resources.WaitForCalibrationFinished;
        }

        private void calibrationInitiate_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Needs a real change to 0 while calibrating; clearing the flag first means the close
            // is queued once per StartCalibration.
            if (args.changeType == ChangeType.Changed && (int)args.parameterValue == 0 && calibrating)
            {
                calibrating = false;
                // Cancel is queued on the parent control's dispatcher at Input priority instead of
                // being called on the event's thread; without a parent, the flag is cleared and
                // nothing closes.
                if (parentControl != null)
                    parentControl.Dispatcher.BeginInvoke(DispatcherPriority.Input, new DispatcherOperationCallback(state => { Cancel(); return null; }), null);
            }
        }

        protected override void ReleaseServices()
        {
            // Unsubscribe runs before Terminate, and the set is then nulled so a second call skips
            // this block.
            if (parameterSet != null)
            {
                parameterSet.Unsubscribe();
                parameterSet.Terminate();
                parameterSet = null;
            }

            base.ReleaseServices();
        }

        protected override void InitializeParameters()
        {
            parameterSet = new ParameterProxySet(ParameterServer);

            var pathPrefix = EKText.FishingGearManagerString + "/";

            // The path is relative; Subscribe receives the "Local" prefix separately.
            parameterSet.Add(calibrationInitiate.Initialize(pathPrefix + EKText.CalibrationInitiateString));
            calibrationInitiate.ValueChangeEvent += calibrationInitiate_ValueChangeEvent;

            parameterSet.Subscribe(serverApplicationPrefix);
            // The handler is attached and the set subscribed before the base initialization runs.
            base.InitializeParameters();
        }
    }
}
