/*
 * Keeps the WPF visuals for one annotation tied to a ping on the parent view's echogram canvas.
 * The visuals are an optional text label and an optional one-pixel line, both positioned by one
 * shared TranslateTransform. ChangeVisibility builds or removes each visual according to the
 * DrawText and DrawLine bits of a draw flag, and records that flag in displayed. Update maps the
 * stored ping number to a pixel and moves the shared transform, or tears the visuals down when the
 * ping cannot be mapped. Side-scan echograms use the Y axis and a horizontal line; other echograms
 * use the X axis, a vertical line and a label rotated by -90 degrees.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.EchoSounderViews.WpfEchogram
{
    /// <summary>
    /// Helper class for maintaining information about depth line annotations.
    /// </summary>
    internal class AnnotationInfo
    {
        #region Private Fields

        //Time stamp in microseconds from process start
        private ulong timeStamp;

        // This display
        public string annotationText;

        // Individual transformation
        private TranslateTransform transform;

        // Transformation group
        private TransformGroup trGroup;
        //Individual rotate transformation
        private RotateTransform rotate;

        // Visible or not
        private int displayed;

        // The Label
        private Label labelText;

        // The depth line
        private Line aLine;

        // Ping number
        private long pingNum;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public AnnotationInfo(ulong time, long pingNo, string aText)
        {
            this.timeStamp = time;
            this.pingNum = pingNo;
            this.annotationText = aText;
        }

        /// <summary>
        /// Update annotation
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public bool Update(EchogramView parent, Echogram.DataSubscriber dataSubscriber, int drawFlag)
        {
            // Ping2Pixel overwrites this value, and only zero is taken as a successful mapping.
            int errorCode = -20;

            var w2V = parent.World2View;
            // Without a world-to-view mapping nothing is changed, not even the visibility.
            if (w2V == null)
                return false;

            double pixel = w2V.Ping2Pixel(pingNum, 0, out errorCode);

            if (errorCode == 0)
            {
                // Comparing with displayed also rebuilds the visuals after the unmapped branch
                // below has reset displayed to 0, so a ping that can be mapped again reappears on
                // this call.
                if (drawFlag != this.displayed)
                    ChangeVisibility(parent, dataSubscriber, drawFlag);
                // Move to new position
                if (transform != null)
                {

                    // On non side-scan echograms the ping moves the shared transform horizontally.
                    // The label's rotation is held separately in trGroup and is not affected.
                    if(dataSubscriber.EchogramType != EKText.SideScanString)
                    {
                        transform.X = pixel;

                        if (this.labelText != null)
                        {
                            // The label is rotated by -90 degrees about its origin, so its text
                            // extends upward by its width. Pushing the top margin to that width
                            // plus 5 keeps the rotated text below the canvas top. Example:
                            // ActualWidth 120 with the initial Top of 80 gives Top 125, and later
                            // calls leave it alone while the width stays 120.
                            if (this.labelText.Margin.Top < this.labelText.ActualWidth)
                            {
                                this.labelText.Margin = new Thickness(-20, this.labelText.ActualWidth + 5 , 10, 50);
                            }
                        }
                    }
                    else
                    {
                        transform.Y = pixel;

                        if (this.labelText != null)
                        {
                            // Example: with the initial Top of 0 and an ActualHeight of 26, Top
                            // becomes -4. Because -4 is still below 26, the same margin is
                            // assigned again on each call.
                            if (this.labelText.Margin.Top < this.labelText.ActualHeight)
                            {
                                this.labelText.Margin = new Thickness(10, this.labelText.ActualHeight - 30, 10, 50);
                            }
                        }
                    }
                }
            }
            else
            {              
                // A ping that cannot be mapped removes whatever is shown. Setting displayed to 0
                // makes the flag comparison above rebuild the visuals once mapping succeeds again.
                if (displayed > 0)
                {
                    // Remove from canvas
                    if (labelText != null)
                    {
                        parent.echogramCanvas.Children.Remove(labelText);
                        labelText = null;
                    }
                    if (aLine != null)
                    {
                        parent.echogramCanvas.Children.Remove(aLine);
                        aLine = null;
                    }
                    displayed = 0;
                    // Clearing transform and trGroup makes ChangeVisibility create fresh ones.
                    // rotate is kept and reused for the new group.
                    transform = null;
                    trGroup = null;
                }                    
            }

            return false;
        }

        /// <summary>
        /// Change Visibility
        /// </summary>
        /// <param name="parent"></param>
        public void ChangeVisibility(EchogramView parent,Echogram.DataSubscriber dataSubscriber, int drawFlag)
        {
            try
            {
                // The transform is created before either visual because both refer to it. A zero
                // flag leaves it as it is.
                if (drawFlag > 0 && transform == null)
                {
                    transform = new TranslateTransform();
                }
                // drawFlag is tested as a bit set, so the text and the line are switched
                // independently of each other.
                if ((drawFlag & (int)Echogram.DepthLine.DrawText) == (int)Echogram.DepthLine.DrawText)
                {
                    if (labelText == null)
                    {
                        labelText = new Label();
                        labelText.Content = annotationText;

                        // These are only initial offsets; Update enlarges the top margin once the
                        // label's measured size is known.
                        if(dataSubscriber.EchogramType != EKText.SideScanString)
                        {
                            labelText.Margin = new Thickness(-20, 80, 10, 50);
                        }
                        else
                        {
                            labelText.Margin = new Thickness(10, 0, 10, 50);
                        }
                        
                        // An existing group is reused, for example when only the text was removed
                        // earlier. It still holds the transform it was built with.
                        if (trGroup == null)
                        {
                            trGroup = new TransformGroup();
                            if (rotate == null)
                            {
                                if (dataSubscriber.EchogramType != EKText.SideScanString)
                                {
                                    rotate = new RotateTransform(-90);
                                }
                                else
                                {
                                    rotate = new RotateTransform(0);
                                }
                            }
                            // TransformGroup applies its children in order, so the label is first
                            // rotated about its own origin and then moved with the ping.
                            trGroup.Children.Add(rotate);
                            trGroup.Children.Add(transform);
                        }

                        labelText.RenderTransform = trGroup;
                        parent.echogramCanvas.Children.Add(labelText);
                    }

                }
                else
                {
                    if (labelText != null)
                    {
                        parent.echogramCanvas.Children.Remove(labelText);
                        labelText = null;
                    }
                }

                // Change depth line visibility
                if ((drawFlag & (int)Echogram.DepthLine.DrawLine) == (int)Echogram.DepthLine.DrawLine)
                {
                    if (aLine == null)
                    {
                        aLine = new Line();
                        // A resource reference is used so the stroke follows later changes to the
                        // SolidContrastBrush resource.
                        aLine.SetResourceReference(Line.StrokeProperty, "SolidContrastBrush");

                        // The line spans the view's ActualHeight (ActualWidth for side-scan) at
                        // creation time. This class changes that length only when the visuals are
                        // rebuilt.
                        if (dataSubscriber.EchogramType != EKText.SideScanString)
                        {
                            aLine.Y1 = 0;
                            aLine.Y2 = parent.ActualHeight;
                            aLine.X1 = 0;
                            aLine.X2 = 0;
                        }
                        else
                        {
                            aLine.Y1 = 0;
                            aLine.Y2 = 0;
                            aLine.X1 = 0;
                            aLine.X2 = parent.ActualWidth;
                        }

                        aLine.StrokeThickness = 1;
                        // The line gets only the translate transform and never the rotation.
                        aLine.RenderTransform = transform;
                        parent.echogramCanvas.Children.Add(aLine);

                    }

                }
                else
                {
                    if (aLine != null)
                    {
                        parent.echogramCanvas.Children.Remove(aLine);
                        aLine = null;
                    }

                }

                // The flag is recorded only after every step has succeeded. If an exception is
                // thrown, displayed keeps its old value, so the next Update with the same flag
                // calls this method again.
                displayed = drawFlag;
            }
            catch (System.Exception exception)
            {
                MsgLog.LogMaintenanceMessage("Failed to change annotation visibility. " + exception.Message);
            }

        }

        /// <summary>
        /// Recreate the visual elements of the annotation
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="dataSubscriber"></param>
        /// <param name="drawFlag"></param>
        internal void SwapAnnotations(EchogramView parent, Echogram.DataSubscriber dataSubscriber, int drawFlag)
        {
            // Destroy also clears rotate, so ChangeVisibility chooses the angle for the current
            // echogram type before Update positions the new visuals.
            Destroy(parent);
            ChangeVisibility(parent, dataSubscriber, drawFlag);
            bool update1 = Update(parent, dataSubscriber, drawFlag);
        }

        /// <summary>
        /// Destroy
        /// </summary>
        /// <param name="parent"></param>
        internal void Destroy(EchogramView parent)
        {
            // Unlike the unmapped branch in Update, this does not reset displayed. Callers that
            // want the visuals back call ChangeVisibility directly, as SwapAnnotations does.
            parent.echogramCanvas.Children.Remove(aLine);
            parent.echogramCanvas.Children.Remove(labelText);
            aLine = null;
            labelText = null;
            transform = null;
            rotate = null;
            trGroup = null;
        }

        /// <summary>
        /// Get the ping number
        /// </summary>
        public long PingNum { get { return pingNum; } }
    }
}
