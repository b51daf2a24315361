using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Explicit values cross COM; keep them stable.
    /// </summary>
    [ComVisible(true), Guid("7AA8EE27-7A9B-499C-9C6D-B9CDCD232E30")]
    public enum PlatformType
    {
        Ownship = 0,
        Sensor = 1,

        // The same types under the names 038's physical configuration publisher uses.
        Own_Ship = Ownship,
        Via_Point = Sensor
    }
}
