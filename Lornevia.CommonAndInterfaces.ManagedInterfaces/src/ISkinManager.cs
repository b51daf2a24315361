using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Skin users registered with Advice get change notices until UnAdvice.
    /// </summary>
    [ComVisible(true),
    Guid("E6CBCAB7-3B20-479d-BC90-320885FCC5A3")]    
    public interface ISkinManager : ISkinBase
    {
        #region Methods

        /// <summary>
        /// Advices the skin change events.
        /// </summary>
        /// <param name="skinUser">skin user</param>
        void Advice(ISkinUser skinUser);

        /// <summary>
        /// UnAdvices the skin change events.
        /// </summary>
        /// <param name="skinUser">skin user</param>
        void UnAdvice(ISkinUser skinUser);

        #endregion

        #region Properties

        /// <summary>
        /// The menu control is settable, so the manager can be told which menu to update.
        /// </summary>
        IMenuControl MenuControl { get; set; }

        /// <summary>
        /// Gets the version of the skins.
        /// </summary>
        string SkinVersion { get; }

        /// <summary>
        /// Gets the name of the current skin.
        /// </summary>
        string CurrentSkinName { get;}

        #endregion
    }
}
