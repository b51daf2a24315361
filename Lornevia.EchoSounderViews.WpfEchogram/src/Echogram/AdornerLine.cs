/*
 * Shows a 3-pixel draggable thumb over the parent of a ScrollLine. The user drags it vertically
 * within limits, and when the gesture ends the adorner raises EditFinished with the final
 * position. The constructor places the thumb at the line's end position, hands it the mouse press
 * that created the adorner, and calls Capture on the ScrollLine. Three finish paths end the edit:
 * the ScrollLine's MouseUp, the thumb's DragCompleted and the public AdornerLineMouseUp. Each
 * detaches all handlers, hides the thumb and raises EditFinished. The thumb is the only visual
 * child in _visualChildren.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.EchoSounderViews.WpfEchogram.Echogram {
    public class AdornerLine : Adorner {
        private readonly VisualCollection _visualChildren;

        private readonly ScrollLine _scrollLine;
        private readonly MyThumb _thumbLine;

        /// <summary>
        /// Top edge of the thumb, in the adorned parent's coordinates. EditFinished reports this
        /// top edge, not the thumb's centre.
        /// </summary>
        private double _newPosition;


        /// <summary>
        /// Bounds for the thumb top, in the same coordinates. The drag keeps the top at least 6
        /// below _upperLimit and at least 6 above _lowerLimit.
        /// </summary>
        private readonly double _lowerLimit;
        private double _upperLimit;

        public AdornerLine(ScrollLine adornedElement, double upperLimit, double lowerLimit, MouseButtonEventArgs e)
            : base((UIElement)adornedElement.Parent) {
            _scrollLine = adornedElement;
            _lowerLimit = lowerLimit;
            _upperLimit = upperLimit;
            _visualChildren = new VisualCollection(this);

            var adornedElementFe = AdornedElement as FrameworkElement;
            _thumbLine = new MyThumb(OurCursors.ResizeVertically) {Height = 3 };

            // This centres the 3-pixel thumb on the line. For example, a line end at 100 gives a
            // top of 98.5 and a thumb spanning 98.5 to 101.5.
            _newPosition = adornedElement.LineEndPosition - 1.5;

            if (adornedElementFe != null) {
                _thumbLine.Width = adornedElementFe.ActualWidth;

                // The adorner places its child with a direct Arrange call instead of an arrange
                // override. The same call is repeated on every drag step.
                _thumbLine.Arrange(new Rect(0.0, _newPosition, adornedElementFe.ActualWidth, 3));
            }
            _thumbLine.DragDelta += ThumbLineDragDelta;
            _thumbLine.DragCompleted += ThumbLine_DragCompleted;

            _visualChildren.Add(_thumbLine);
            // The originating mouse press is re-raised on the thumb so that the same press can
            // start the thumb's drag.
            _thumbLine.RaiseEvent(e);
            _scrollLine.Capture(true, _thumbLine);
            _scrollLine.MouseUp += ScrollLine_MouseUp;
        }

        /// <summary>
        /// Whichever finish path runs first unsubscribes the others, so a later MouseUp or
        /// DragCompleted from the same gesture cannot raise EditFinished a second time.
        /// </summary>
        private void ScrollLine_MouseUp(object sender, MouseButtonEventArgs e) {
            if (_thumbLine != null) {
                _scrollLine.MouseUp -= ScrollLine_MouseUp;
                MouseUp -= AdornerLineMouseUp;
                _thumbLine.DragDelta -= ThumbLineDragDelta;
                _thumbLine.DragCompleted -= ThumbLine_DragCompleted;
                // Hidden keeps the thumb in the visual collection. The adorner itself is not
                // removed here.
                _thumbLine.Visibility = Visibility.Hidden;
                OnEditFinished(new EditFinishedEventArgs(_newPosition, _scrollLine));
            }
        }

        private void ThumbLine_DragCompleted(object sender, DragCompletedEventArgs e) {
            if (_thumbLine != null) {
                MouseUp -= AdornerLineMouseUp;
                _scrollLine.MouseUp -= ScrollLine_MouseUp;
                _thumbLine.DragDelta -= ThumbLineDragDelta;
                _thumbLine.DragCompleted -= ThumbLine_DragCompleted;
                _thumbLine.Visibility = Visibility.Hidden;
                OnEditFinished(new EditFinishedEventArgs(_newPosition, _scrollLine));
            }
        }

        private void ThumbLineDragDelta(object sender, DragDeltaEventArgs e) {
            var adornedElementFe = AdornedElement as FrameworkElement;
            if (adornedElementFe == null) return;

            // VerticalChange is accumulated into the running position and then clamped.
            _newPosition += e.VerticalChange;
            // Example with _upperLimit 0 and _lowerLimit 200: positions are held between 6 and
            // 194.
            if (_newPosition > (_lowerLimit - 6)) _newPosition = (_lowerLimit - 6);
            // This clamp runs second, so when the limits are less than 12 apart the upper bound
            // wins and the position becomes _upperLimit + 6.
            if (_newPosition < (_upperLimit + 6)) _newPosition = (_upperLimit + 6);


            if (_thumbLine != null) {
                _thumbLine.Arrange(new Rect(0.0, _newPosition, adornedElementFe.ActualWidth, 3));
            }
        }

        public void AdornerLineMouseUp(object sender, MouseButtonEventArgs e) {
            if (_thumbLine != null) {
                MouseUp -= AdornerLineMouseUp;
                _scrollLine.MouseUp -= ScrollLine_MouseUp;
                _thumbLine.DragDelta -= ThumbLineDragDelta;
                _thumbLine.DragCompleted -= ThumbLine_DragCompleted;
                _thumbLine.Visibility = Visibility.Hidden;
                OnEditFinished(new EditFinishedEventArgs(_newPosition, _scrollLine));
            }
        }

        public class EditFinishedEventArgs : EventArgs {
            public EditFinishedEventArgs(double newDepth, ScrollLine scrollLine) {
                NewDepth = newDepth;
                CurrentLine = scrollLine;
            }

            public double NewDepth { get; private set; }
            public ScrollLine CurrentLine { get; private set; }
        }

        public event EventHandler<EditFinishedEventArgs> EditFinished;

        internal void OnEditFinished(EditFinishedEventArgs e) {
            // The delegate is copied into a local so that an unsubscribe between the null check
            // and the call cannot leave it null.
            var handler = EditFinished;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// WPF reads the adorner's children through this count and GetVisualChild. Both are
        /// answered from _visualChildren, which holds only the thumb.
        /// </summary>
        protected override int VisualChildrenCount {
            get { 
                return _visualChildren.Count; 
            }
        }

        protected override Visual GetVisualChild(int index) {
            return _visualChildren[index];
        }
    }
}
