using System.ComponentModel.Composition;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Interface for managed implementations that exposes start/stop functionality.
    /// </summary>
    [InheritedExport(typeof(IPartRunControl))]
    public interface IPartRunControl
    {
        /// <summary>
        /// The name of the part.
        /// </summary>
        string PartName { get; }

        /// <summary>
        /// Tell the part to start. 
        /// </summary>
        /// <returns>Returns True if successful</returns>
        bool Start();

        /// <summary>
        /// Tell the part to stop. 
        /// </summary>
        /// <returns>Returns True if successful</returns>
        bool Stop();

        /// <summary>
        /// Tell the part to load its (ping) configuration
        /// </summary>
        /// <param name="paramStg">Parameter Store</param>
        /// <returns>Returns True if successful</returns>
        bool LoadConfiguration(IHierarchicalParameterStg paramStg);

        /// <summary>
        /// Tell the part to load its dynamic state
        /// </summary>
        /// <param name="paramStg"></param>
        /// <param name="isFactoryDefault"></param>
        /// <returns>Returns True if successful</returns>
        /// <remarks>
        /// This shall be used by parts to recall what the user last did, but not a full channel config.
        /// The isFactoryDefault parameter shall be used to determine if the user shall be asked for confirmation.
        /// </remarks>      
        bool LoadState(IParamStg paramStg, bool isFactoryDefault);

        /// <summary>
        /// Tell the part to save its dynamic state
        /// </summary>
        /// <param name="paramStg"></param>
        /// <returns>Returns True if successful</returns>
        /// <see cref="LoadState"/>
        bool SaveState(IParamStg paramStg);
    }
}
