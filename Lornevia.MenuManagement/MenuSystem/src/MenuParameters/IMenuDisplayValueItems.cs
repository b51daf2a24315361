using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// The items of a menu value's pick list as shown.
    /// </summary>
    public interface IMenuDisplayValueItems
    {
        List<IParameterShowValues> DisplayItems { get; }
        void AddItem(IParameterShowValues item);
    }
}
