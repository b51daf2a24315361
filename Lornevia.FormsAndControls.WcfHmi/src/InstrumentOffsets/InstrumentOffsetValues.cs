namespace Lornevia.FormsAndControls.WcfHmi.InstrumentOffsets
{
    /// <summary>
    /// One offset, size or angle value with the range it may take.
    /// </summary>
    public struct DoubleValueWithAttribute
    {
        public double Value;
        public double Minimum;
        public double Maximum;
    }

    /// <summary>
    /// Offset along the x, y and z axes.
    /// </summary>
    public struct XyzValue
    {
        public DoubleValueWithAttribute X;
        public DoubleValueWithAttribute Y;
        public DoubleValueWithAttribute Z;
    }

    /// <summary>
    /// Length, width and height.
    /// </summary>
    public struct DimValue
    {
        public DoubleValueWithAttribute Length;
        public DoubleValueWithAttribute Width;
        public DoubleValueWithAttribute Height;
    }

    /// <summary>
    /// Rotation around the x, y and z axes.
    /// </summary>
    public struct RotValue
    {
        public DoubleValueWithAttribute AroundX;
        public DoubleValueWithAttribute AroundY;
        public DoubleValueWithAttribute AroundZ;
    }

    /// <summary>
    /// Offset and size sent together.
    /// </summary>
    public struct XyzDimValue
    {
        public XyzValue XyzValue;
        public DimValue DimValue;
    }

    /// <summary>
    /// Offset and rotation sent together.
    /// </summary>
    public struct XyzRotValue
    {
        public XyzValue XyzValue;
        public RotValue RotValue;
    }

    public delegate void OffsetDataDelegate(XyzValue xyzValue);

    public delegate void OffsetAndDimensionsDataDelegate(XyzDimValue xyzDimValue);

    public delegate void OffsetAndRotationDataDelegate(XyzRotValue xyzRotValue);
}
