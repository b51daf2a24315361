namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Values of the persistStateFlag word of IPersistStateDN. The first IPersistState's bool
    /// stands for PersistStatePermanent (008's form models turn that bool into 2).
    /// </summary>
    public enum PersistStateFlag
    {
        PersistStatePermanent = 2,
    }
}
