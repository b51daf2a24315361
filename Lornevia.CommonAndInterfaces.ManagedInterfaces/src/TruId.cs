/*
 * Identifies a Tru by major and minor numbers and an optional sub number that is null when absent.
 * The values can be reassigned only inside this assembly.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class TruId : ITruId
    {
        public TruId(int majorId, int minorId, int? subId)
        {
            MajorId = majorId;
            MinorId = minorId;
            SubId = subId;
        }

        public int MajorId { get; internal set;}
        public int MinorId { get; internal set;}
        public int? SubId { get; internal set;}
    }
}
