using System.Windows;
using System.Windows.Controls;

using Lornevia.TopsideApiDataTypes;
using Lornevia.TopsideApiInterfaces.TraceOutput;
using Lornevia.TopsideApiInterfaces.Alarms;
using Lornevia.TopsideApiInterfaces.DispContr;
using Lornevia.TopsideApiInterfaces.OwnShip;
using Lornevia.TopsideApiInterfaces.Transceiver;
using Lornevia.TopsideApiInterfaces.Workspace;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Lets a component supply its own bottom bar button by name.
    /// </summary>
    public interface ICustomBottomBarModes
    {
        /// <summary>
        /// The result is a button builder, not a finished control, so the caller creates the
        /// button.
        /// </summary>
        IButtonBuilder GetCustomButton(string name);
    }
}
