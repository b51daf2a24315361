using System.Collections.Generic;
using System.Linq;

namespace Lornevia.CommonAndInterfaces.Utility.StructuredStorage
{
    /// <summary>
    /// Holds the merge rules of one document and finds those that cover a node.
    /// </summary>
    internal class MergeRuleManager
    {
        /// <summary>
        /// The rules of the current merge; null for none.
        /// </summary>
        internal List<MergeRule> MergeRules { get; set; }

        /// <summary>
        /// The rules that cover the children of the node at the given storage path; an empty list
        /// for none.
        /// </summary>
        internal List<MergeRule> GetMergeRuleByNode(string node)
        {
            if (MergeRules == null)
            {
                return new List<MergeRule>();
            }
            return MergeRules.Where(rule => rule.AppliesTo(node)).ToList();
        }
    }
}
