namespace Lornevia.CommonAndInterfaces.Interop.Communication
{
    /// <summary>
    /// Control of a communication port of the core: takes new settings (such as LAN mode and
    /// remote address).
    /// </summary>
    public interface ICommControl
    {
        void ChangeSettings(string settings);
    }
}
