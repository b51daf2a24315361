/*
 * Holds the ordered display items of a menu parameter's list. The list stays null until the first
 * AddItem, so an instance with nothing added reports DisplayItems as null rather than as an empty
 * list.
 */
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.MenuParameters
{
    public class MenuDisplayValueItems : IMenuDisplayValueItems
    {
        public List<IParameterShowValues> DisplayItems { get; private set; }

        public void AddItem(IParameterShowValues item)
        {
            if (DisplayItems == null)
            {
                DisplayItems = new List<IParameterShowValues>();
            }
            DisplayItems.Add(item);
        }
    }
}
