/*
 * Describes one selectable export folder and reports the total size of the matching files in it.
 * Nothing is counted when the item is unchecked or the folder does not exist.
 */
using System.IO;
using System.Linq;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.FormsAndControls.CommonWpfForms
{
    public class ExportItem
    {
        public ExportItem(string name, bool isChecked, string rootPath, string subPath, string searchPattern)
        {
            Name = name;
            IsChecked = isChecked;
            RootPath = rootPath;
            SubPath = subPath;
            SerSearchPattern = searchPattern;
        }

        public string Name { get; set; }
                
        public bool IsChecked { get; set; }

        public string RootPath { get; set; }
        
        public string SubPath { get; set; }

        public string SerSearchPattern { get; set; }

        /// <summary>
        /// Joins the two parts with a backslash, for example "Root" and "Sub" give "Root\Sub".
        /// </summary>
        public string FullPath
        {
            get
            {
                return RootPath + "\\" + SubPath;
            }
        }

        /// <summary>
        /// Directory.GetFiles without a SearchOption searches only the top folder, so files in
        /// subfolders are not counted. Returns 0 when unchecked, when the folder is missing or when
        /// no file matches.
        /// </summary>
        public long ExportFileSize()
        {
            if (!IsChecked)
            {
                return 0;
            }

            long filesize = 0;

            string folder = FullPath;

            if (System.IO.Directory.Exists(folder))
            {
                filesize += Directory.GetFiles(folder, SerSearchPattern).Select(file => new System.IO.FileInfo(file)).Select(fileInfo => fileInfo.Length).Sum();
            }

            return filesize;
        }
    }
}
