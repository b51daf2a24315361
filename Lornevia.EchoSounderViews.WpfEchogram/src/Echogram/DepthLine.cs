using System;

namespace Lornevia.EchoSounderViews.WpfEchogram.Echogram
{
    /// <summary>
    /// What an annotation draws on the echogram: its line, its text, or both.
    /// </summary>
    [Flags]
    public enum DepthLine
    {
        DrawLine = 1,
        DrawText = 2
    }
}
