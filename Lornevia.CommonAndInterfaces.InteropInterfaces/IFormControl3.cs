namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// A hosted dialog that its owner can also bring to the front or send to the back.
    /// </summary>
    public interface IFormControl3 : IFormControl2
    {
        void BringFormToFront();
        void SendFormToBack();
    }
}
