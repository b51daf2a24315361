/*
 * Echogram view giving window info through an out object and its world-to-view mapping.
 */
using Lornevia.CommonAndInterfaces.InteropInterfaces;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IEchogramView
    {
        void GetWindowInfo(out object ppUnkWi);
        IEchogramWorld2View World2View { get; }
    }
}
