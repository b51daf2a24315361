/*
 * Declares a single read-write Width property for implementers to expose.
 */
namespace Lornevia.ScreenManagement.WindowManager
{
    public interface IHostSosControl
    {
        double Width { get; set; }

    }
}
