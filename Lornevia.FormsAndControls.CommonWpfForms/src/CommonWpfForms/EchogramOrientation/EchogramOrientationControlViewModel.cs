namespace Lornevia.FormsAndControls.CommonWpfForms.EchogramOrientation
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using CommonAndInterfaces.ManagedInterfaces;
    using CommonAndInterfaces.Utility;
    using CommonAndInterfaces.Utility.Parameter.User;
    using CommonWpfControls.FormBase;
    using LanguageManagement.LanguageTexts.Properties;

    /// <summary>
    /// Sets the echogram orientation.
    /// </summary>
    /// <seealso cref="FormControlViewModel" />
    public class EchogramOrientationControlViewModel : FormControlViewModel
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="EchogramOrientationControlViewModel" /> class.
        /// </summary>
        /// <param name="formService">The form service.</param>
        public EchogramOrientationControlViewModel(IFormService formService)
            : base(formService)
        {
            // The position in _orientations encodes the parameter value: 0 is Downwards and 1 is
            // Upwards. The two Add calls below must keep that order.
            Name = "EchogramOrientationControlViewModel";

            // Note that the localization will not change with languange change while the form is active, but will change next time the form is opened.
            _orientations.Add(Resources.Downwards);
            _orientations.Add(Resources.Upwards);
        }
        #endregion

        #region Data members
        private string _orientationSelection;
        private readonly IntParameterProxy _echogramOrientation = new IntParameterProxy();
        private readonly ObservableCollection<string> _orientations = new ObservableCollection<string>();
        #endregion

        #region Service provider

        /// <summary>
        /// Gets the service handles.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        public override void OnAcquireServices(object[] parameters)
        {
            // The parameter path must be registered before the base call, presumably so the base
            // acquires it along with the set.
            ParameterSet.Add(_echogramOrientation.Initialize("WindowManager/ViewManager/ActiveViewController/EchogramOrientation"));
            _echogramOrientation.ValueChangeEvent += EchogramOrientation_ValueChangeEvent;

            base.OnAcquireServices(parameters);
        }

        /// <summary>
        /// Releases the service handles.
        /// </summary>
        public override void OnReleaseServices()
        {
            base.OnReleaseServices();
        }
        #endregion

        #region Happenings...

        /// <summary>
        /// Accepts the changes.
        /// </summary>
        /// <returns>The result of the base implementation.</returns>
        public override bool OnAcceptChanges()
        {
            return base.OnAcceptChanges();
        }

        /// <summary>
        /// An invalid value only flags changes; a valid value of 1 selects Upwards and any other
        /// value selects Downwards.
        /// </summary>
        private void EchogramOrientation_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Invalid)
            {
                HasChanges = true;
            }
            else
            {
                if ((int)args.parameterValue == 1)
                {
                    // This goes through the setter, so it writes the value back to the parameter.
                    // The inequality check stops the loop once the text matches.
                    OrientationSelection = _orientations[1];
                }
                else
                {
                    OrientationSelection = _orientations[0];
                }
            }
        }
        #endregion

        #region Bindings...
        /// <summary>
        /// Gets or sets the echogram orientation selection.
        /// </summary>
        /// <value>The orientation selection.</value>
        /// <remarks>Valid values are "Upwards" and "Downwards"</remarks>
        public string OrientationSelection
        {
            get
            {
                return _orientationSelection;
            }

            set
            {
                // The comparison is on localized text, so Downwards and Upwards must be distinct
                // strings in the active language.
                if (value != _orientationSelection)
                {
                    _orientationSelection = value;

                    // Update echosounder properties
                    if (value == _orientations[1])
                    {
                        _echogramOrientation.SetValue(1);
                    }
                    else
                    {
                        _echogramOrientation.SetValue(0);
                    }

                    OnPropertyChanged("OrientationSelection");
                }
            }
        }

        /// <summary>
        /// Gets the orientations list (used by radio buttons).
        /// </summary>
        /// <value>The orientations list.</value>
        public ObservableCollection<string> Orientations
        {
            get
            {
                return _orientations;
            }
        }
        #endregion
    }
}
