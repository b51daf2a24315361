/*
 * Wraps a structured parameter storage object behind three interfaces, so the same storage can be
 * read and written through typed getters and setters or walked as a hierarchy. Getters do not
 * throw on storage failures: a non-zero result code or an exception yields the caller's default.
 * The storage keeps a current position, so EnterKey/LeaveKey and the key and value enumerations
 * all act on whatever key is current. The hierarchical interface members mostly forward to the
 * public methods, except its setters, which call the storage directly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using IHierarchicalParameterStg = Lornevia.CommonAndInterfaces.ManagedInterfaces.IHierarchicalParameterStg;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Adapter class for IStructuredParameterStorageDN
    /// </summary>
    public class ParamStg : IParamStg, IHierarchicalParameterStg, IHierarchicalParameterStgForCom
    {
        /// <summary>
        /// Storage calls report success as 0. Any other code makes the getters return the caller's
        /// default.
        /// </summary>
        private const int ResultOk = 0;

        /// <summary>
        /// The wrapped storage, or null when the constructor got an object of another type. Every
        /// member goes through it, so its current key is shared by all of them.
        /// </summary>
        private readonly IStructuredParameterStorageDN _stg;

        public ParamStg(object intf)
        {
            // An object of another type leaves _stg null. IsOk and IsNullOrEmpty report this, and
            // every getter then returns its default.
            _stg = intf as IStructuredParameterStorageDN;
        }

        /// <summary>
        /// Static so it can be called on a null reference. It returns true both for a null wrapper
        /// and for one holding no storage.
        /// </summary>
        public static bool IsNullOrEmpty(ParamStg storage)
        {
            return storage == null || storage._stg == null;
        }

        /// <summary>
        /// Reads through an out parameter and checks the result code. With a null storage the call
        /// throws NullReferenceException, which the catch turns into the default.
        /// </summary>
        public int GetLongValue(string name, int defaultValue)
        {
            try
            {
                int result;
                return _stg.GetLongValue_r(name, out result) == ResultOk ? result : defaultValue;
            }
            catch
            {
                return defaultValue;
            }
        }

        public bool GetBoolValue(string name, bool defaultValue)
        {
            try
            {
                int result;
                // Bools are stored as integers. Any positive value reads true, while zero or
                // negative reads false. SetBoolValue writes 1 or 0.
                return _stg.GetLongValue_r(name, out result) == ResultOk ? (result > 0) : defaultValue;
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// The out string is returned just as the storage set it. Only a non-zero code or an
        /// exception selects defaultValue.
        /// </summary>
        public string GetStrValue(string name, string defaultValue)
        {
            try
            {
                string result;
                return _stg.GetStrValue_r(name, out result) == ResultOk ? result : defaultValue;
            }
            catch
            {
                return defaultValue;
            }
        }

        public double GetDoubleValue(string name, double defaultValue)
        {
            try
            {
                double result;
                return _stg.GetDoubleValue_r(name, out result) == ResultOk ? result : defaultValue;
            }
            catch
            {
                return defaultValue;
            }
        }

        public float GetFloatValue(string name, float defaultValue)
        {
            try
            {
                float result;
                return _stg.GetFloatValue_r(name, out result) == ResultOk ? result : defaultValue;
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Same pattern as the other getters, for unsigned 64-bit values.
        /// </summary>
        public ulong GetLongLongValue(string name, ulong defaultValue)
        {
            try
            {
                ulong result;
                return _stg.GetLongLongValue_r(name, out result) == ResultOk ? result : defaultValue;
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// wantedType is narrowed to ushort, the width of a VARTYPE, and tells the storage which
        /// variant type to return.
        /// </summary>
        public object GetVariantValue(string name, VarEnum wantedType)
        {
            try
            {
                object result;
                // There is no default parameter here, so failure gives null.
                return _stg.GetVariantValue_r(name, (ushort)wantedType, out result) == ResultOk ? result : null;
            }
            catch
            {
                return null;
            }
        }

        public void SetLongValue(string name, int val)
        {
            try
            {
                // Failures in the public setters are only traced, never reported to the caller.
                _stg.SetLongValue_r(name, val);
            }
            catch (Exception e)
            {
                // The whole exception, with type, message and stack trace, goes to the trace
                // listeners.
                Trace.WriteLine(e);
            }
        }

        public void SetBoolValue(string name, bool val)
        {
            try
            {
                _stg.SetLongValue_r(name, val ? 1 : 0);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
        }

        public void SetStrValue(string name, string val)
        {
            try
            {
                _stg.SetStrValue_r(name, val);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
        }

        public void SetDoubleValue(string name, double val)
        {
            try
            {
                _stg.SetDoubleValue_r(name, val);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
        }

        public void SetFloatValue(string name, float val)
        {
            try
            {
                _stg.SetFloatValue_r(name, val);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
        }

        public void SetLongLongValue(string name, ulong val)
        {
            try
            {
                _stg.SetLongLongValue_r(name, val);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
        }

        /// <summary>
        /// These move the current position in the hierarchy and are what NavigateDown and
        /// NavigateUp call. Pair each successful EnterKey with a LeaveKey.
        /// </summary>
        public bool EnterKey(string name)
        {
            try
            {
                // Success means result code 0 only. A storage exception is traced and also gives
                // false, so the caller cannot tell the two apart.
                return _stg.EnterKey_r(name) == ResultOk;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
                return false;
            }
        }

        public bool LeaveKey()
        {
            try
            {
                return _stg.LeaveKey_r() == ResultOk;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
                return false;
            }
        }

        /// <summary>
        /// Unlike EnterKey, this returns the opened sub-key as an object instead of a success flag.
        /// Null covers both a non-zero result and any exception, which is traced.
        /// </summary>
        public object OpenKey(string name)
        {
            try
            {
                object result;
                return _stg.OpenKey_r(name, out result) == ResultOk ? result : null;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
                return null;
            }
        }

        /// <summary>
        /// Only COMException is caught here, so other exceptions reach the caller, including the
        /// NullReferenceException from a missing storage. Keys checks _stg for null before calling.
        /// </summary>
        public string GetFirstKey()
        {
            try
            {
                string result;
                // An empty string means no further key and null means a COM error. Both end the
                // loop in Keys.
                return _stg.GetFirstKey_r(out result) == ResultOk ? result : string.Empty;
            }
            catch (COMException e)
            {
                // Only the message is traced here, not the stack trace.
                Trace.WriteLine(e.Message);
                return null;
            }
        }

        /// <summary>
        /// Same three outcomes as GetFirstKey (a key name, empty or null), but a COM exception is
        /// not traced here.
        /// </summary>
        public string GetNextKey()
        {
            try
            {
                string result;
                // Continues the enumeration started by GetFirstKey, so call that first.
                return _stg.GetNextKey_r(out result) == ResultOk ? result : string.Empty;
            }
            catch (COMException)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the name of the first value at the current key, with its variant type through
        /// type. It gives empty on a non-zero code and null on a COM exception, as the key
        /// enumeration does.
        /// </summary>
        public string GetFirstValue(out VarEnum type)
        {
            // type stays VT_EMPTY unless a value was actually read.
            type = VarEnum.VT_EMPTY;
            try
            {
                string result;
                ushort gotType;
                if (_stg.GetFirstValue_r(out result, out gotType) != ResultOk)
                {
                    return string.Empty;
                }
                // The storage reports the type as a raw ushort, which is cast straight to VarEnum
                // without checking that it names a defined member.
                type = (VarEnum)gotType;
                return result;
            }
            catch (COMException e)
            {
                Trace.WriteLine(e.Message);
                return null;
            }
        }

        /// <summary>
        /// Continues the value enumeration begun by GetFirstValue, with the same return rules.
        /// </summary>
        public string GetNextValue(out VarEnum type)
        {
            type = VarEnum.VT_EMPTY;
            try
            {
                string result;
                ushort gotType;
                if (_stg.GetNextValue_r(out result, out gotType) != ResultOk)
                {
                    return string.Empty;
                }
                type = (VarEnum)gotType;
                return result;
            }
            catch (COMException e)
            {
                Trace.WriteLine(e.Message);
                return null;
            }
        }

        /// <summary>
        /// Read from the storage on each access, not cached.
        /// </summary>
        public string StoragePath
        {
            get
            {
                var stgInfo = _stg as IStructuredParameterStorageInfo;
                // Gives an empty string when the storage does not expose path information.
                return (stgInfo == null) ? "" : stgInfo.StoragePath;
            }
        }

        public bool IsOk
        {
            get
            {
                // The same test as IsNullOrEmpty, asked of the instance.
                return _stg != null;
            }
        }

        public string[] Keys
        {
            get
            {
                // If the wrapped object is itself hierarchical storage, its own list is used.
                // Otherwise the keys are enumerated, and since an empty name ends the loop, keys
                // after one are not collected.
                var hierarchicalStg = _stg as IHierarchicalParameterStg;
                if (hierarchicalStg != null)
                {
                    // ToArray builds a fresh array, so callers get a snapshot of the wrapped
                    // storage's list.
                    return hierarchicalStg.GetSubStgs().ToArray();
                }
                var res = new List<string>();

                // Without a storage this returns an empty array rather than null.
                if (_stg == null) return res.ToArray();
                for (string key = GetFirstKey(); key != null && key != string.Empty; key = GetNextKey())
                {
                    res.Add(key);
                }
                return res.ToArray();
            }
        }

        /// <summary>
        /// Mirrors Keys: it uses the wrapped storage's own value list when that storage is
        /// hierarchical, and otherwise collects the names from GetFirstValue/GetNextValue. The
        /// types read along the way are discarded.
        /// </summary>
        public string[] Values
        {
            get
            {
                var hierarchicalStg = _stg as IHierarchicalParameterStg;
                if (hierarchicalStg != null)
                {
                    return hierarchicalStg.GetValues().ToArray();
                }

                var res = new List<string>();

                if (_stg == null) return res.ToArray();
                VarEnum type;
                // Same rule as Keys: enumeration stops at the first null or empty value name.
                for (string value = GetFirstValue(out type); value != null && value != string.Empty; value = GetNextValue(out type))
                {
                    res.Add(value);
                }
                return res.ToArray();
            }
        }

        public string GetCDataStrValue(string name, string defaultValue)
        {
            try
            {
                var storageXml = _stg as IStructuredParameterStorageXML;
                // Falls back to plain string storage when there is no XML interface, so the value
                // is still readable but not held as CDATA.
                if (storageXml == null) return GetStrValue(name, defaultValue);
                string result;
                // A non-zero result from the XML interface or any exception gives defaultValue,
                // matching the other getters.
                return storageXml.GetCDataStrValue(name, out result) == ResultOk ? result : defaultValue;
            }
            catch
            {
                return defaultValue;
            }
        }

        public void SetCDataStrValue(string name, string val)
        {
            try
            {
                // Mirrors GetCDataStrValue by falling back to plain string storage when the XML
                // interface is missing. Exceptions from either path are traced.
                var storageXml = _stg as IStructuredParameterStorageXML;
                if (storageXml == null)
                {
                    SetStrValue(name, val);
                    return;
                }
                storageXml.SetCDataStrValue(name, val);
            }

            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e);
            }
        }

        /// <summary>
        /// Exposes the wrapped storage itself, null when the constructor got an object of another
        /// type. The hierarchical interface's RawSTG returns the same object.
        /// </summary>
        public IStructuredParameterStorageDN RAWSTG { get { return _stg; } }

        /// <summary>
        /// The sub-storages of the current key as XML text, indented by indent.
        /// </summary>
        public string SubStgs2XML(string indent)
        {
            return StructuredStorage.HierarchicalParameterUtils.SubStgs2XML(this, indent);
        }

        public XmlNode GetNode(string name)
        {
            return null;
        }

        #region IHierarchicalParameterStg

        /// <summary>
        /// Returns EnterKey's flag, which is false both for a non-zero code and for a traced
        /// exception.
        /// </summary>
        bool IHierarchicalParameterStg.NavigateDown(string subStg)
        {
            return EnterKey(subStg);
        }

        /// <summary>
        /// LeaveKey's result is dropped, so a caller of NavigateUp cannot see whether leaving the
        /// key succeeded.
        /// </summary>
        void IHierarchicalParameterStg.NavigateUp()
        {
            LeaveKey();
        }

        IHierarchicalParameterStg IHierarchicalParameterStg.Clone(string subStg)
        {
            // Gives null when opening fails or the opened object is not hierarchical storage.
            return OpenKey(subStg) as IHierarchicalParameterStg;
        }

        /// <summary>
        /// Both lists come from the Keys and Values properties, so each call builds a new array.
        /// </summary>
        IEnumerable<string> IHierarchicalParameterStg.GetSubStgs()
        {
            return Keys;
        }

        IEnumerable<string> IHierarchicalParameterStg.GetValues()
        {
            return Values;
        }

        /// <summary>
        /// Each GetValue overload is chosen by the type of defValue and forwards to the matching
        /// public getter, sharing its default-on-failure rule. For example, GetValue("x", 0) takes
        /// the int overload and calls GetLongValue.
        /// </summary>
        double IHierarchicalParameterStg.GetValue(string name, double defValue)
        {
            return GetDoubleValue(name, defValue);
        }

        float IHierarchicalParameterStg.GetValue(string name, float defValue)
        {
            return GetFloatValue(name, defValue);
        }

        string IHierarchicalParameterStg.GetValue(string name, string defValue)
        {
            return GetStrValue(name, defValue);
        }

        int IHierarchicalParameterStg.GetValue(string name, int defValue)
        {
            return GetLongValue(name, defValue);
        }

        bool IHierarchicalParameterStg.GetValue(string name, bool defValue)
        {
            return GetBoolValue(name, defValue);
        }

        bool IHierarchicalParameterStg.SetValue(string name, string value)
        {
            // Unlike the public setters, these return a success flag and let exceptions from the
            // storage propagate.
            return _stg.SetStrValue_r(name, value) == ResultOk;
        }

        bool IHierarchicalParameterStg.SetValue(string name, double value)
        {
            return _stg.SetDoubleValue_r(name, value) == ResultOk;
        }

        bool IHierarchicalParameterStg.SetValue(string name, float value)
        {
            return _stg.SetFloatValue_r(name, value) == ResultOk;
        }

        bool IHierarchicalParameterStg.SetValue(string name, int value)
        {
            return _stg.SetLongValue_r(name, value) == ResultOk;
        }

        bool IHierarchicalParameterStg.SetValue(string name, bool value)
        {
            // A bool goes in as 1 or 0 through the integer setter, as SetBoolValue writes it.
            return _stg.SetLongValue_r(name, value ? 1 : 0) == ResultOk;
        }

        /// <summary>
        /// Gets or sets a string value of specified name.
        /// </summary>
        /// <param name="valueName">Name of the value.</param>
        /// <returns>String value.</returns>
        string IHierarchicalParameterStg.this[string valueName]
        {
            // A missing value reads as an empty string.
            get { return ((IHierarchicalParameterStg)this).GetValue(valueName, string.Empty); }
            // The setter's success flag is dropped. An exception from the storage propagates here,
            // whereas the getter returns its default.
            set { ((IHierarchicalParameterStg)this).SetValue(valueName, value); }
        }

        bool IHierarchicalParameterStg.ContainsValue(string name)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool ContainsSubStg(string theName)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public string NameOfCurrentStg
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public bool AppendStorageAndNavigateInto(string subStg)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        object IHierarchicalParameterStg.RawSTG { get { return _stg; } }

        string IHierarchicalParameterStg.StoragePath { get { return StoragePath; } }

        XmlNode IHierarchicalParameterStg.CurrentNode
        {
            get { return null; }
        }
        #endregion
    }
}
