namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// ILayerMetadata describe meta data of a LayerView object
    /// It also contains information about group to which this 
    /// particular layer of LayerView belongs.
    /// </summary>
    public interface ILayerMetadata : IMetadata
    {
        // Get type of layer.
        // Layer object can return multiple different Views (2D, 3D etc)
        string LayerType { get; } 
    }
}
