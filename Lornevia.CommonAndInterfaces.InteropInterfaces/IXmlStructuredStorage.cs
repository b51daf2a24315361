namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// An XML storage as a whole: starts empty, loads from and saves to a file. Each call reports
    /// its result (0 is success) and an error description.
    /// </summary>
    public interface IXmlStructuredStorage
    {
        void InitializeEmpty(string root, ref string errorDescription, ref int result);
        void LoadFromXmlFile(string file, ref string errorDescription, ref int result);
        void SaveToXmlFile(string file, ref string errorDescription, ref int result);
    }
}
