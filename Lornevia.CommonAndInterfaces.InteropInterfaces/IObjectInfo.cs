namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Names and describes a component and its sub-objects.
    /// </summary>
    public interface IObjectInfo
    {
        string CLSID { get; }
        string Description { get; set; }
        void EnumSubObjects(out object ppIUnkEnum);
        int ID { get; set; }
        object MetaObject { get; }
        string Name { get; set; }
        object Owner { get; }
        int SubObjectsCount { get; }
    }
}
