/*
 * Trawl line display switch: TrawlLinesOff is 0 and TrawlLinesOn is 1.
 */
namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    public enum enumTrawlLines
    {
        TrawlLinesOff,
        TrawlLinesOn,
    }
}
