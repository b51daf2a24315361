using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// This class is a container for the argument delivered to 
    /// external command entry points
    /// </summary>
    public class ExternalCommand
    {
        /// <summary>
        /// Constructor for an external command argument
        /// </summary>
        /// <param name="forceApply2All">forces execution of all subsystem 
        /// related to the command payload</param>
        public ExternalCommand(bool forceApply2All)
        {
            ForceApply2All = forceApply2All;
        }

        /// <summary>
        /// Getter for the forceApply2All argument
        /// </summary>
        /// <value>True if the execution of all affected subsystems must be forced</value>
        public bool ForceApply2All { get; private set; }

        /// <summary>
        /// Sets an entry point for the execution of a command
        /// </summary>
        public MenuItemUpdatedDelegate EventHandler { get; set; }
    }
}
