/*
 * Container that places display elements at named positions. It keeps the original and current
 * element mappings and the visible elements by name. It attaches and detaches elements at
 * positions, restores detached ones, answers attachment and view queries, sets worksheet
 * visibility and the initial view, and maximizes one position.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;


namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IDisplayElementContainer
    {
        IDictionary<string, string> OriginalElementMapping { get; }
        IDictionary<string, string> ElementMapping { get; }
        IDictionary<string, IDisplayElement> VisibleElements { get; }

        bool AttachElement( string positionId, IDisplayElement element);
        IDisplayElement DetachElement(string positionId);
        IDisplayElement RestoreElement(IDisplayElement element);

        bool IsElementAtPositionDetached(string positionName);
        bool IsElementDetached(string elementName);
        bool IsAttachedElement(string positionId);
        bool ContainsView(string viewName);

        void SetWorksheetVisible(bool visible);
        void SetInitialSelectedView();

        IDisplayElement MaximizePosition(string positionId);
    }
}
