using System.Collections.Generic;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// The mode tabs of the bottom bar.
    /// </summary>
    public interface IBottomBarModes
    {
        void Add(List<string> modeNames);
    }
}
