namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// The pool a dataset belongs to (set through IDatasetControl.DatasetPool).
    /// </summary>
    public interface IDatasetPool
    {
    }
}
