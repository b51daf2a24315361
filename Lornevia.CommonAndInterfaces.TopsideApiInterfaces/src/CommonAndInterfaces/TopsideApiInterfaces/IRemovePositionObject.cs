namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    /// <summary> Interface used to remove a Position Object  </summary>
    public interface IRemovePositionObject
    {        
        /// <summary> Gets or sets a unique identifier that may NOT be reused in the scope of course of action </summary>
        uint UniqueIdentifier { get; set; }
    }
}
