/*
 * Paints the XAML rectangle _rect with a linear gradient built from a list of colors. The gradient
 * runs left to right by default, or bottom to top when Orientation is 1. The constructor sets the
 * first fill from the current property values. After that, each property's change callback
 * rebuilds the brush from the new value plus the other property's current value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Lornevia.FormsAndControls.CommonWpfControls
{
    public partial class EchoColorScaleControl : UserControl
    {
        public static readonly List<Color> _defaultEchoColors = new List<Color> { Colors.Red, Colors.Blue, };

        #region DP
        #region EchoColors

        /// <summary>
        /// The default list in the metadata is one object, used by every instance that sets no list
        /// of its own. Changing any list in place raises no change callback, so a new list must be
        /// assigned to repaint.
        /// </summary>
        public static readonly DependencyProperty EchoColorsProperty =
            DependencyProperty.Register(
                "EchoColors", typeof( List<Color> ), typeof( EchoColorScaleControl ),
                new PropertyMetadata( new List<Color> { Colors.Red, Colors.Blue, }, OnEchoColorsPropertyChanged ));

        public List<Color> EchoColors
        {
            get { return (List<Color>)GetValue( EchoColorsProperty ); }
            set { SetValue( EchoColorsProperty, value ); }
        }

        #endregion

        #region Orientation
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register(
                "Orientation", typeof( int ), typeof( EchoColorScaleControl ),
                new PropertyMetadata( 0, OnOrientationPropertyChanged ));

        public int Orientation
        {
            get { return (int)GetValue( OrientationProperty ); }
            set { SetValue( OrientationProperty, value ); }
        }
        #endregion
        #endregion

        #region Constructor
        public EchoColorScaleControl()
        {
            InitializeComponent();
            // Change callbacks run only when a value changes, not for defaults, so the first fill
            // is set here. It has to follow InitializeComponent, which creates _rect.
            _rect.Fill = MakeBrush( EchoColors, Orientation );
        }
        #endregion

        /// <summary>
        /// Fill is set by the constructor from the current values and by these callbacks when
        /// EchoColors or Orientation changes.
        /// </summary>
        private static void OnEchoColorsPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var ctrl = d as EchoColorScaleControl;
            ctrl._rect.Fill = MakeBrush( (List<Color>)e.NewValue, ctrl.Orientation );
        }

        private static void OnOrientationPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var ctrl = d as EchoColorScaleControl;
            ctrl._rect.Fill = MakeBrush( ctrl.EchoColors, (int)e.NewValue );
        }

        public static LinearGradientBrush MakeBrush( List<Color> echoColors, int orientation = 0 )
        {
            if (echoColors == null)
                return new LinearGradientBrush();   // See https://msdn.microsoft.com/en-us/library/system.windows.media.brushes(v=vs.110).aspx  for predefined brushes
            var dynamicBrush = new LinearGradientBrush();
            // Orientation 1 runs from bottom to top, so the first color sits at the bottom; every
            // other value, not just 0, gives the horizontal gradient.
            if (orientation == 1)
            {
                dynamicBrush.StartPoint = new Point( 0.5, 1 );
                dynamicBrush.EndPoint = new Point( 0.5, 0 );
            }
            else
            {
                // default, horizontal
                dynamicBrush.StartPoint = new Point( 0, 0.5 );
                dynamicBrush.EndPoint = new Point( 1, 0.5 );
            }
            // Stops are spaced evenly from 0 to 1: with three colors deltaT is 0.5 and the offsets
            // are 0, 0.5 and 1, while two colors give 0 and 1. An empty list gives a brush with no
            // stops, since the loop never runs.
            var deltaT = 1.0 / (echoColors.Count() - 1);
            double offset = 0;
            foreach (var color in echoColors)
            {
                dynamicBrush.GradientStops.Add( new GradientStop( color, offset ) );
                offset += deltaT;
            }
            return dynamicBrush;
        }
    }
}
