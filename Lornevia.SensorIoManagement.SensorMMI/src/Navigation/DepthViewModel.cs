/*
 * Configures the vessel depth source and an optional manual depth value. Manual input is bounded
 * to -10 through 5000 with a scale factor of 1. On acquire the base runs first, then the available
 * and current depth sources, the manual depth and the manual flag are read from OwnShipSensorInfo.
 * Accept writes those three back only when HasChanges is set.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion;
using Lornevia.SensorIoManagement.SensorMMI.Properties;

namespace Lornevia.SensorIoManagement.SensorMMI.Navigation
{
    internal class DepthViewModel : NavigationBaseViewModel
    {
        public DepthViewModel(IFormService formService)
            : base(formService)
        {
            HelpId = "NavigationDepth";
            SourceVisibility = System.Windows.Visibility.Collapsed;
            NmeaSentenceVisibility = System.Windows.Visibility.Collapsed;
            UseKeyboard = true;
            HasTalkerId = false;
            ManualValueMin = -10;
            ManualValueMax = 5000;
            ManualScaleFactor = 1;
        }

        public override void OnAcquireServices(object[] parameters)
        {
            if (LanguageManager != null)
            {
                Title = LanguageManager.GetString("Depth_Generic");
                ManualValueLabel = SensorMMI.Properties.Resources.DepthWithUnit_Abbreviated;
                ManualCheckLabel = SensorMMI.Properties.Resources.ManualDepth_Generic;
            }
            //Telegram value
            base.OnAcquireServices(parameters);

            // Unlike the attitude view, the base acquire has already run when OwnShipSensorInfo is
            // read here.
            if (OwnShipSensorInfo != null)
            {
                Telegram.UpdateValueList(OwnShipSensorInfo.AvailableVesselDepthSources);
                Telegram.Value = OwnShipSensorInfo.CurrentVesselDepthSource;
                ManualInternalValue = OwnShipSensorInfo.ManualVesselDepth;
                IsManualValue = OwnShipSensorInfo.IsManualVesselDepth;
                HasConfiguredPort = true;
                // The handler is attached after the initial values are set, and HasChanges is then
                // cleared, so loading does not show as an edit.
                Telegram.PropertyChanged += Telegram_PropertyChanged;
                HasChanges = false;
            }
        }

        public override bool OnAcceptChanges()
        {
            if ((OwnShipSensorInfo != null) && (HasChanges))
            {
                // Source, manual flag and manual value are written together, so a change to any
                // one of them rewrites all three.
                OwnShipSensorInfo.CurrentVesselDepthSource = Telegram.Value;
                OwnShipSensorInfo.IsManualVesselDepth = IsManualValue;
                OwnShipSensorInfo.ManualVesselDepth = ManualInternalValue;
                // Clearing the flag means a second accept with no new edits writes nothing here.
                HasChanges = false;
            }
            return base.OnAcceptChanges();
        }



    }
}
