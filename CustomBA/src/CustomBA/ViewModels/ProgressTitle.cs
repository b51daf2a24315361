/*
 * Holds the fixed window titles shown for each kind of progress: uninstall, install, repair and
 * layout.
 */
namespace CustomBA.ViewModels
{
    public class ProgressTitle
    {
        public const string Uninstall = "Uninstall Progress";
        public const string Install = "Install Progress";
        public const string Repair = "Repair Progress";
        public const string Layout = "Layout Progress";
    }
}
