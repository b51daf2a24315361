/*
 * Pick list of a list parameter with its selected item; OnListIndexChanged reports changes of the
 * selection. Besides choosing by index or by value, it can build the list for a given engineering
 * unit. It can also select the entry nearest the current value, optionally setting the value to
 * that entry.
 */
using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// The pick list of a list parameter with its selected item.
    /// </summary>
    public interface IParameterList
    {
        event EventHandler<ListIndexEventArgs> OnListIndexChanged;
        IDisplayButtonParameter Parameter { get; set; }
        string Namespace { get; set; }
        int? Auto { get; set; }
        int SelectedIndex { get; set; }
        int Count { get; }
        void UpdateList(string list, string defaultValue);
        void SelectListParameter(string value);
        List<string> GetUnitValueList(IEngineeringUnit unit);
        void SelectNearest(IEngineeringUnit unit, bool setValueToNearest);
    }
}
