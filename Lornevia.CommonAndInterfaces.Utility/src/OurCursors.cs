/*
 * Holds the application-wide cursor set in static fields, exposed through static properties, so
 * every caller reads the same shared instances. Each field starts as a built-in WPF cursor, so the
 * properties return usable cursors even before any custom set is loaded. LoadCursors then replaces
 * all sixteen values with cursors looked up by key in the current WPF application's resources. It
 * must run after Application.Current exists and its resources hold those keys. Apart from Arrow,
 * whose setter is private, any caller can overwrite a cursor at any time, and a later LoadCursors
 * call overwrites those changes again.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// The cursors used global for the application
    /// </summary>
    public static class OurCursors
    {
        /// <summary>
        /// Several custom variants share one stock fallback: the four arrow fields start as
        /// Cursors.Arrow, the three cross fields as Cursors.Cross and both hand fields as
        /// Cursors.Hand, so they look alike until LoadCursors runs.
        /// </summary>
        private static Cursor _arrow = Cursors.Arrow;
        private static Cursor _arrowFastScroll = Cursors.Arrow;
        private static Cursor _arrowProcessing = Cursors.Arrow;
        private static Cursor _arrowUnavailable = Cursors.Arrow;
        private static Cursor _beam = Cursors.IBeam;
        private static Cursor _cross = Cursors.Cross;
        private static Cursor _crossPlus = Cursors.Cross;
        private static Cursor _crossProcessing = Cursors.Cross;
        private static Cursor _hand = Cursors.Hand;
        private static Cursor _handHotspot = Cursors.Hand;
        /// <summary>
        /// Move falls back to the four-way scroll cursor and Processing to the wait cursor.
        /// </summary>
        private static Cursor _move = Cursors.ScrollAll;
        private static Cursor _processing = Cursors.Wait;
        /// <summary>
        /// The four resize fields start as the stock sizing cursors for the same directions as
        /// their property names.
        /// </summary>
        private static Cursor _resizeHorizontally = Cursors.SizeWE;
        private static Cursor _resizeVertically = Cursors.SizeNS;
        private static Cursor _resizeNWSE = Cursors.SizeNWSE;
        private static Cursor _resizeNESW = Cursors.SizeNESW;

        /// <summary>
        /// The Move Cursor
        /// </summary>
        public static Cursor Move
        {
            // Reads and writes the shared static field directly, so a value set here is seen by
            // every later reader across the application.
            get { return _move; }
            set { _move = value; }
        }

        /// <summary>
        /// The Opened Hand Cursor
        /// </summary>
        public static Cursor HandHotspot
        {
            get { return _handHotspot; }
            set { _handHotspot = value; }
        }

        /// <summary>
        /// The Cross Processing Cursor
        /// </summary>
        public static Cursor CrossProcessing
        {
            get { return _crossProcessing; }
            set { _crossProcessing = value; }
        }
        /// <summary>
        /// The Cross Plus Cursor
        /// </summary>
        public static Cursor CrossPlus
        {
            get { return _crossPlus; }
            set { _crossPlus = value; }
        }

        /// <summary>
        /// The Beam Cursor
        /// </summary>
        public static Cursor Beam
        {
            get { return _beam; }
            set { _beam = value; }
        }

        /// <summary>
        /// The Unavailable Arrow Cursor
        /// </summary>
        public static Cursor ArrowUnavailable
        {
            get { return _arrowUnavailable; }
            set { _arrowUnavailable = value; }
        }

        /// <summary>
        /// The Processing Arrow Cursor
        /// </summary>
        public static Cursor ArrowProcessing
        {
            get { return _arrowProcessing; }
            set { _arrowProcessing = value; }
        }

        /// <summary>
        /// The Fast Scroll Arrow Cursor
        /// </summary>
        public static Cursor ArrowFastScroll
        {
            get { return _arrowFastScroll; }
            set { _arrowFastScroll = value; }
        }

        /// <summary>
        /// The Diagonal Resizing North-East South-West Cursor
        /// </summary>
        public static Cursor ResizeNESW
        {
            get { return _resizeNESW; }
            set { _resizeNESW = value; }
        }

        /// <summary>
        /// The Diagonal Resizing North-West South-East Cursor
        /// </summary>
        public static Cursor ResizeNWSE
        {
            get { return _resizeNWSE; }
            set { _resizeNWSE = value; }
        }

        /// <summary>
        /// The Opened Hand Cursor
        /// </summary>
        public static Cursor Hand
        {
            get { return _hand; }
            set { _hand = value; }
        }

        /// <summary>
        /// The Cross Cursor
        /// </summary>
        public static Cursor Cross
        {
            get { return _cross; }
            set { _cross = value; }
        }

        /// <summary>
        /// The Horizontal Resizing East-West Cursor
        /// </summary>
        public static Cursor ResizeHorizontally
        {
            get { return _resizeHorizontally; }
            set { _resizeHorizontally = value; }
        }

        /// <summary>
        /// The Vertical Resizing North-South Cursor
        /// </summary>
        public static Cursor ResizeVertically
        {
            get { return _resizeVertically; }
            set { _resizeVertically = value; }
        }

        /// <summary>
        /// The Processing Cursor.
        /// </summary>
        public static Cursor Processing
        {
            get { return _processing; }
            set { _processing = value; }
        }

        /// <summary>
        /// The Arrow Cursor
        /// </summary>
        public static Cursor Arrow
        {
            get { return _arrow; }
            // Because this setter is private, only LoadCursors can replace Arrow, while every
            // other cursor can also be set from outside this class.
            private set { _arrow = value; }
        }

        /// <summary>
        /// Loads the cursor images
        /// </summary>
        public static void LoadCursors()
        {
            // Application.Current is used without a null check, so this throws if no WPF
            // Application object exists yet. If a key is missing or its resource is not a Cursor,
            // the 'as' cast yields null, and that null replaces the stock fallback instead of
            // keeping it.
            Arrow                   = Application.Current.Resources["CursorArrow"] as Cursor;
            ArrowFastScroll         = Application.Current.Resources["CursorArrowFastScroll"] as Cursor;
            ArrowProcessing         = Application.Current.Resources["CursorArrowProcessing"] as Cursor;
            ArrowUnavailable        = Application.Current.Resources["CursorArrowUnavailable"] as Cursor;
            Beam                    = Application.Current.Resources["CursorBeam"] as Cursor;
            Cross                   = Application.Current.Resources["CursorCross"] as Cursor;
            CrossPlus               = Application.Current.Resources["CursorCrossPlus"] as Cursor;
            CrossProcessing         = Application.Current.Resources["CursorCrossProcessing"] as Cursor;
            Hand                    = Application.Current.Resources["CursorHand"] as Cursor;
            HandHotspot             = Application.Current.Resources["CursorHandHotspot"] as Cursor;
            Move                    = Application.Current.Resources["CursorMove"] as Cursor;
            Processing              = Application.Current.Resources["CursorProcessing"] as Cursor;
            ResizeHorizontally      = Application.Current.Resources["CursorResizeHorizontally"] as Cursor;
            ResizeVertically        = Application.Current.Resources["CursorResizeVertically"] as Cursor;
            // ResizeNWSE reads the key ending in 2 and ResizeNESW, on the next line, the key
            // ending in 1. Keep this pairing when renaming resources, or the two diagonal cursors
            // trade places.
            ResizeNWSE              = Application.Current.Resources["CursorResizeDiagonally2"] as Cursor;
            ResizeNESW              = Application.Current.Resources["CursorResizeDiagonally1"] as Cursor;
        }
    }
}
