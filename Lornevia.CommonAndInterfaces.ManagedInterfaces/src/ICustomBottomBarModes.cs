/*
 * Looks up a custom button builder by name for the bottom bar.
 */
using System.Windows;
using System.Windows.Controls;

using Lornevia.TopsideApiDataTypes;
using Lornevia.TopsideApiInterfaces.OwnShip;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface ICustomBottomBarModes
    {
        IButtonBuilder GetCustomButton(string name);
    }
}
