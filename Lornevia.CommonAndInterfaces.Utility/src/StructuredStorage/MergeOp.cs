namespace Lornevia.CommonAndInterfaces.Utility.StructuredStorage
{
    /// <summary>
    /// How a source child is merged into the target when no merge rule covers it.
    /// </summary>
    internal enum MergeOp
    {
        /// <summary>
        /// No default: the name is in the source more than once and in the target once.
        /// </summary>
        Unknown,

        /// <summary>
        /// Absent from the target: the child is added.
        /// </summary>
        AutoAppend,

        /// <summary>
        /// Once on each side: merged into the target's child.
        /// </summary>
        AutoMerge,

        /// <summary>
        /// Merged into a new child appended to the target.
        /// </summary>
        Merge,

        /// <summary>
        /// The target has several children of the name: a "name" attribute or a merge rule must
        /// tell which one.
        /// </summary>
        RequireMergeByNameOrRule
    }
}
