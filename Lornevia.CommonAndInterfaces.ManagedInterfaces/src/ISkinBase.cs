using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Looks skins, text skins and icons up by name.
    /// </summary>
    public interface ISkinBase
    {
        #region Methods

        /// <summary>
        /// Gets a skin, given it's name.
        /// </summary>
        /// <param name="skinName">Name of the skin.</param>
        ISkin GetSkin(String skinName);

        /// <summary>
        /// Gets a text skin, given it's name.
        /// </summary>
        /// <param name="textSkinName">Name of the text skin.</param>
        ITextSkin GetTextSkin(String textSkinName);

        /// <summary>
        /// Gets icon, given it's name.
        /// </summary>
        /// <param name="iconName">Name of the icon.</param>
        ISkin GetIcon(String iconName);

        #endregion

        #region Properties
        /// <summary>
        /// The three colours are the base background and two further levels.
        /// </summary>
        System.Drawing.Color BackgroundColor{ get; }
        System.Drawing.Color L1BackgroundColor { get; }
        System.Drawing.Color L2BackgroundColor { get; }

        #endregion
    }
}
