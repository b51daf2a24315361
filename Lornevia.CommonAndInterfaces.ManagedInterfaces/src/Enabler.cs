namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// A switch as a plain integer flag: Reset is 0, Set is 1.
    /// </summary>
    public enum Enabler
    {
        Reset = 0,
        Set = 1,
    }
}
