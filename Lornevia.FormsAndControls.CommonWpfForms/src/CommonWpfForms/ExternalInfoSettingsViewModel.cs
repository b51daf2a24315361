/*
 * Edits the visibility settings for targets, markers, areas and borders/breaklines on a private
 * working copy of the shared settings. The class is exported to MEF, and once composition sets the
 * import, the current shared values are copied into the working copy. Each setter changes only the
 * copy and enables Apply. Accepting writes all four values back to the shared settings, raises
 * their change notification once and disables Apply.
 */
using System.ComponentModel.Composition;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.FormsAndControls.CommonWpfForms
{
    [Export(typeof(IViewModel))]
    [ExportViewModel("ExternalInfoSettingsViewModel")]
    public class ExternalInfoSettingsViewModel : FormViewModel, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// The working copy; changes made here are not seen by other users of the shared settings
        /// until AcceptChanges runs.
        /// </summary>
        private IExternalInfoSettings _tempExternalInfoSettings = new Lornevia.CommonAndInterfaces.ManagedInterfaces.ExternalInfoSettings();

        public ExternalInfoSettingsViewModel()
        {
            HelpId = "ExternalInfoSettings";
        }

        /// <summary>
        /// Must be set by composition before OnImportsSatisfied or AcceptChanges runs, because both
        /// dereference it without a null check.
        /// </summary>
        [Import(typeof(IExternalInfoSettings))]
        public IExternalInfoSettings ExternalInfoSettings { get; set; }

        public PositionObjectVisibilityAttribute TargetSetting
        {
            get { return _tempExternalInfoSettings.TargetSetting; }
            set
            {
                _tempExternalInfoSettings.TargetSetting = value;
                base.ApplyIsEnabled = true;
                Notify("TargetSetting");
            }
        }
        public PositionObjectVisibilityAttribute MarkerSetting
        {
            get { return _tempExternalInfoSettings.MarkerSetting; }
            set
            {
                base.ApplyIsEnabled = true;
                _tempExternalInfoSettings.MarkerSetting = value;
                Notify("MarkerSetting");
            }
        }
        public PositionObjectVisibilityAttribute AreaSetting
        {
            get { return _tempExternalInfoSettings.AreaSetting; }
            set
            {
                base.ApplyIsEnabled = true;
                _tempExternalInfoSettings.AreaSetting = value;
                Notify("AreaSetting");
            }
        }
        public PositionObjectVisibilityAttribute BorderAndBreaklineSetting
        {
            get { return _tempExternalInfoSettings.BorderAndBreaklineSetting; }
            set
            {
                base.ApplyIsEnabled = true;
                _tempExternalInfoSettings.BorderAndBreaklineSetting = value;
                Notify("BorderAndBreaklineSetting");
            }
        }

        /// <summary>
        /// All four values are assigned first and the change notification is raised once
        /// afterwards, so listeners see a complete update.
        /// </summary>
        protected override bool AcceptChanges()
        {
            ExternalInfoSettings.AreaSetting = _tempExternalInfoSettings.AreaSetting;
            ExternalInfoSettings.TargetSetting = _tempExternalInfoSettings.TargetSetting;
            ExternalInfoSettings.MarkerSetting = _tempExternalInfoSettings.MarkerSetting;
            ExternalInfoSettings.BorderAndBreaklineSetting = _tempExternalInfoSettings.BorderAndBreaklineSetting;

            ExternalInfoSettings.OnExternalInfoSettingsChanged();

            base.ApplyIsEnabled = false;

            return base.AcceptChanges();
        }

        /// <summary>
        /// Always reports true and never calls the base implementation.
        /// </summary>
        protected override bool NotifyActivating(bool modeless)
        {
            return true;
        }

        ///
        /// This method is executed after being injected with the composition container (MEF ImportsSatisfied method).
        ///
        public void OnImportsSatisfied()
        {
            // Each value is assigned separately into the working object, so later setter calls
            // replace properties on the working copy and not on the shared settings.
            _tempExternalInfoSettings.AreaSetting = ExternalInfoSettings.AreaSetting;
            _tempExternalInfoSettings.TargetSetting = ExternalInfoSettings.TargetSetting;
            _tempExternalInfoSettings.MarkerSetting = ExternalInfoSettings.MarkerSetting;
            _tempExternalInfoSettings.BorderAndBreaklineSetting = ExternalInfoSettings.BorderAndBreaklineSetting;
        }
    }
}
