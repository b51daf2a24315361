using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{

    public interface ISkinUser
    {
        #region Methods

        /// <summary>
        /// Initializes the skin.
        /// </summary>
        /// <param name="skinManager">The skin manager.</param>
        void InitializeSkin(ISkinManager skinManager);

        /// <summary>
        /// Handler signature matches EventHandler so it can be attached directly.
        /// </summary>
        void OnSkinChanged(object sender, EventArgs e);

        #endregion
    }
}
