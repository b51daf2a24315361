/*
 * Shows the ship's roll, pitch and heading and lets the operator choose which motion data source
 * feeds them. On acquire it fills the Telegram choice list from the own-ship sensor info, selects
 * the current motion source and subscribes NotifyMotionData to motion data with an argument of
 * 1000. Each notification copies roll, pitch and yaw into the current values and raises change
 * notifications. Accept writes the selected Telegram value back as the motion source, and release
 * unsubscribes the same handler before the base release.
 */
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion;
using Lornevia.TopsideApiInterfaces.OwnShip;

namespace Lornevia.SensorIoManagement.SensorMMI.Navigation
{
    internal class AttitudeViewModel : NavigationBaseViewModel
    {
        private INavigationAndMotion _navMotion;
        public AttitudeViewModel(IFormService formService)
            : base(formService)
        {
            HelpId = "NavigationAttitude";
            SourceVisibility = System.Windows.Visibility.Collapsed;
            NmeaSentenceVisibility = System.Windows.Visibility.Collapsed;
            ManualValueVisibility = System.Windows.Visibility.Collapsed;
            UseKeyboard = true;
            HasTalkerId = false;
        }

        public override void OnAcquireServices(object[] parameters)
        {
            if (LanguageManager != null)
                Title = LanguageManager.GetString("Attitude_Generic");
            //Telegram value
            IOwnShipSensorInfo sensor = LocateService<IOwnShipSensorInfo>();
            if (sensor != null)
            {
                Telegram.UpdateValueList(sensor.AvailableMotionDataSources);
                Telegram.Value = sensor.CurrentMotionDataSource;
                HasConfiguredPort = true;
                AttitudeValueVisibility = System.Windows.Visibility.Visible;
                // The handler is attached only after the initial Value is assigned, and HasChanges
                // is then cleared, so the dialog opens with no pending edit.
                Telegram.PropertyChanged += Telegram_PropertyChanged;
                HasChanges = false;
            }
            _navMotion = LocateService<INavigationAndMotion>();
            if (_navMotion != null)
                _navMotion.SubscribeToMotionData(NotifyMotionData, 1000);
            base.OnAcquireServices(parameters);
        }

        public override bool OnAcceptChanges()
        {
            IOwnShipSensorInfo sensor = LocateService<IOwnShipSensorInfo>();
            if (sensor != null)
            {
                // Unlike the depth and heading views, this writes the source on every accept,
                // whether or not HasChanges is set.
                sensor.CurrentMotionDataSource = Telegram.Value;
            }
            return base.OnAcceptChanges();
        }

        public override void OnReleaseServices()
        {
            if (_navMotion != null)
                _navMotion.UnsubscribeMotionData(NotifyMotionData);
            _navMotion = null;
            base.OnReleaseServices();
        }

        public void NotifyMotionData(MotionDataWithTimeStamp motionDataWithTimeStamp)
        {
            CurrentRoll = motionDataWithTimeStamp.MotionData.Roll;
            CurrentPitch = motionDataWithTimeStamp.MotionData.Pitch;
            // Yaw is what is shown as the heading.
            CurrentHeading = motionDataWithTimeStamp.MotionData.Yaw;
            OnPropertyChanged("Roll");
            OnPropertyChanged("Pitch");
            OnPropertyChanged("Heading");
        }
    }
}
