namespace Lornevia.TopsideApiInterfaces.SubBottom
{
    /// <summary>
    /// Interface for processing elements
    /// </summary>
    public interface IProcessElement
    {
        /// <summary>
        /// Gets or sets the channel ID.
        /// </summary>
        /// <value>
        /// The channel ID.
        /// </value>
        string ChannelID { get; set; }
    }
}
