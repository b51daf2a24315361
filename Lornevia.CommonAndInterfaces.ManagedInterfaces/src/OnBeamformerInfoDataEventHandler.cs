/*
 * Callback that passes the beamformer info data.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public delegate void OnBeamformerInfoDataEventHandler(IBeamformerInfo beamformerInfo);
}
