using System;

namespace Lornevia.WpfResourcesLib
{
    /// <summary>
    /// Signature of OnSkinChanged; SkinResources always passes a null args.
    /// </summary>
    public delegate void OnSkinChangedEvent(ISkinResources sender, EventArgs args);

    /// <summary>
    /// Each value must have a matching entry in the SkinResources skin table.
    /// </summary>
    public enum SkinType
    {
        /// <summary>
        /// Bright, clear: white background, black text.
        /// </summary>
        DayWhite,

        /// <summary>
        /// Bright, high contrast: black background, white text.
        /// </summary>
        DayBlack,

        /// <summary>
        /// Night time vision. Based on red and green.
        /// </summary>
        Night
    }


    public interface ISkinResources
    {
        /// <summary> Triggered when the current Skin changes. </summary>
        event OnSkinChangedEvent OnSkinChanged;

        /// <summary> Current Skin. </summary>
        SkinType CurrentSkin { get; set; }
    }
}
