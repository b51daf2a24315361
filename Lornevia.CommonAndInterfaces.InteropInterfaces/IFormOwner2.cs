namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// The owner of a hosted form, told when the form closes.
    /// </summary>
    public interface IFormOwner2
    {
        void NotifyFormClosed(object form);
    }
}
