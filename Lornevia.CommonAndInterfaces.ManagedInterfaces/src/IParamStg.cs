namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  using System.Runtime.InteropServices;
  
  /// <summary>
  /// Hierarchical key-value store; every getter takes a default that is returned when the name is
  /// absent.
  /// </summary>
  public interface IParamStg
  {
    int GetLongValue(string name, int defaultValue);

    bool GetBoolValue(string name, bool defaultValue);

    string GetStrValue(string name, string defaultValue);

    double GetDoubleValue(string name, double defaultValue);

    float GetFloatValue(string name, float defaultValue);

    ulong GetLongLongValue(string name, ulong defaultValue);

    /// <summary>
    /// VarEnum picks the COM variant type the caller wants back.
    /// </summary>
    object GetVariantValue(string name, VarEnum wantedType);

    void SetLongValue(string name, int val);

    void SetBoolValue(string name, bool val);

    void SetStrValue(string name, string val);

    void SetDoubleValue(string name, double val);

    void SetFloatValue(string name, float val);

    void SetLongLongValue(string name, ulong val);
    /// <summary>
    /// Check if a branch exist
    /// </summary>
    /// <param name="name">Branch name</param>
    /// <returns>true if exist</returns>
    bool EnterKey(string name);
    /// <summary>
    /// Exit a branch
    /// </summary>
    /// <returns>true if exist</returns>
    bool LeaveKey();
    /// <summary>
    /// Open a branch
    /// </summary>
    /// <param name="name">Branch name</param>
    /// <returns>Parameter interface to the branch</returns>
    object OpenKey(string name);

    /// <summary>
    /// Key enumeration is stateful: call GetFirstKey and then GetNextKey; values follow the same
    /// pattern.
    /// </summary>
    string GetFirstKey();

    string GetNextKey();

    /// <summary>
    /// The out type reports the variant type of the value just returned.
    /// </summary>
    string GetFirstValue(out VarEnum type);

    string GetNextValue(out VarEnum type);

    string[] Values { get; }
  }
}
