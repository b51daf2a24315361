/*
 * Delegate that receives the geographical positions added for alarm objects.
 */
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;

namespace Lornevia.TopsideApiInterfaces
{
    public delegate void AlarmObjectsUpdatedDataEventHandler(GeographicalPosition[] addedGeographicalPositions);
}
