/*
 * Backs a pane view by holding the content control it shows and the pane's opacity, both announced
 * through PropertyChanged. At construction it adds a proxy for the
 * "WindowManager/PaneTransparency" parameter to a parameter set, attaches a handler and subscribes
 * the set, so changes made elsewhere update PaneOpacity. Dispose unsubscribes and terminates that
 * set. A ScreenOpacity object is also built with this instance passed as its IScreenOpacity.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

namespace Lornevia.FormsAndControls.CommonWpfControls
{
    public class PaneViewViewModel : INotifyPropertyChanged, IPaneViewModel, IScreenOpacity
    {
        private UserControl _paneViewContentControl;

        private double _paneOpacity = 1.0;
        private ScreenOpacity _screenOpacity;

        ParameterProxySet _parameterSet;
        readonly DoubleParameterProxy _paneTransparency = new DoubleParameterProxy();
        double _screenCurtainOpacity = 50;

        public PaneViewViewModel( IServiceProvider serviceProvider )
        {
            _screenOpacity = new ScreenOpacity( serviceProvider, this );
            _parameterSet = new ParameterProxySet( serviceProvider.GetService( typeof( IParameterServerDN ) ) );
            _parameterSet.Add( _paneTransparency.Initialize( "WindowManager/PaneTransparency" ) );
            _paneTransparency.ValueChangeEvent += _paneTransparency_ValueChangeEvent;
            _parameterSet.Subscribe( "Local" );
        }

        void _paneTransparency_ValueChangeEvent( object sender, ValueChangeEventArgs args )
        {
            // Changes flagged as local are ignored; only changes from other sources update
            // PaneOpacity.
            if (false == args.IsLocalChange)
            {
                // The parameter is a transparency percentage, turned into an opacity between 0 and
                // 1. A value of 30 gives 1.0 - 0.3 = 0.7, 0 gives fully opaque 1.0, and 100 gives
                // 0.
                PaneOpacity = 1.0 - Convert.ToDouble( args.parameterValue ) / 100.0;
            }
        }

        // Must be exposed by the subclass as a real control for the view to instantiate.
        public UserControl PaneViewContentControl {
            get {
                return _paneViewContentControl;
            }
            set {
                _paneViewContentControl = value;  
                OnPropertyChanged( "PaneViewContentControl" );
            }
        }

        public double PaneOpacity
        {
            get { return _paneOpacity; }
            set
            {
                _paneOpacity = value;
                OnPropertyChanged( "PaneOpacity" );
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged( string propertyName )
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot leave it null.
            var ev = PropertyChanged;
            if (ev != null)
                ev( this, new PropertyChangedEventArgs( propertyName ));
        }

        #region IPaneViewModel
        /// <summary>
        /// Forwards to PaneViewContentControl, so setting either property raises PropertyChanged
        /// for "PaneViewContentControl".
        /// </summary>
        public UserControl TheControl
        {
            get { return PaneViewContentControl; }
            set
            {
                PaneViewContentControl = value;
            }
        }

        public object[] FormObjects { get; set; }

        public IPaneContentControlViewModelBase GetControlViewModel()
        {
            // Returns null both when no control is set and when the control's DataContext doesn't
            // implement IPaneContentControlViewModelBase.
            return PaneViewContentControl != null ? PaneViewContentControl.DataContext as IPaneContentControlViewModelBase : null;
        }

        /// <summary>
        /// Does nothing here; subclasses override it to set up the pane.
        /// </summary>
        public virtual void ConfigurePane( IPaneViewBase pane )
        {
        }

        public void Dispose()
        {
            // Clearing the field after Terminate makes a second Dispose call do nothing.
            if (_parameterSet != null)
            {
                _parameterSet.Unsubscribe();
                _parameterSet.Terminate();
                _parameterSet = null;
            }
        }

        #endregion

        public double ScreenCurtainOpacity {
            get {
                return _screenCurtainOpacity;
            }
            set
            {
                _screenCurtainOpacity = value; OnPropertyChanged( "ScreenCurtainOpacity" );
            }
        }
    }
}
