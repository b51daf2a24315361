namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// A hosted dialog that its owner can close.
    /// </summary>
    public interface IFormControl2 : IFormControl
    {
        void CloseForm();
    }
}
