/*
 * Offers the same key navigation and First/Next enumeration of keys and values as
 * IStructuredParameterStorage. It also adds typed getters and setters for double, float, unsigned
 * 64-bit and variant values. The value enumeration now returns the value type as a ushort instead
 * of an int.
 */
namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Hierarchical storage of named values under keys, with the floating point, 64-bit and
    /// variant values added: failures throw.
    /// </summary>
    public interface IStructuredParameterStorage2
    {
        void EnterKey(string strKey);
        void LeaveKey();
        object OpenKey(string strKey);
        string GetFirstKey();
        string GetNextKey();
        /// <summary>
        /// The ushort is the VARIANT type of the value, and its name comes back through the out
        /// parameter.
        /// </summary>
        ushort GetFirstValue(out string pbstrValueName);
        ushort GetNextValue(out string pbstrValueName);
        int GetLongValue(string strValueName);
        string GetStrValue(string strValueName);
        double GetDoubleValue(string strValueName);
        float GetFloatValue(string strValueName);
        ulong GetLongLongValue(string strValueName);
        /// <summary>
        /// vtWanted is a VARIANT type code, of the same ushort width as the types the value
        /// enumeration returns.
        /// </summary>
        object GetVariantValue(string strValueName, ushort vtWanted);
        void SetLongValue(string strValueName, int dwValue);
        void SetStrValue(string strValueName, string strValue);
        void SetDoubleValue(string strValueName, double fValue);
        void SetFloatValue(string strValueName, float fValue);
        void SetLongLongValue(string strValueName, ulong llValue);
        void SetVariantValue(string strValueName, object vValue);
    }
}
