/*
 * Delegate that is handed the uint IDs of removed position objects.
 */
namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    public delegate void RemovePositionObjectDataEventHandler(uint[] removedIds);
}
