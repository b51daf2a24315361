/*
 * Contract for an area that opens and closes and reports its context type and drawn polygon
 * points.
 */
using System.Drawing;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IContextArea
    {
        void OpenArea();
        void CloseArea();
        void CloseArea(bool local);

        ContextType ContextType { get; }
        Point[] DrawRegion { get; }
    }
}
