namespace Lornevia.CommonAndInterfaces.Interop.EsTopMenuManagement
{
    /// <summary>
    /// A window-message style command target (the screen manager is one).
    /// </summary>
    public interface ICommandTarget
    {
        void SendMessage(int message, int wParam, int lParam);
    }
}
