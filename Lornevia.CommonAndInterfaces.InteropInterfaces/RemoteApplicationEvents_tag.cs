namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// The kinds of remote-application events an observer asks to be told of.
    /// </summary>
    public enum RemoteApplicationEvents_tag
    {
        RAE_INFO = 1
    }
}
