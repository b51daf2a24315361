/*
 * Keeps view items keyed by name, updates a value by parameter name, and attaches active view
 * items.
 */
using System.Collections.Generic;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IGlobalViewItemProvider
    {
        Dictionary<string, ActiveViewItem> ViewItems { get; }
        bool UpdateValue(string parameterName, object value);
        object Attach(ActiveViewItem activeViewItem);
    }
}
