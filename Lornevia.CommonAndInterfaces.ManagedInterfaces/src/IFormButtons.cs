/*
 * Declares a form's Apply, Cancel, OK and Close actions.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IFormButtons
    {
        void Apply();
        void Cancel();
        void OK();
        void Close();
    }
}
