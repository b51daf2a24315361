namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// COM enumerator of objects.
    /// </summary>
    public interface IEnumUnknown
    {
        /// <summary>
        /// Fetches up to celt objects; pceltFetched tells how many came back (0 at the end).
        /// </summary>
        void RemoteNext(uint celt, out object rgelt, out uint pceltFetched);
        void Skip(uint celt);
        void Reset();
        void Clone(out IEnumUnknown ppenum);
    }
}
