namespace Lornevia.CommonAndInterfaces.Interop.ScreenManagement
{
    /// <summary>
    /// The screen manager service; its users reach it as a command target.
    /// </summary>
    public interface IScreenManager
    {
    }
}
