/*
 * Callback that passes a play state.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public delegate void PlayStateEventHandler(PlayState playState);
}
