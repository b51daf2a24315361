// Stand-in for Intel IPP's Ipp32fc (outside code): a complex value of two floats, as ipptypes.h lays it out.

/// <summary>
/// Complex float, real part first.
/// </summary>
public struct Ipp32fc
{
    public float re;
    public float im;
}
