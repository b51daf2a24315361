/*
 * Shows or hides a worksheet and lists its layers.
 */
using System.Collections.Generic;
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IWorksheetView
    {
        bool IsWorksheetVisible { get; set; }

        List<ILayer> LayerCollection { get; }
    }
}
