/*
 * Configures the heading source and an optional manual heading limited to 0 through 359.99. On
 * acquire the base runs first, then the heading sources, current source, manual heading and manual
 * flag are read from OwnShipSensorInfo, and the talker id is fetched under "Gyro". Accept writes
 * source, flag and value back only when HasChanges is set. When the COM port list changes, the
 * source list is rebuilt and the current source is selected again.
 */
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.SensorIoManagement.SensorMMI.Properties;

namespace Lornevia.SensorIoManagement.SensorMMI.Navigation

{
    internal class HeadingViewModel : NavigationBaseViewModel
    {
        public HeadingViewModel(IFormService formService)
            : base(formService)
        {
            HelpId = "NavigationHeading";
            SourceVisibility = System.Windows.Visibility.Collapsed;
            NmeaSentenceVisibility = System.Windows.Visibility.Collapsed;
            UseKeyboard = true;
            ManualValueMin = 0.0;
            // The upper bound stays below 360, so north can be entered only as 0.
            ManualValueMax = 359.99;
        }

        public override void OnAcquireServices(object[] parameters)
        {
            if (LanguageManager != null)
            {
                Title = LanguageManager.GetString("Heading_Generic");
                ManualValueLabel = LanguageManager.GetString("Heading_Generic");
                ManualCheckLabel = LanguageManager.GetString("ManualHeading_Generic");
            }
            //Telegram value
            base.OnAcquireServices(parameters);
            if (OwnShipSensorInfo != null)
            {
                Telegram.UpdateValueList(OwnShipSensorInfo.AvailableHeadingSources);
                Telegram.Value = OwnShipSensorInfo.CurrentHeadingSource;
                ManualInternalValue = OwnShipSensorInfo.ManualHeading;
                IsManualValue = OwnShipSensorInfo.IsManualHeading;
                HasConfiguredPort = true;
                // The handler is attached after the initial values are set, and HasChanges is then
                // cleared, so loading does not count as an edit.
                Telegram.PropertyChanged += Telegram_PropertyChanged;
                HasChanges = false;
            }
            // The talker id is read after the base acquire has run.
            TalkerID = GetTalkerId("Gyro");
        }

        public override bool OnAcceptChanges()
        {
            if ((OwnShipSensorInfo != null) && (HasChanges))
            {
                OwnShipSensorInfo.CurrentHeadingSource = Telegram.Value;
                OwnShipSensorInfo.IsManualHeading = IsManualValue;
                OwnShipSensorInfo.ManualHeading = ManualInternalValue;
                // Clearing the flag means a repeated accept with no new edits writes nothing here.
                HasChanges = false;
            }
            return base.OnAcceptChanges();
        }

        public override void ComPortsUpdated(ComPortInfoList info)
        {
            // The base handles the port change first; the heading source list is then refreshed,
            // because the available sources can depend on the ports.
            base.ComPortsUpdated(info);
            if(OwnShipSensorInfo != null)
            {
                Telegram.UpdateValueList(OwnShipSensorInfo.AvailableHeadingSources);
                Telegram.Value = string.Empty;
                // The empty string assigned first makes this a real change even when the current
                // source equals the old selection, so the selection is applied again against the
                // refreshed list.
                Telegram.Value = OwnShipSensorInfo.CurrentHeadingSource;
            }
        }

    }
}
