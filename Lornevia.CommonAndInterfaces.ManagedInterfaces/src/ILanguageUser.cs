using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Registered with ILanguageManager.Advice to be told about language changes.
    /// </summary>
    public interface ILanguageUser
    {
        /// <summary>
        /// Handler signature matches EventHandler so it can be attached directly.
        /// </summary>
        void OnLanguageChanged(object sender, EventArgs e);
    }
}
