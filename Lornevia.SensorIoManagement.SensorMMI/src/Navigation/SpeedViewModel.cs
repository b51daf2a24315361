/*
 * Configures the shared navigation page for speed. It hides the source and NMEA sentence fields
 * and enables keyboard entry of a manual value with fixed bounds and a scale factor. After the
 * base has acquired its services, it loads the speed sources, the current source and the manual
 * state from OwnShipSensorInfo. It writes them back only when the form is dirty. ComPortsUpdated
 * refreshes the source list and reasserts the current source.
 */
using System.Windows;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.SensorIoManagement.SensorMMI.Properties;

namespace Lornevia.SensorIoManagement.SensorMMI.Navigation
{
    internal class SpeedViewModel : NavigationBaseViewModel
    {
        public SpeedViewModel(IFormService formService) : base(formService)
        {
            HelpId = "NavigationSpeed";

            SourceVisibility = Visibility.Collapsed;
            NmeaSentenceVisibility = Visibility.Collapsed;

            UseKeyboard = true;

            // These bound the manual value to the range 0 through 30.
            ManualValueMin = 0;
            ManualValueMax = 30;

            // Allow speed to be displayed in knots
            ManualScaleFactor = 1.9438444924406046;
        }

        public override void OnAcquireServices(object[] parameters)
        {
            // Without LanguageManager, the title and labels are left unset, but the base still
            // acquires services.
            if (LanguageManager != null)
            {
                Title = LanguageManager.GetString("Speed_Generic");

                ManualValueLabel = Resources.SpeedWithUnit_Abbreviated;
                ManualCheckLabel = LanguageManager.GetString("ManualSpeed_Generic");
            }

            // Base to retrieve strings
            base.OnAcquireServices(parameters);

            // Without OwnShipSensorInfo, nothing is loaded, HasConfiguredPort stays unset and the
            // Telegram handler is not attached.
            if (OwnShipSensorInfo != null)
            {
                Telegram.UpdateValueList(OwnShipSensorInfo.AvailableSpeedSources);
                // The value list is filled before the current source is assigned.
                Telegram.Value = OwnShipSensorInfo.CurrentSpeedSource;

                // Manual
                ManualInternalValue = OwnShipSensorInfo.ManualSpeed;
                IsManualValue = OwnShipSensorInfo.IsManualSpeed;

                HasConfiguredPort = true;

                // The handler is attached only after the initial values are set, and HasChanges is
                // then cleared.
                Telegram.PropertyChanged += Telegram_PropertyChanged;

                // Initialized, no need to set dirty 
                HasChanges = false;
            }

            // The talker ID is looked up whether or not sensor info exists.
            TalkerID = GetTalkerId("SpeedLog");
        }

        public override bool OnAcceptChanges()
        {
            // Nothing is written unless the form is dirty and sensor info is available.
            if (OwnShipSensorInfo != null && HasChanges)
            {
                // Serial port
                OwnShipSensorInfo.CurrentSpeedSource = Telegram.Value;

                OwnShipSensorInfo.IsManualSpeed = IsManualValue;
                OwnShipSensorInfo.ManualSpeed = ManualInternalValue;

                // The dirty flag is cleared after writing, before the base accept.
                HasChanges = false;
            }

            return base.OnAcceptChanges();
        }

        public override void ComPortsUpdated(ComPortInfoList info)
        {
            base.ComPortsUpdated(info);

            if (OwnShipSensorInfo != null)
            {
                // The new list is loaded before the current source is reassigned. The empty-string
                // step in between makes the final assignment a real change, even when the source
                // name is the same.
                Telegram.UpdateValueList(OwnShipSensorInfo.AvailableSpeedSources);

                // Forces property changed
                Telegram.Value = string.Empty;
                Telegram.Value = OwnShipSensorInfo.CurrentSpeedSource;
            }
        }
    }
}
