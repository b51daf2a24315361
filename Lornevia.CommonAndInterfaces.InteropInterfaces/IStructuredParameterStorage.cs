namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Hierarchical storage of named values under keys, first version: failures throw.
    /// </summary>
    public interface IStructuredParameterStorage
    {
        void EnterKey(string strKey);
        void LeaveKey();
        object OpenKey(string strKey);
        string GetFirstKey();
        string GetNextKey();

        /// <summary>
        /// Returns the VARIANT type of the value; its name comes back through the out parameter.
        /// </summary>
        int GetFirstValue(out string pbstrValueName);
        int GetNextValue(out string pbstrValueName);
        int GetLongValue(string strValueName);
        string GetStrValue(string strValueName);
        void SetLongValue(string strValueName, int dwValue);
        void SetStrValue(string strValueName, string strValue);
    }
}
