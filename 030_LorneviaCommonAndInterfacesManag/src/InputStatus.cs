namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public enum InputStatus
    {
        /// <summary>
        /// Explicit values cross interop boundaries; keep them stable.
        /// </summary>
        Timeout = 0x0,
        Ok = 0x1,
        Degrayed = 0x2
    }
}
