namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// The part of the hierarchical parameter storage that COM clients use.
    /// </summary>
    public interface IHierarchicalParameterStgForCom
    {
        bool ContainsSubStg(string name);

        string NameOfCurrentStg { get; }

        /// <summary>
        /// Appends a sub storage and navigates into it.
        /// </summary>
        bool AppendStorageAndNavigateInto(string subStgArg);
    }
}
