namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// The mode tabs of the bottom bar: one tab a mode, the selected tab shows the current mode.
    /// </summary>
    public interface ITabBottomBarModes : IBottomBarModes
    {
        void Add(string modeName, string translationName = null);
        void Clear();
        void Select(string modeName);
    }
}
