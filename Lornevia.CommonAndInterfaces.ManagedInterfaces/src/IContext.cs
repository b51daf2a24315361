/*
 * Two small UI contracts: one supplies WPF menu items for a given point, the other lets a caller
 * select a value and set a button's enabled state.
 */
using System.Collections.Generic;
using System.Windows;
using System.Drawing;
using System.Windows.Controls;

using Lornevia.TopsideApiDataTypes;
using Lornevia.TopsideApiInterfaces.OwnShip;
using Lornevia.CommonAndInterfaces.InteropInterfaces;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IContextMenuItemProvider
    {
        List<MenuItem> GetActivemenuItems(System.Windows.Point pt);
    }

    public interface IContext
    { 
        void Select(string selectValue);
        bool ButtonEnabled { set; }
    }   
}
