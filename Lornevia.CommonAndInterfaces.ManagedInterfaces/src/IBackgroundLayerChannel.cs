/*
 * A region that also acts as a background layer channel: echograms are added to it, and it answers
 * zoom and decimated Svf queries. GetDecimatedSvfResponse returns the data plus frequency limits
 * and a status through out parameters. DecimatedSvfChanged signals changes to that response.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System;
    using Lornevia.CommonAndInterfaces.InteropInterfaces;

    public interface IBackgroundLayerChannel : IBaseRegion
    {
        void AddEchogram(IParameterProviderDN echogram);

        bool IsStarted();

        string GetTSParameterString();

        float[] GetZoomResponse(int startPing, int stopPing, float startRange, float stopRange);

        float[] GetDecimatedSvfResponse(out float[] freqLimits, out SvfResposeStatus status);

        int DisplayedPingCounts 
        { 
            get; 
            set; 
        }

        event EventHandler<DecimatedSvfChangedEventArgs> DecimatedSvfChanged;
    }
}
