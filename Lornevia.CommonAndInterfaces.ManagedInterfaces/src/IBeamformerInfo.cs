namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Name and IP address of a discovered beamformer.
    /// </summary>
    public interface IBeamformerInfo
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; }

        /// <summary>
        /// Gets the ip address.
        /// </summary>
        /// <value>The ip address.</value>
        string IpAddress { get; }
    }
}
