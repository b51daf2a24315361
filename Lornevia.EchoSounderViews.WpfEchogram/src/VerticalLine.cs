/*
 * Drives one depth marker made of a caller-supplied label and horizontal line that share a single
 * TranslateTransform, so setting its Y moves both together. Initialize must run before SetDepth,
 * because it creates that transform and stores the unit used to format the label. Initialize and
 * Resize stretch the line to the given width minus its left margin, but only Initialize clamps at
 * zero. SetDepth repositions the pair, shows or collapses it, and rewrites the label text only
 * when the depth changes or an update is forced.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.ScreenManagement;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Utility;

using Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.EchoSounderViews.WpfEchogram
{
    /// <summary>
    /// Implementation of depth lines on echogram
    /// </summary>
    public class VerticalLine
    {
        #region Private fields
        Label myLabel;
        Line myLine;

        TranslateTransform trTrf;

        /// <summary>
        /// This is the initial depth. A first SetDepth with exactly this value keeps the label's
        /// existing content unless forceUpdate is set.
        /// </summary>
        double myDepth = 0.17;

        IEngineeringUnit depthUnit;
        #endregion
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="label"></param>
        /// <param name="line"></param>
        public VerticalLine(Label label, Line line)
        {
            myLabel = label;
            myLine = line;
        }

        /// <summary>
        /// Initialize
        /// </summary>
        public void Initialize(double width, IEngineeringUnit unit)
        {
            myLine.X2 = Math.Max(0, width - myLine.Margin.Left);
            trTrf = new TranslateTransform(0, 0);

            myLabel.RenderTransform = trTrf;
            myLine.RenderTransform = trTrf;

            depthUnit = unit;
        }

        /// <summary>
        /// Resize
        /// </summary>
        /// <param name="width"></param>
        public void Resize(double width)
        {
            // There is no clamp here, unlike Initialize: a width smaller than the left margin
            // gives a negative X2.
            myLine.X2 = width - myLine.Margin.Left;
        }

        /// <summary>
        /// Set Depth(no update is done if depth is the same)
        /// </summary>
        /// <param name="depth">depth</param>
        /// <param name="pixel">pixel</param>
        /// <param name="visible">if visible</param>
        /// <param name="forceUpdate">if forceupdate</param>
        public void SetDepth(double depth, double pixel, bool visible, bool forceUpdate)
        {
            // Formatting through the unit is skipped when the depth is unchanged and no update is
            // forced.
            if ((myDepth != depth) || forceUpdate)
            {
                myLabel.Content = depthUnit.DisplayValueWithUnit(depth);
            }
            myDepth = depth;

            trTrf.Y = pixel - 14; // Kludge to get label over line

            if (!visible)
            {
                myLabel.Visibility = Visibility.Collapsed;
                myLine.Visibility = Visibility.Collapsed;
            }
            else
            {
                myLabel.Visibility = Visibility.Visible;
                myLine.Visibility = Visibility.Visible;
            }
            
        }

        /// <summary>
        /// Get depth
        /// </summary>
        /// <returns></returns>
        public double GetDepth()
        {
            return myDepth;
        }

        public string Text
        {
            // Once SetDepth has run, this is the last depth formatted with its unit.
            get { return myLabel.Content.ToString(); }
        }
    }
}
