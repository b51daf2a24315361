namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Tells a merge how to match the children named ChildNodeName of the node at NodePath: by the
    /// value of IdentitiyField. NodePath is a backslash separated storage path from the root, in
    /// which "*" stands for any one key; "*" alone stands for every node.
    /// </summary>
    public class MergeRule
    {
        public MergeRule(string nodePath, string childNodeName, string identityField, NodeMergeModeEnum mergeMode)
        {
            NodePath = nodePath;
            ChildNodeName = childNodeName;
            IdentitiyField = identityField;
            MergeMode = mergeMode;
        }

        public string NodePath { get; private set; }

        public string ChildNodeName { get; private set; }

        public string IdentitiyField { get; private set; }

        public NodeMergeModeEnum MergeMode { get; private set; }

        /// <summary>
        /// True when the rule covers the children of the node at the given storage path.
        /// </summary>
        internal bool AppliesTo(string storagePath)
        {
            if (NodePath == "*")
            {
                return true;
            }
            string[] ruleKeys = NodePath.Split('\\');
            string[] pathKeys = storagePath.Split('\\');
            if (ruleKeys.Length != pathKeys.Length)
            {
                return false;
            }
            for (int i = 0; i < ruleKeys.Length; i++)
            {
                if (ruleKeys[i] != "*" && ruleKeys[i] != pathKeys[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
