/*
 * Edit field whose text can be read and written.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IEditField
    {
        string Text { get; set; }
    }
}
