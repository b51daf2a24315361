/*
 * Extends the generic view-model resolver with creation by name or by type and view name, and with
 * lookup of an existing view by name.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Provides view resolver service interface.
    /// </summary>
    public interface IViewResolverService : IGenericResolverService<IViewModel>
    {
        IViewModel CreateViewModelByName(string name);

        IViewModel CreateViewModelByType(Type type, bool sharedPart, string viewName);

        IViewModel GetViewByName(string viewName);
    }
}
