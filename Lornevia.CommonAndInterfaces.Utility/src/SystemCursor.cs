using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using System;
using System.Drawing;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// A standard system cursor, that follows skin settings
    /// </summary>
    public class SystemCursor : ISkinUser
    {
        /// <summary>
        /// The skins supported
        /// </summary>
        public enum SkinType
        {
            /// <summary>
            /// OnSkinChanged picks a value from this enum by matching the skin name. Each value
            /// selects its own arrow bitmap and hotspot.
            /// </summary>
            White,
            Black,
            Night
        }

        private IntPtr _newSystemCursor;
        private IntPtr _copyOfNewSystemCursor;
        private readonly IntPtr _arrowCursor;
        private readonly IntPtr _copyOfArrowCursor;

        /// <summary>
        /// Public Constructor for the SystemCursor class
        /// </summary>
        public SystemCursor()
        {
            // 32512 is the standard Win32 arrow cursor id. A copy is kept because SetSystemCursor
            // destroys the handle it is given, so restoring the arrow needs a handle of its own.
            _arrowCursor = Win32Util.LoadCursor(IntPtr.Zero, 32512);
            _copyOfArrowCursor = Win32Util.CopyIcon(_arrowCursor);
        }

        /// <summary>
        /// An implementation of ISkinUser interface, allows an object to subscribe to a
        /// skinmanager If the skinmanager is null nothing is done
        /// </summary>
        /// <param name="skinManager">An instance of a skinmanager</param>
        public void MakeSkinSubscription(ISkinManager skinManager)
        {
            if (skinManager != null)
            {
                // Any earlier subscription is removed first so that calling this again does not
                // register this instance twice.
                skinManager.UnAdvice(this);
                skinManager.Advice(this);
            }
        }

        /// <summary>
        /// Sets the system cursor according to Skintype
        /// </summary>
        /// <param name="skinType"></param>
        public void SetSystemCursor(SkinType skinType)
        {
            switch (skinType)
            {
                case SkinType.White:
                    // The white and black arrows use hotspot (1,0). The night image uses (6,4), so
                    // its tip sits at a different pixel.
                    SetSystemCursor(new Bitmap(Properties.Resources.Arrow_white), 1, 0);
                    break;
                case SkinType.Black:
                    SetSystemCursor(new Bitmap(Properties.Resources.Arrow_black), 1, 0);
                    break;
                case SkinType.Night:
                    SetSystemCursor(new Bitmap(Properties.Resources.Arrow_night), 6, 4);
                    break;
            }
        }

        private void SetSystemCursor(Bitmap bmp, int xHotSpot, int yHotSpot)
        {
            _newSystemCursor = CreateCursor(bmp, xHotSpot, yHotSpot);
            // The copy goes to SetSystemCursor, which consumes that handle. _newSystemCursor stays
            // owned here.
            _copyOfNewSystemCursor = Win32Util.CopyIcon(_newSystemCursor);
            Win32Util.SetSystemCursor(_copyOfNewSystemCursor, 32512);
        }

        private static IntPtr CreateCursor(IntPtr handleIcon, int xHotSpot, int yHotSpot)
        {
            Win32Util.IconInfo icoInfo = new Win32Util.IconInfo();
            Win32Util.GetIconInfo(handleIcon, ref icoInfo);
            icoInfo.xHotspot = xHotSpot;
            icoInfo.yHotspot = yHotSpot;
            // fIcon false makes CreateIconIndirect build a cursor. For an icon the hotspot is
            // taken as the centre, and the values set above are not used.
            icoInfo.fIcon = false;
            return Win32Util.CreateIconIndirect(ref icoInfo);
        }

        private static IntPtr CreateCursor(Bitmap bmp, int xHotSpot, int yHotSpot)
        {
            // Pure black pixels become transparent before the conversion, so black in the artwork
            // shows through. This changes the passed bitmap itself.
            Color color = Color.FromArgb(0, 0, 0);
            bmp.MakeTransparent(color);
            return CreateCursor(bmp.GetHicon(), xHotSpot, yHotSpot);
        }

        /// <summary>
        /// Reset system cursor to default
        /// </summary>
        public void ResetSystemCursor()
        {
            // Restores the arrow from the copy taken in the constructor, because the original
            // handle cannot be handed to SetSystemCursor and still be destroyed here.
            Win32Util.SetSystemCursor(_copyOfArrowCursor, 32512);
            Win32Util.DestroyCursor(_newSystemCursor);
            Win32Util.DestroyCursor(_arrowCursor);
        }

        /// <summary>
        /// User has subscribed to a skinmanager and now receives the call back.
        /// </summary>
        /// <param name="skinManager">The skinmanager which the user should subscibe to.</param>
        public void InitializeSkin(ISkinManager skinManager)
        {
        }

        /// <summary>
        /// The Skinmanager has changed the skin and all IskinUsers are notified.
        /// One should check if the skin is supported, and perform the changes needed.
        /// </summary>
        /// <param name="sender">The sending Skinmanager.</param>
        /// <param name="e">Somewhat unknown, but suggested.</param>
        public void OnSkinChanged(object sender, EventArgs e)
        {
            ISkinManager skinManager = sender as ISkinManager;
            if (skinManager != null)
            {
                // Names are matched by substring in this order, so a name containing both white
                // and black picks White. A name with none of the three leaves the cursor
                // unchanged. CurrentSkinName must not be null.
                string skinName = skinManager.CurrentSkinName.ToLower();
                if (skinName.Contains("white"))
                    SetSystemCursor(SkinType.White);
                else if (skinName.Contains("black"))
                    SetSystemCursor(SkinType.Black);
                else if (skinName.Contains("night"))
                    SetSystemCursor(SkinType.Night);
            }
        }
    }
}
