/*
 * Callback that passes a TruState from the on/off data types.
 */
using Lornevia.TopsideApiDataTypes.OnOff;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public delegate void OnOffStateDataEventHandler(TruState onOffStateDataEventArgs);
}
