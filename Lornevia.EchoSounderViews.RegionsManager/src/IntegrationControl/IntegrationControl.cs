/*
 * Publishes integration-interval settings (axis mode, ping span, time span, time-interval unit,
 * and a view ratio with its display text) as parameters of a provider component. It persists the
 * axis mode, both spans and the view ratio through the storage passed to LoadState_r and
 * SaveState_r. Two value-changed handlers keep dependent parameters in step: the axis mode decides
 * which interval parameter is visible, and the view ratio picks the text held by the string
 * parameter. LocalIntParameterProxy subscribes an integer proxy to a named parameter on another
 * provider and keeps the cookie needed to close that subscription.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.Projects.SmfIntegration.Multifrequency;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.EchoSounderViews.RegionsManager.IntegrationControl
{
    public class IntegrationControl : ParameterProviderComponent, IPersistStateDN
    {
        #region Member Variables

        /// <summary>
        /// Selected axis mode; its value decides whether _pingSpan, _timeSpan and _viewRatioS are
        /// visible.
        /// </summary>
        readonly IntParameter _integrationAxis = new IntParameter();
        readonly IntParameter _timeSpan = new IntParameter();
        readonly IntParameter _pingSpan = new IntParameter();
        readonly IntParameter _viewRatio = new IntParameter();
        /// <summary>
        /// Display text derived from _viewRatio by ViewRatio_ValueChanged; it is neither saved nor
        /// loaded with the component state.
        /// </summary>
        readonly StringParameter _viewRatioS = new StringParameter();
        readonly IntParameter _timeintervalUnit = new IntParameter();

        #endregion

        #region Constructors

        public IntegrationControl()
        {
            ComponentName = "IntegrationControl";
            InitializeParameters();
        }

        public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            // -2 is reported when no usable storage is given. Only four parameters are restored,
            // so the time-interval unit and the view-ratio text keep their current values.
            result = -2;
            ParamStg stg = new ParamStg(pUnkStateContext);
            if (!ParamStg.IsNullOrEmpty(stg))
            {
                result = 0; // suceed loading any stored state without checking errors.
                _integrationAxis.Set(stg.GetLongValue(_integrationAxis.Name, _integrationAxis));
                _pingSpan.Set(stg.GetLongValue(_pingSpan.Name, _pingSpan));
                _timeSpan.Set(stg.GetLongValue(_timeSpan.Name, _timeSpan));
                _viewRatio.Set(stg.GetLongValue(_viewRatio.Name, _viewRatio));
            }
        }

        public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            // Writes the same four names that LoadState_r reads, so a saved state can be loaded
            // back by name.
            result = -2;
            ParamStg stg = new ParamStg(pUnkStateContext);
            if (!ParamStg.IsNullOrEmpty(stg))
            {
                result = 0;
                stg.SetLongValue(_integrationAxis.Name, _integrationAxis);
                stg.SetLongValue(_pingSpan.Name, _pingSpan);
                stg.SetLongValue(_timeSpan.Name, _timeSpan);
                stg.SetLongValue(_viewRatio.Name, _viewRatio);
            }
        }

        #endregion

        #region ComponentBase Overrides
        
        protected override bool OnAcquireServices()
        {
            return true;
        }

        protected override bool OnStart()
        {
            return true;
        }

        protected override bool OnStop()
        {
            return true;
        }

        protected override bool OnReleaseServices()
        {
            // Parameters are cleaned up only here, when services are released; start and stop
            // leave them untouched.
            CleanupParameters();
            return true;
        }

        #endregion


        #region Private Methods

        private void InitializeParameters()
        {
            Add(_integrationAxis.Initialize(EKText.HorizontalAxisString, "Axis type defining calculation interval", (int)EnumVertIntAxisMode.OneO1O1OneMeterBelowTheTransducer));
            Add(_pingSpan.Initialize(EKText.PingSpanString, "Calculation interval if ping numbers is selected", 1000, 10, 3500, 1000));
            Add(_timeSpan.Initialize(EKText.TimeSpanString, "Calculation interval if time is selected", 600, 30, 12000, 600));
            Add(_timeintervalUnit.Initialize(EKText.TimeIntervalUnitString, "Unit if distance is selected", 1));
            // The 0 and 3 given here span the values that ViewRatio_ValueChanged maps to its four
            // display texts.
            Add(_viewRatio.Initialize("ViewRatio", "Portion of display used in histogram", 0, 0, 3, 0));
            Add(_viewRatioS.Initialize("ViewRatioS", "Portion of display used in histogram, for display", "CalculationIntervalFormViewModel_SliderViewSection_Full_view"));

            // Applied once by hand before subscribing, so the visibility flags match the default
            // axis mode (only _viewRatioS visible) without waiting for a change.
            IntegrationAxis_ValueChanged(_integrationAxis.Value, 0);
            
            _integrationAxis.ValueChanged += IntegrationAxis_ValueChanged;
            _viewRatio.ValueChanged += ViewRatio_ValueChanged;
        }

        /// <summary>
        /// Exactly one of the three parameters becomes visible for the number-of-pings, time and
        /// below-transducer modes; any other axis value hides all three. _timeintervalUnit is never
        /// toggled here.
        /// </summary>
        private void IntegrationAxis_ValueChanged(int parameterValue, ulong time)
        {
            _pingSpan.UpdateAttribute(ParameterText.ParamAttributes.VisibleString, (parameterValue == (int)EnumVertIntAxisMode.NumberOfPings) ? 1 : 0);
            _viewRatioS.UpdateAttribute(ParameterText.ParamAttributes.VisibleString, (parameterValue == (int)EnumVertIntAxisMode.OneO1O1OneMeterBelowTheTransducer) ? 1 : 0);
            _timeSpan.UpdateAttribute(ParameterText.ParamAttributes.VisibleString, (parameterValue == (int)EnumVertIntAxisMode.Time) ? 1 : 0);
        }

        /// <summary>
        /// Maps 1, 2 and 3 to the half, quarter and eighth view texts; 0 and any out-of-range value
        /// fall to the full-view text. Example: setting _viewRatio to 2 stores the text ending in
        /// _1_4_view.
        /// </summary>
        private void ViewRatio_ValueChanged(int parameterValue, ulong time)
        {
            switch (parameterValue)
            {
                case 1:
                    _viewRatioS.Set("CalculationIntervalFormViewModel_SliderViewSection__1_2_view");
                    break;
                case 2:
                    _viewRatioS.Set("CalculationIntervalFormViewModel_SliderViewSection__1_4_view");
                    break;
                case 3:
                    _viewRatioS.Set("CalculationIntervalFormViewModel_SliderViewSection__1_8_view");
                    break;
                default:
                    _viewRatioS.Set("CalculationIntervalFormViewModel_SliderViewSection_Full_view");
                    break;
            }
        }
        
        #endregion
    }

  
	public class LocalIntParameterProxy : IntParameterProxy  
	{
		/// <summary>
		/// A null source is ignored. On a non-negative result the returned object is unboxed to
		/// int, which throws InvalidCastException unless it is a boxed int, and the cookie is kept
		/// for CloseSubscriptionEx.
		/// </summary>
		public void SubscribeEx(IParameterProviderDN source, string name)
		{
		    if (null == source)
		        return;

            object val;
            int cookie;
            int result;
			source.SubscribeEx1_r(name, this, out cookie, out val, out result);
            if (result >= 0)
            {
                SetValue((int) val);
                subscribeCookie = cookie;
            }
		}

	    /// <summary>
	    /// Does nothing without a source or an open cookie. The cookie is cleared whatever the
	    /// close call reports, so a second close is a no-op and SubscribeEx can open a fresh
	    /// subscription.
	    /// </summary>
	    public void CloseSubscriptionEx(IParameterProviderDN source, string name)
	    {
            if (null == source)
                return;

            if (0 == subscribeCookie)
                return;
            int value;
            source.CloseSubscriptionEx_r(name, subscribeCookie, out value);
            subscribeCookie = 0;
	    }

	}
}
