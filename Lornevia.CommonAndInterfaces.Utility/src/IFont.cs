using System;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// The COM font object that FontMarshaler turns into a .NET Font.
    /// </summary>
    public interface IFont
    {
        /// <summary>
        /// The GDI font handle.
        /// </summary>
        IntPtr hFont { get; }
    }
}
