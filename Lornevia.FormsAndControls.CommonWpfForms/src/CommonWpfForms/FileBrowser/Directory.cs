/*
 * Thin static pass-throughs to System.IO.Directory for listing drives, subfolders and files and
 * testing whether a folder exists.
 */
namespace Lornevia.FormsAndControls.CommonWpfForms.FileBrowser
{
    public static class Directory
    {
        public static string[] GetLogicalDrives()
        {
            return System.IO.Directory.GetLogicalDrives();
        }

        public static string[] GetDirectories(string path)
        {
            return System.IO.Directory.GetDirectories(path);
        }

        public static bool Exists(string folder)
        {
            return System.IO.Directory.Exists(folder);
        }

        /// <summary>
        /// A null or empty pattern takes the overload without a pattern, so every file in the
        /// folder is listed.
        /// </summary>
        public static string[] GetFiles(string path, string searchPattern = null)
        {
            if (string.IsNullOrEmpty(searchPattern))
            {
                return System.IO.Directory.GetFiles(path);
            }
            return System.IO.Directory.GetFiles(path, searchPattern);
        }
    }
}
