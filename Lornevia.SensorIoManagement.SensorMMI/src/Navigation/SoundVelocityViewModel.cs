/*
 * Configures the sound velocity source and an optional manual value between 1390 and 1700, and
 * lets the operator discard the sound velocity profile. On acquire it locates an environment
 * control service, or falls back to the own-ship manager's default environment calculation if that
 * implements the interface. It fills the Telegram list and manual fields from that control before
 * calling the base acquire. The same control object receives the source and manual setting on
 * accept, and the discard request from the profile button.
 */
using System.Windows;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion;
using Lornevia.TopsideApiInterfaces.OwnShip;
using Lornevia.SensorIoManagement.SensorMMI.Properties;

namespace Lornevia.SensorIoManagement.SensorMMI.Navigation

{
    internal class SoundVelocityViewModel : NavigationBaseViewModel
    {
        /// <summary>
        /// This stays null when neither lookup finds a control; accept and discard then leave the
        /// environment untouched.
        /// </summary>
        private IEnvironmentControl _environmentControl;
        public SoundVelocityViewModel(IFormService formService)
            : base(formService)
        {
            HelpId = "NavigationSoundVelocity";
            SourceVisibility = System.Windows.Visibility.Collapsed;
            NmeaSentenceVisibility = System.Windows.Visibility.Collapsed;
            DiscardProfileVisibility = Visibility.Visible;
            UseKeyboard = true;
            HasTalkerId = false;
            ManualValueMin = 1390;
            ManualValueMax = 1700;
        }

        public override void OnAcquireServices(object[] parameters)
        {
            if (LanguageManager != null)
            {
                Title = LanguageManager.GetString("SoundVelocity_Generic");
                ManualValueLabel = SensorMMI.Properties.Resources.SoundVelocityWithUnit_Abbreviated;
                ManualCheckLabel = SensorMMI.Properties.Resources.ManualSoundVelocity_Generic;
            }
            //Telegram value
            _environmentControl = LocateService<IEnvironmentControl>();
            if (_environmentControl == null)
            {
                var ownShipManager = LocateService<IOwnShipManagerM>();
                if (ownShipManager != null)
                {
                    // The as-cast yields null when the default calculation does not implement
                    // IEnvironmentControl, and the population block below is then skipped.
                    _environmentControl = ownShipManager.DefaultEnvironmentCalculation as IEnvironmentControl;
                }
                
            }
            if (_environmentControl != null)
            {
                Telegram.UpdateValueList(_environmentControl.AvailableSoundVelocityDataSources);
                Telegram.Value = _environmentControl.SoundVelocityDataSource;
                // The manual setting is read once and split into two view fields; accept builds a
                // new one from them rather than changing this instance.
                ManualSetting manualSetting = _environmentControl.ManualSoundVelocity;
                ManualInternalValue = manualSetting.ManualValue;
                IsManualValue = manualSetting.IsManual;
                HasConfiguredPort = true;
                // The handler is attached after the initial values are set, and HasChanges is then
                // cleared, so loading does not count as an edit.
                Telegram.PropertyChanged += Telegram_PropertyChanged;
                HasChanges = false;
            }
            // Unlike the depth and heading views, the base acquire runs after the fields are
            // populated.
            base.OnAcquireServices(parameters);
        }

        public override bool OnAcceptChanges()
        {
            if (_environmentControl != null)
            {
                // Source and manual setting are written on every accept while a control exists,
                // regardless of HasChanges.
                _environmentControl.SoundVelocityDataSource = Telegram.Value;
                var manualSoundVelocity = new ManualSetting
                {
                    IsManual = IsManualValue,
                    ManualValue = ManualInternalValue
                };

                _environmentControl.ManualSoundVelocity = manualSoundVelocity;
                
            }
            return base.OnAcceptChanges();
        }

        protected override void OnDiscardProfileClick(RoutedEventArgs obj)
        {
            if (_environmentControl != null)
            {
                // The discard runs at once when the button is clicked, without waiting for accept;
                // with no control the click does nothing.
                _environmentControl.DiscardSoundVelocityProfile();
                 
            }
        }



    }
}
