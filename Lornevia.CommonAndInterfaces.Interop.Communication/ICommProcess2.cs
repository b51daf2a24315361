namespace Lornevia.CommonAndInterfaces.Interop.Communication
{
    /// <summary>
    /// A communication port of the core that sends data.
    /// </summary>
    public interface ICommProcess2
    {
        void SendEx(int nsize, byte[] pData);
        void SendEx(int nsize, byte[] pData, out int result);
    }
}
