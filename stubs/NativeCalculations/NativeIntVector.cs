// Stand-in for the native std::vector<int> of the core's filter library (a host), as 060's
// WBTFilterManager reads it: the first element and one past the last.

/// <summary>
/// A native int vector seen through its begin and end pointers.
/// </summary>
public unsafe struct NativeIntVector
{
    public int* imemBegin;
    public int* imemEnd;
}
