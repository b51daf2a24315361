namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    /// <summary> Interface definition for Position Object client (View) </summary>
    public interface IViewPositionObject : IPositionObject
    {     
        /// <summary> Gets a combined identifier of all relevant object identifiers </summary>
        string CombinedId { get; }         
        /// <summary> Gets an identifier string for the objects </summary>
        string Id { get; }   
        /// <summary> Gets or sets a value indicating that this object is selected </summary>       
        bool IsObjectSelected { get; set; }
        /// <summary> Update wrapped position object with content of postion object </summary>
        /// <param name="positionObject"> with the one to warp </param>
        void Update(IPositionObject positionObject);
    }
}
