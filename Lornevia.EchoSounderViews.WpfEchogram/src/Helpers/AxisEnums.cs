namespace Lornevia.EchoSounderViews.WpfEchogram.Helpers
{
    /// <summary>
    /// Where the echogram's range axis is drawn.
    /// </summary>
    public enum AxisAlignment
    {
        Left,
        Right,
        Top,
        Bottom,
        Center,
        Both
    }

    /// <summary>
    /// Which way the axis ticks and labels point.
    /// </summary>
    public enum AxisOrientation
    {
        Left,
        Right,
        Horizontal,
        Vertical
    }

    /// <summary>
    /// The edge of the image that a tick or label is placed at.
    /// </summary>
    public enum Alignment
    {
        Left,
        Right,
        Top,
        Bottom
    }
}
