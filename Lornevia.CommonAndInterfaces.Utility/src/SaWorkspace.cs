namespace Lornevia.CommonAndInterfaces.Utility
{

    /// <summary>
    /// Struct to communicate different workspaces
    /// </summary>
    public struct SaWorkspace
    {
        /// <summary>
        /// Name of view
        /// </summary>
        public string ViewName;
        /// <summary>
        /// the state of the workspace
        /// </summary>
        public SaWorkspaceState WorkspaceState;

        /// <summary>
        /// Initialises a new instance of the SaWorkspace structure
        /// </summary>
        /// <param name="viewName">Name of view</param>
        /// <param name="workspaceState">the state of the workspace</param>
        public SaWorkspace(string viewName, SaWorkspaceState workspaceState)
        {
            // A plain value pair that is copied on assignment. default(SaWorkspace) has a null
            // ViewName and the zero value of SaWorkspaceState.
            ViewName = viewName;
            WorkspaceState = workspaceState;
        }
    }
}
