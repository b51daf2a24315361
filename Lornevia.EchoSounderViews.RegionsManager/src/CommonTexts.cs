using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;

namespace Lornevia.EchoSounderViews.RegionsManager
{
    /// <summary>
    /// The language-independent layer type values a layer stores: the texts the regions and the
    /// echogram compare a layer type with (EKText).
    /// </summary>
    internal static class CommonTexts
    {
        internal static class Common
        {
            internal static string Surface { get { return EKText.SurfaceString; } }
            internal static string Pelagic { get { return EKText.PelagicString; } }
            internal static string Bottom { get { return EKText.BottomString; } }
        }
    }
}
