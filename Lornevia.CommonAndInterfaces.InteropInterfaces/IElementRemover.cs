namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Removes keys and values from a structured storage.
    /// </summary>
    public interface IElementRemover
    {
        void DeleteKey(string bstrKeyName);
        void DeleteValue(string bvalueName);
    }
}
