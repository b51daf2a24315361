namespace Lornevia.CommonAndInterfaces.Interop.ScreenManagement
{
    /// <summary>
    /// A screen window's info: the top-level control it lies in.
    /// </summary>
    public interface IWindowInfo
    {
        object TopLevelCtrl { get; }
    }
}
