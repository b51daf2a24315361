namespace Lornevia.CommonAndInterfaces.Interop.HelpManagement
{
    /// <summary>
    /// The help manager: shows a help topic.
    /// </summary>
    public interface IHelpMgr
    {
        /// <summary>
        /// Shows the topic, owned by the given window.
        /// </summary>
        void ShowHelp(object punkParent, string helpTopic);
    }
}
