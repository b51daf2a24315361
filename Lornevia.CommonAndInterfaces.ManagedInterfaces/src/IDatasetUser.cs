namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// A user of datasets; datasets and groups are acquired and released per user.
    /// </summary>
    public interface IDatasetUser
    {
    }
}
