/*
 * Images for a position object in normal and selected state, with its height and centre offset.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IPositionObjectImageInfo
    {
        string ObjectSelectedImage { get; set; }
        string ObjectImage { get; set; }
        double Height { get; set; }
        double ObjectCenterXDisplacement { get; set; }
        double ObjectCenterYDisplacement { get; set; }
    }
}
