/*
 * Shared mutable static settings: data resolution 2000 and top margin 8.0.
 */
using System;

namespace Lornevia.EchoSounderViews.WpfEchogram
{
    public struct ConstDefines
    {
        public static int DATARESOLUTION = 2000;
        public static Double TOPMARGIN = 8.0;
    }
}
