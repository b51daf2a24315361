namespace Lornevia.CommonAndInterfaces.Interop.Communication
{
    /// <summary>
    /// A communication port of the core (serial or LAN): sends data and takes new settings.
    /// </summary>
    public interface ICommProcess
    {
        void Send(ref byte pData, int nsize);
        void ChangeSettings(string settings);
    }
}
