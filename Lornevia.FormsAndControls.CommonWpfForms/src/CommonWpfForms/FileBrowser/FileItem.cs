namespace Lornevia.FormsAndControls.CommonWpfForms.FileBrowser
{
    /// <summary>
    /// A file or sub-folder in the file list of the file browser.
    /// </summary>
    public class FileItem
    {
        public FileItem(string fullName)
        {
            FullName = fullName;
            Name = System.IO.Path.GetFileName(fullName);
            IsFolder = System.IO.Directory.Exists(fullName);
        }

        public string Name { get; private set; }
        public string FullName { get; private set; }
        public bool IsFolder { get; private set; }

        public override string ToString()
        {
            return IsFolder ? "[" + Name + "]" : Name;
        }
    }
}
