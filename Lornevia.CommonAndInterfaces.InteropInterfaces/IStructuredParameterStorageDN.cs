/*
 * Offers the same key navigation, key and value enumeration, and typed values as
 * IStructuredParameterStorage2. Here every call returns its result code, and any data comes back
 * through out parameters instead of the return value.
 */
namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Hierarchical storage of named values under keys. Every call returns its result code
    /// (0 is success).
    /// </summary>
    public interface IStructuredParameterStorageDN
    {
        int EnterKey_r(string strKeyArg);
        int LeaveKey_r();
        /// <summary>
        /// The sub storage comes back as an untyped object through the out parameter, not as the
        /// return value.
        /// </summary>
        int OpenKey_r(string strKeyArg, out object ppIUnkStructuredParameterStorage);
        int GetFirstKey_r(out string bsKeyName);
        int GetNextKey_r(out string pbsKeyName);
        /// <summary>
        /// The value type arrives as an out ushort next to the name, rather than as the return
        /// value.
        /// </summary>
        int GetFirstValue_r(out string pbstrValueName, out ushort plValueType);
        int GetNextValue_r(out string pbstrValueName, out ushort plValueType);
        int GetFloatValue_r(string valueName, out float pfValue);
        int GetDoubleValue_r(string valueName, out double pfValue);
        int GetLongLongValue_r(string valueName, out ulong pllValue);
        int GetLongValue_r(string valueName, out int dwValue);
        int GetStrValue_r(string valueName, out string strValue);
        int GetVariantValue_r(string strValueName, ushort vtWanted, out object pvValue);
        int SetDoubleValue_r(string valueName, double fValue);
        int SetFloatValue_r(string valueName, float fValue);
        int SetLongLongValue_r(string valueName, ulong llValue);
        int SetLongValue_r(string valueName, int dwValue);
        int SetStrValue_r(string valueName, string strValue);
        int SetVariantValue_r(string valueName, object vValue);
    }
}
