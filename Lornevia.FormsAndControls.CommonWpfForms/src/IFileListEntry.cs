namespace Lornevia.FormsAndControls
{
    /// <summary>
    /// An entry of the record and replay admin dialog's file list.
    /// </summary>
    public interface IFileListEntry
    {
    }
}
