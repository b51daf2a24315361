namespace Lornevia.MenuManagement
{
    /// <summary>
    /// Holds whether the menu shows icons or texts and tells its advised icon users when that changes.
    /// </summary>
    public interface IIconManager
    {
        bool UseIcon { get; set; }
        void AdviceUseIcon(IIconUser iconUser);
    }
}
