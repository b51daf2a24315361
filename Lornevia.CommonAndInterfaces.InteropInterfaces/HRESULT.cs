namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// COM result codes as the _r calls return them.
    /// </summary>
    public enum HRESULT
    {
        S_OK = 0,
    }
}
