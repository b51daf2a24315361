using System;

namespace Lornevia.EchoSounderViews.WpfEchogram
{
    /// <summary>
    /// A redraw given up because it ran on the wrong thread.
    /// </summary>
    public class MyThreadException : Exception
    {
    }
}
