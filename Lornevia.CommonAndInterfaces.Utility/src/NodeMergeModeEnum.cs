namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// What a merge rule does with a source child whose identity field matches no target child.
    /// </summary>
    public enum NodeMergeModeEnum
    {
        /// <summary>
        /// The child is appended to the target.
        /// </summary>
        Append
    }
}
