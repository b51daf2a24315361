/*
 * Exposes active view items keyed by string. Only the property is read-only; callers can still
 * change the returned Dictionary.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System.Collections.Generic;

    public interface IActiveViewItemProvider
    {
        Dictionary<string, ActiveViewItem> ViewItems { get; }
    }
}
