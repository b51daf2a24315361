/*
 * Callback that passes a new trawl depth.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public delegate void NewTrawlDepth(double depth);
}
