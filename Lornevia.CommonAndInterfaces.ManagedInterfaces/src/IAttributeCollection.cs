/*
 * An enumerable, read-only collection of parameter attributes that can be looked up by name or by
 * position. Contains and IndexOf let a caller check for a name before indexing.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    #region Interface IAttributeCollection

    public interface IAttributeCollection : System.Collections.IEnumerable
    {
        int Count { get; }

        bool Contains(string attributeName);

        int IndexOf(string attributeName);

        IParameterAttribute this[string attributeName] { get; }

        IParameterAttribute this[int attributeIndex] { get; }
    }

    #endregion
}
