/*
 * Gives one XmlStructuredStorageBase a large set of storage interfaces, all backed by the base
 * object held in _impl. Every value is kept as text: typed writes format numbers with the
 * invariant culture and call _impl.SetStrValue, and typed reads fetch the text and parse it. Most
 * typed access runs through the explicit IStructuredParameterStorageDN members, which return
 * ResultOk or ResultError. The public convenience methods mostly turn failures into defaults,
 * false or empty strings and catch exceptions, while the older interface members throw
 * MissingFieldException or COMException. Navigation moves a position inside the base, and opening
 * or listing sub-storages returns new wrappers around base objects from _impl.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.StructuredStorage;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Explicit interface members mostly forward to the public helpers or to the DN members, so a
    /// new typed accessor keeps formatting and status codes consistent when it is added as a DN
    /// method and the other interfaces are routed through it.
    /// </summary>
    public class XmlStructuredStorage :  IStructuredParameterStorage, 
                                    IStructuredParameterStorage2,
                                    IStructuredParameterStorageXML,
                                    IStructuredParameterStorageInfo,
                                    IStructuredParameterStorageDN,
                                    IElementRemover,
                                    IXmlStringStorage,
                                    IParamStg,
                                    IHierarchicalParameterStg3,
                                    IHierarchicalParameterStg2, 
                                    IHierarchicalParameterStg,
                                    IHierarchicalParameterStgForCom,
                                    IXmlStructuredStorage4,
                                    IXmlStructuredStorage3, 
                                    IXmlStructuredStorage2, 
                                    IXmlStructuredStorage,
                                    IXmlStorageControl,
                                    IXmlStorageControl2,
                                    IXmlAddNodeSupport
    {
        // HRESULT return values
        public const int ResultOk = 0; // NOERROR
        /// <summary>
        /// Status code the *_r members produce for a failure, such as a missing value, a failed
        /// conversion or the end of a key enumeration; value enumeration instead passes on the
        /// base's own code.
        /// </summary>
        public const int ResultError = -1; // ERROR
        /// <summary>
        /// Passed to Marshal.ThrowExceptionForHR so that failed enumerations in the
        /// IStructuredParameterStorage members surface as a COMException; the literal needs
        /// unchecked because it is above int.MaxValue.
        /// </summary>
        public const int EFail = unchecked((int)0x80004005);  // -2147467259 (Negative version)

        /// <summary>
        /// The base keeps the document, the current node and the enumeration position, since
        /// GetFirstKey and GetNextKey on it take no arguments; wrappers made with the internal
        /// constructor share the base object they are given.
        /// </summary>
        readonly XmlStructuredStorageBase _impl;

        public XmlStructuredStorage()
        {
            _impl = new XmlStructuredStorageBase();           
        }

        /// <summary>
        /// Used by the factories and by every member that hands out a sub-storage, such as
        /// OpenKey_r, OpenFirstKey and SubStorages; the given base is wrapped, not copied.
        /// </summary>
        internal XmlStructuredStorage(XmlStructuredStorageBase impl)
        {
            _impl = impl;
        }
        
        #region Factories
        public static XmlStructuredStorage CreateFromFile(string file)
        {
            // The error text is discarded; callers that need to know why loading failed use the
            // overload with errorMessage.
            string dummy;
            return CreateFromFile(file, out dummy);
        }

        public static XmlStructuredStorage CreateFromFile(string file, out string errorMessage)
        {
            var r = XmlStructuredStorageBase.CreateFromFile(file, out errorMessage);
            // A null base means loading failed; the null is passed on instead of being wrapped, so
            // callers must test for null and read errorMessage.
            return r == null ? null : new XmlStructuredStorage(r);
        }
        
        public static XmlStructuredStorage CreateFromString(string xml)
        {
            // Null on failure as with CreateFromFile, but no error text is available on this path.
            var r = XmlStructuredStorageBase.CreateFromString(xml);
            return r == null ? null : new XmlStructuredStorage(r);
        }

        public static XmlStructuredStorage CreateEmpty()
        {
            // The base's result is wrapped without a null test.
            return new XmlStructuredStorage(XmlStructuredStorageBase.CreateEmpty());
        }
        #endregion

        #region Export
        public bool Save(string file)
        {
            // True when the base wrote the file; SaveToXmlFile below turns the same bool into
            // ResultOk or ResultError.
            return _impl.SaveFile(file);
        }

        public string Save()
        {
            // Gives the XML as a string instead of writing a file.
            return _impl.SaveString();
        }
        #endregion

        #region Properties for use by implementation
        public XmlNode CurrentNode
        {
            // The live node of the base; edits made through it act on the same document that Save
            // writes.
            get { return _impl.CurrentNode; }
        }

        public XmlDocument Document
        {
            get { return _impl.Document; }
        }

        /// <summary>
        /// Current XML key as a string in the format A/B/C, empty
        /// string if at top.
        /// </summary>
        public string StoragePath {
            get { return _impl.StoragePath; }
        }
        #endregion

        #region External interface members

        public bool IsOk
        {
            get { return _impl.IsOk; }
        }

        /// <summary>
        /// All sub-keys as strings.
        /// </summary>
        public string[] Keys
        {
            get { return _impl.Keys; }
        }

        public IStructuredParameterStorageDN RAWSTG
        {
            // This object typed as the DN interface, which gives callers the status-code API
            // instead of the convenience wrappers.
            get { return this; }
        }

        public bool Merge(IXmlStructuredStorage from, out string errorInfo)
        {
            // No merge rules on this path, so null reaches SetMergeRules. The argument must be an
            // XmlStructuredStorage, because the overload below reads its _impl field directly.
            return Merge(from as XmlStructuredStorage, null, out errorInfo);
        }

        public bool Merge(XmlStructuredStorage from, List<MergeRule> mergeRules,
            out string errorInfo)
        {
            errorInfo = string.Empty;
            // With NoUpdate set nothing is merged and false comes back with an empty errorInfo, so
            // this case can't be told from a failed merge by the message alone.
            if (NoUpdate)
            {
                return false;
            }
            try
            {
                // Rules are set before MergeNode, which receives from._impl as the source and this
                // storage's _impl as the target.
                _impl.SetMergeRules(mergeRules);
                _impl.MergeNode(from._impl, _impl);
                return true;
            }
            catch (ArgumentException ex)
            {
                // Only ArgumentException becomes false plus its message; any other exception from
                // the merge reaches the caller.
                errorInfo = ex.Message;
                return false;
            }
        }

        public void Copy(XmlStructuredStorage source)
        {
            // The source's _impl is read directly, so source must not be null.
            _impl.Copy(source._impl);
        }

        public bool NoUpdate
        {
            // Flag kept on the base; at this level it blocks Merge and DeleteKey, and
            // IXmlStorageControl2.PreventUpdateOfStorage reads and writes it as 1 or 0.
            get { return _impl.NoUpdate; }
            set { _impl.NoUpdate = value; }
        }

        public bool SetAssociatedWriteOnlyStorage(XmlStructuredStorage stg)
        {
            // Links the other storage's base to this one; the bool is the base's answer, and stg
            // must not be null.
            return _impl.SetAssociatedWriteOnlyStorage(stg._impl);
        }

        #region Write-only copy
        public bool UseWriteOnlyCopy
        {
            get { return _impl.UseWriteOnlyCopy; }
            set { _impl.UseWriteOnlyCopy = value; }
        }

        public void SaveWriteOnlyToXmlFile(string file)
        {
            _impl.SaveWriteOnlyToXmlFile(file);
        }
        #endregion
        #region Convenience functions for returning typed values
        /// <summary>
        /// Convenience functions for getting long values directly.
        /// </summary>
        /// <param name="name">Name of the key / storage.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>Value stored in storage, defaultValue if it conversion fails or key not found.</returns>
        public int GetLongValue(string name, int defaultValue)
        {
            try
            {
                int val;
                // The DN reader reports ResultError when the value is missing or not readable as
                // an int, and the catch covers any exception from parsing, so every failure ends
                // in defaultValue. Example: a stored "True" reads as 1, while "abc" gives
                // defaultValue.
                var result = ThisStgDn.GetLongValue_r(name, out val);
                return result == ResultOk ? val : defaultValue;
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Convenience functions for getting bool values directly.
        /// </summary>
        /// <param name="name">Name of the key / storage.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>Value stored in storage, defaultValue if it conversion fails or key not found.</returns>
        public bool GetBoolValue(string name, bool defaultValue)
        {
            try
            {
                int val;
                var result = ThisStgDn.GetLongValue_r(name, out val);
                // The value is read as an int, so only values above zero count as true: "1" and
                // "true" give true, while "0", "false" and "-3" give false. Values written by
                // SetBoolValue come back as 1 or 0.
                return result == ResultOk ? (val > 0) : defaultValue;
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Convenience functions for getting string values directly.
        /// </summary>
        /// <param name="name">Name of the key / storage.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>Value stored in storage, defaultValue if it conversion fails or key not found.</returns>
        public string GetStrValue(string name, string defaultValue)
        {
            try
            {
                string val;
                var result = ThisStgDn.GetStrValue_r(name, out val);
                // Only a null from the base marks a missing value; a stored empty string is
                // returned as is, not replaced by defaultValue.
                return result == ResultOk ? val : defaultValue;
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Convenience functions for getting double values directly.
        /// </summary>
        /// <param name="name">Name of the key / storage.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>Value stored in storage, defaultValue if it conversion fails or key not found.</returns>
        public double GetDoubleValue(string name, double defaultValue)
        {
            try
            {
                double val;
                // Parsed with NumberStyles.Float and the invariant culture, so "2.5" reads as 2.5
                // on any machine, while "2,5" falls back to defaultValue because that style allows
                // no group separator.
                var result = ThisStgDn.GetDoubleValue_r(name, out val);
                return result == ResultOk ? val : defaultValue;
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Convenience functions for getting float values directly.
        /// </summary>
        /// <param name="name">Name of the key / storage.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>Value stored in storage, defaultValue if it conversion fails or key not found.</returns>
        public float GetFloatValue(string name, float defaultValue)
        {
            try
            {
                float val;
                // Same invariant parsing as doubles; "1e-3" is accepted because the style allows
                // an exponent.
                var result = ThisStgDn.GetFloatValue_r(name, out val);
                return result == ResultOk ? val : defaultValue;
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Convenience functions for getting long long values directly.
        /// </summary>
        /// <param name="name">Name of the key / storage.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>Value stored in storage, defaultValue if it conversion fails or key not found.</returns>
        public ulong GetLongLongValue(string name, ulong defaultValue)
        {
            try
            {
                ulong val;
                // ulong.Parse takes no negative numbers, so a stored "-1" gives defaultValue,
                // while values up to ulong.MaxValue written by SetLongLongValue read back intact.
                var result = ThisStgDn.GetLongLongValue_r(name, out val);
                return result == ResultOk ? val : defaultValue;
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Convenience functions for getting a value converted to a wanted type directly.
        /// </summary>
        /// <param name="name">Name of the key / storage.</param>
        /// <param name="wantedType">Type to convert value to.</param>
        /// <returns>The value converted to wanted type or null if not successful.</returns>
        public object GetVariantValue(string name, VarEnum wantedType)
        {
            try
            {
                object val;
                // The VarEnum is narrowed to ushort for the DN member, which chooses the parser by
                // it; a type it does not handle, such as VT_BOOL, reports ResultError and so ends
                // as null.
                var result = ThisStgDn.GetVariantValue_r(name, (ushort)wantedType, out val);
                return result == ResultOk ? val : null;
            }
            catch
            {
                return null;
            }
        }

        #endregion

        #region Setters to add values
        /// <summary>
        /// Convenience functions for setting long values directly.
        /// </summary>
        /// <param name="name">Name of the key / storage.</param>
        /// <param name="val">The value to be stored at given key.</param>
        public void SetLongValue(string name, int val)
        {
            try
            {
                // The status code is ignored and exceptions are only traced, so a failed write is
                // invisible here; the IHierarchicalParameterStg.SetValue overloads return it as a
                // bool instead.
                ThisStgDn.SetLongValue_r(name, val);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Convenience functions for setting bool values directly.
        /// </summary>
        /// <param name="name">Name of the key / storage.</param>
        /// <param name="val">The value to be stored at given key.</param>
        public void SetBoolValue(string name, bool val)
        {
            try
            {
                // Bools are stored as the text "1" or "0", which GetBoolValue and GetLongValue_r
                // read back.
                ThisStgDn.SetLongValue_r(name, val ? 1 : 0);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Convenience functions for setting string values directly.
        /// </summary>
        /// <param name="name">Name of the key / storage.</param>
        /// <param name="val">The value to be stored at given key.</param>
        public void SetStrValue(string name, string val)
        {
            try
            {
                // Strings reach the base unchanged; the numeric setters first turn their value
                // into invariant text.
                ThisStgDn.SetStrValue_r(name, val);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Convenience functions for setting double values directly.
        /// </summary>
        /// <param name="name">Name of the key / storage.</param>
        /// <param name="val">The value to be stored at given key.</param>
        public void SetDoubleValue(string name, double val)
        {
            try
            {
                // Stored as invariant text, so 0.1 is written as "0.1" whatever the current
                // culture's decimal separator is.
                ThisStgDn.SetDoubleValue_r(name, val);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Convenience functions for setting float values directly.
        /// </summary>
        /// <param name="name">Name of the key / storage.</param>
        /// <param name="val">The value to be stored at given key.</param>
        public void SetFloatValue(string name, float val)
        {
            try
            {
                // Same invariant formatting as doubles, with failures traced only.
                ThisStgDn.SetFloatValue_r(name, val);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }
        /// <summary>
        /// Convenience functions for setting long long values directly.
        /// </summary>
        /// <param name="name">Name of the key / storage.</param>
        /// <param name="val">The value to be stored at given key.</param>
        public void SetLongLongValue(string name, ulong val)
        {
            try
            {
                // Written as plain invariant digits, so the full ulong range reads back through
                // GetLongLongValue.
                ThisStgDn.SetLongLongValue_r(name, val);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        #endregion

        #region Key handling Kind of like navigation within folders
        public bool EnterKey(string name)
        {
            try
            {
                // Moves the base's position into the named child; false when the base reports
                // failure or throws, with the exception traced.
                return ThisStgDn.EnterKey_r(name) == ResultOk;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
                return false;
            }
        }

        public bool LeaveKey()
        {
            try
            {
                // Moves the position back up one level; callers pair it with each successful
                // EnterKey so that later names resolve against the intended node.
                return ThisStgDn.LeaveKey_r() == ResultOk;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
                return false;
            }
        }

        public object OpenKey(string name)
        {
            try
            {
                object val;
                // The wrapper from OpenKey_r comes back typed as object; a failure from the base,
                // or an exception, gives null.
                var result = ThisStgDn.OpenKey_r(name, out val);
                return result == ResultOk ? val : null;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
                return null;
            }
        }

        public string GetFirstKey()
        {
            try
            {
                string val;
                var result = ThisStgDn.GetFirstKey_r(out val);
                // An empty string means no key, because GetFirstKey_r reports ResultError for a
                // null or empty name; null only signals a COMException. A loop therefore calls
                // GetFirstKey, then GetNextKey until the result is empty.
                return result == ResultOk ? val: string.Empty;
            }
            catch (COMException ex)
            {
                Trace.WriteLine(ex.Message);
                return null;
            }
        }

        public string GetNextKey()
        {
            try
            {
                string val;
                var result = ThisStgDn.GetNextKey_r(out val);
                // Same convention as GetFirstKey, except that a COMException is not traced.
                return result == ResultOk ? val: string.Empty;
            }
            catch (COMException)
            {
                return null;
            }
        }
        #endregion

        #region Values functions "kind of" like operations on files
        #region Retrieve data
        public string GetFirstValue(out VarEnum type)
        {
            type = VarEnum.VT_EMPTY;
            try
            {
                string valueName;
                ushort typeEnum;

                // The status comes straight from the base's GetFirstValue, while key enumeration
                // tests the name instead; on failure type stays VT_EMPTY and the name is empty.
                if (ThisStgDn.GetFirstValue_r(out valueName, out typeEnum) != ResultOk)
                {
                    return string.Empty;
                }
                type = (VarEnum)typeEnum;
                return valueName;


            }
            catch (COMException ex)
            {
                Trace.WriteLine(ex.Message);
                return null;
            }
        }

        public string GetNextValue(out VarEnum type)
        {
            type = VarEnum.VT_EMPTY;
            try
            {
                string valueName;
                ushort typeEnum;
                if (ThisStgDn.GetNextValue_r(out valueName, out typeEnum) != ResultOk)
                {
                    return string.Empty;
                }
                // The base gives a VARTYPE code as ushort; the cast makes it a VarEnum, so 8
                // becomes VT_BSTR.
                type = (VarEnum) typeEnum;
                return valueName;
            }
            catch (COMException ex)
            {
                Trace.WriteLine(ex.Message);
                return null;
            }
        }
        #endregion

        /// <summary>
        /// All value names as strings.
        /// </summary>
        public string[] Values
        {
            get { return _impl.Values; }
        }
        /// <summary>
        /// The same array as Values, typed for LINQ callers such as ContainsValue.
        /// </summary>
        public IEnumerable<string> ValueNames { get { return Values; } }
        #endregion

        #endregion

        #region Implementations of inherited interfaces

        #region IStructuredParameterStorage
        void IStructuredParameterStorage.EnterKey(string strKey)
        {
            // The bool from the public EnterKey is dropped, so a missing key goes unnoticed by
            // callers of this interface.
            EnterKey(strKey);
        }

        void IStructuredParameterStorage.LeaveKey()
        {
            LeaveKey();
        }

        object IStructuredParameterStorage.OpenKey(string strKey)
        {
            return OpenKey(strKey);
        }

        string IStructuredParameterStorage.GetFirstKey()
        {
            string ret;
            // Unlike the public GetFirstKey, running out of keys is an error on this interface.
            var result = ThisStgDn.GetFirstKey_r(out ret);
            if (result == ResultOk)
            {
                return ret;
            }
            // ThrowExceptionForHR raises a COMException for the failure code EFail;
            // IntPtr(ResultError), which is -1, tells it to ignore any error info set on the
            // thread.
            Marshal.ThrowExceptionForHR(EFail, new IntPtr(ResultError));
            return ret;
        }

        string IStructuredParameterStorage.GetNextKey()
        {
            string ret;
            var result = ThisStgDn.GetNextKey_r(out ret);
            if (result == ResultOk)
            {
                return ret;
            }
            Marshal.ThrowExceptionForHR(EFail, new IntPtr(ResultError));
            return ret;
        }

        int IStructuredParameterStorage.GetFirstValue(out string pbstrValueName)
        {
            ushort vType;
            // The value's VARTYPE code comes back as the int result and its name through the out
            // parameter.
            int ret = ThisStgDn.GetFirstValue_r(out pbstrValueName, out vType);
            if (ret == ResultOk)
            {
                return vType;
            }
            // As for keys, an empty or failed enumeration throws a COMException here instead of
            // returning a code.
            Marshal.ThrowExceptionForHR(EFail, new IntPtr(ResultError));
            return vType;
        }

        int IStructuredParameterStorage.GetNextValue(out string pbstrValueName)
        {
            ushort valueType;
            int ret = ThisStgDn.GetNextValue_r(out pbstrValueName, out valueType);
            if (ret == ResultOk)
            {
                return valueType;
            }
            Marshal.ThrowExceptionForHR(EFail, new IntPtr(ResultError));
            return valueType;
        }

        int IStructuredParameterStorage.GetLongValue(string strValueName)
        {
            int ret;
            // A missing or unreadable value throws MissingFieldException naming the value, where
            // the public GetLongValue would return a default.
            var result = ThisStgDn.GetLongValue_r(strValueName, out ret);
            if (result != ResultOk)
            { 
                throw new MissingFieldException(strValueName + " not found");
            }
            return ret;
        }

        string IStructuredParameterStorage.GetStrValue(string strValueName)
        {
            string s;
            var result = ThisStgDn.GetStrValue_r(strValueName, out s);
            if (result != ResultOk) 
            {
                throw new MissingFieldException(strValueName + " not found");
            }
            return s;
        }

        void IStructuredParameterStorage.SetLongValue(string strValueName, int dwValue)
        {
            // The status code is dropped, so a failed write is silent.
            ThisStgDn.SetLongValue_r(strValueName, dwValue);
        }

        void IStructuredParameterStorage.SetStrValue(string strValueName, string strValue)
        {
            ThisStgDn.SetStrValue_r(strValueName, strValue);
        }

        #endregion

        #region IStructuredParameterStorage2

        void IStructuredParameterStorage2.EnterKey(string strKey)
        {
            // Members of this region go through ThisStgSps where the older interface has the same
            // member and straight to the DN members for types it lacks, so enumeration ends in a
            // COMException and failed typed reads throw MissingFieldException.
            ThisStgSps.EnterKey(strKey);
        }

        double IStructuredParameterStorage2.GetDoubleValue(string strValueName)
        {
            double val;
            var result = ThisStgDn.GetDoubleValue_r(strValueName, out val);
            if (result != ResultOk)
            {
                throw new MissingFieldException(strValueName + " not found");
            }
            return val;
        }

        string IStructuredParameterStorage2.GetFirstKey()
        {
            return ThisStgSps.GetFirstKey();
        }

        ushort IStructuredParameterStorage2.GetFirstValue(out string pbstrValueName)
        {
            // The VARTYPE code was a ushort before the older interface widened it to int, so
            // narrowing it back loses nothing.
            return (ushort)ThisStgSps.GetFirstValue(out pbstrValueName);
        }

        float IStructuredParameterStorage2.GetFloatValue(string strValueName)
        {
            float val;
            var result = ThisStgDn.GetFloatValue_r(strValueName, out val);
            if (result != ResultOk)
            {
                throw new MissingFieldException(strValueName + " not found");
            }
            return val;
        }

        ulong IStructuredParameterStorage2.GetLongLongValue(string strValueName)
        {
            ulong val;
            var result = ThisStgDn.GetLongLongValue_r(strValueName, out val);
            if (result != ResultOk)
            {
                throw new MissingFieldException(strValueName + " not found");
            }
            return val;
        }

        int IStructuredParameterStorage2.GetLongValue(string strValueName)
        {
            return ThisStgSps.GetLongValue(strValueName);
        }

        string IStructuredParameterStorage2.GetNextKey()
        {
            return ThisStgSps.GetNextKey();
        }

        ushort IStructuredParameterStorage2.GetNextValue(out string pbstrValueName)
        {
            return (ushort)ThisStgSps.GetNextValue(out pbstrValueName);
        }

        string IStructuredParameterStorage2.GetStrValue(string strValueName)
        {
            return ThisStgSps.GetStrValue(strValueName);
        }

        object IStructuredParameterStorage2.GetVariantValue(string strValueName, ushort vtWanted)
        {
            object val;
            // vtWanted picks the parser in GetVariantValue_r; an unsupported type reports failure
            // and so also throws MissingFieldException.
            var result = ThisStgDn.GetVariantValue_r(strValueName, vtWanted, out val);
            if (result != ResultOk)
            {
                throw new MissingFieldException(strValueName + " not found");
            }
            return val;
        }

        void IStructuredParameterStorage2.LeaveKey()
        {
            ThisStgSps.LeaveKey();
        }

        object IStructuredParameterStorage2.OpenKey(string strKey)
        {
            return ThisStgSps.OpenKey(strKey);
        }

        void IStructuredParameterStorage2.SetDoubleValue(string strValueName, double fValue)
        {
            ThisStgDn.SetDoubleValue_r(strValueName, fValue);
        }

        void IStructuredParameterStorage2.SetFloatValue(string strValueName, float fValue)
        {
            ThisStgDn.SetFloatValue_r(strValueName, fValue);
        }

        void IStructuredParameterStorage2.SetLongLongValue(string strValueName, ulong llValue)
        {
            ThisStgDn.SetLongLongValue_r(strValueName, llValue);
        }

        void IStructuredParameterStorage2.SetLongValue(string strValueName, int dwValue)
        {
            ThisStgDn.SetLongValue_r(strValueName, dwValue);
        }

        void IStructuredParameterStorage2.SetStrValue(string strValueName, string strValue)
        {
            ThisStgDn.SetStrValue_r(strValueName, strValue);
        }

        void IStructuredParameterStorage2.SetVariantValue(string strValueName, object vValue)
        {
            // Stored as text by SetVariantValue_r; its status code is ignored.
            ThisStgDn.SetVariantValue_r(strValueName, vValue);
        }
        #endregion

        #region IHierarchicalParameterStgForCom
        bool IHierarchicalParameterStgForCom.ContainsSubStg(string name)
        {
            // A linear search of the Keys array by exact, case-sensitive name.
            return Keys.Contains(name);
        }
        string IHierarchicalParameterStgForCom.NameOfCurrentStg
        {
            get { return _impl.NameOfCurrentStg; }
        }
        bool IHierarchicalParameterStgForCom.AppendStorageAndNavigateInto(string subStgArg)
        {
            return _impl.AppendStorageAndNavigateInto(subStgArg);
        }
        #endregion

        #region IHierarchicalParameterStg
        bool IHierarchicalParameterStg.NavigateDown(string subStg)
        {
            // Gives EnterKey's result, so a missing sub-storage yields false instead of an
            // exception.
            return EnterKey(subStg);
        }

        void IHierarchicalParameterStg.NavigateUp()
        {
            LeaveKey();
        }

        IHierarchicalParameterStg IHierarchicalParameterStg.Clone(string subStg)
        {
            // OpenKey gives an XmlStructuredStorage, which implements this interface, so the
            // result is null only when OpenKey returned null.
            return OpenKey(subStg) as IHierarchicalParameterStg;
        }

        IEnumerable<string> IHierarchicalParameterStg.GetSubStgs()
        {
            return Keys;
        }

        IEnumerable<string> IHierarchicalParameterStg.GetValues()
        {
            return Values;
        }
        double IHierarchicalParameterStg.GetValue(string name, double defValue)
        {
            // These overloads call the typed convenience getters, so each returns defValue on any
            // failure instead of throwing.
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
            // Unlike the public setters, these overloads return the DN status, true only for
            // ResultOk.
            return ThisStgDn.SetStrValue_r(name, value) == ResultOk;
        }

        bool IHierarchicalParameterStg.SetValue(string name, double value)
        {
            return ThisStgDn.SetDoubleValue_r(name, value) == ResultOk;
        }

        bool IHierarchicalParameterStg.SetValue(string name, float value)
        {
            return ThisStgDn.SetFloatValue_r(name, value) == ResultOk;
        }

        bool IHierarchicalParameterStg.SetValue(string name, int value)
        {
            return ThisStgDn.SetLongValue_r(name, value) == ResultOk;
        }

        bool IHierarchicalParameterStg.SetValue(string name, bool value)
        {
            // Stored as 1 or 0, the same text SetBoolValue writes.
            return ThisStgDn.SetLongValue_r(name, value ? 1 : 0) == ResultOk;
        }

        string IHierarchicalParameterStg.this[string valueName]
        {
            get
            {
                // ThisStgH3 is cast to reach the explicit string overload; a missing value reads
                // as an empty string, and the setter drops the bool result.
                return ((IHierarchicalParameterStg)ThisStgH3).GetValue(valueName, string.Empty);
            }
            set
            {
                ((IHierarchicalParameterStg)ThisStgH3).SetValue(valueName, value);
            }
        }

        bool IHierarchicalParameterStg.ContainsValue(string name)
        {
            // A linear, case-sensitive search of the value names.
            return ValueNames.Contains(name);
        }

        object IHierarchicalParameterStg.RawSTG
        {
            get { return this; }
        }

        string IHierarchicalParameterStg.StoragePath
        {
            get { return StoragePath; }
        }

        XmlNode IHierarchicalParameterStg.CurrentNode
        {
            get { return CurrentNode; }
        }
        #endregion

        #region IHierarchicalParameterStg2
        IEnumerable<IHierarchicalParameterStg2> IHierarchicalParameterStg2.SubStorages
        {
            get
            {
                // Each call wraps the base's sub-storages in new XmlStructuredStorage objects and
                // materialises them with ToList; the wrappers hold the base objects returned by
                // _impl.
                return _impl.SubStorages.Select(
                    xmlStructuredStorageBase => new XmlStructuredStorage(xmlStructuredStorageBase)).
                    Cast<IHierarchicalParameterStg2>().ToList();
            }
        }

        IEnumerable<IHierarchicalParameterStg2> IHierarchicalParameterStg2.GetSubStoragesByName(string name)
        {
            // Same wrapping as SubStorages, for the sub-storages the base finds under the given
            // name.
            return _impl.GetSubStoragesByName(name).Select(
                xmlStructuredStorageBase => new XmlStructuredStorage(xmlStructuredStorageBase)).
                Cast<IHierarchicalParameterStg2>().ToList();
        }
        #endregion
        #region IHierarchicalParameterStg3

        double[] IHierarchicalParameterStg3.GetValue(string name, double[] defValue)
        {
            // The whole array is one text value that Str2Array splits and parses with the given
            // lambda; an element that fails TryParse yields 0, the value TryParse leaves on
            // failure, and when defValue is used is left to Str2Array.
            return ConversionUtils.Str2Array(_impl.GetStrValue(name), defValue,
                                             valueString =>
                                             {
                                                 double value; 
                                                 double.TryParse(valueString, NumberStyles.Float,
                                                                CultureInfo.InvariantCulture, out value);
                                                 return value; 
                                             });
        }

        float[] IHierarchicalParameterStg3.GetValue(string name, float[] defValue)
        {
            return ConversionUtils.Str2Array(_impl.GetStrValue(name), defValue,
                                             valueString =>
                                             { 
                                                 float value; 
                                                 float.TryParse(valueString, NumberStyles.Float,
                                                                CultureInfo.InvariantCulture, out value);
                                                 return value; 
                                             });
        }

        int[] IHierarchicalParameterStg3.GetValue(string name, int[] defValue)
        {
            return ConversionUtils.Str2Array(_impl.GetStrValue(name), defValue,
                                             valueString =>
                                             { 
                                                 int value; 
                                                 // int.TryParse here uses the current culture, while
                                                 // the double and float parsers above use the
                                                 // invariant culture; SetValue(int[]) writes
                                                 // invariant text.
                                                 int.TryParse(valueString, out value);
                                                 return value; 
                                             });
        }

        bool[] IHierarchicalParameterStg3.GetValue(string name, bool[] defValue)
        {
            return ConversionUtils.Str2Array(_impl.GetStrValue(name), defValue,
                                             valueString =>
                                             { 
                                                 bool value; 
                                                 // bool.TryParse accepts "True" or "False" in any
                                                 // case, which is what SetValue(bool[]) writes, while
                                                 // "1" and "0" yield false.
                                                 bool.TryParse(valueString, out value);
                                                 return value; 
                                             });
        }
        bool IHierarchicalParameterStg3.SetValue(string name, double[] value)
        {
            // Elements are formatted with the invariant culture and joined by Array2Str into one
            // text value, which the double[] reader parses back.
            return _impl.SetStrValue(name, 
                        ConversionUtils.Array2Str(value, val => val.ToString(CultureInfo.InvariantCulture)));
        }

        bool IHierarchicalParameterStg3.SetValue(string name, float[] value)
        {
            return _impl.SetStrValue(name,
                        ConversionUtils.Array2Str(value, val => val.ToString(CultureInfo.InvariantCulture)));
        }

        bool IHierarchicalParameterStg3.SetValue(string name, int[] value)
        {
            return _impl.SetStrValue(name,
                        ConversionUtils.Array2Str(value, val => val.ToString(CultureInfo.InvariantCulture)));
        }

        bool IHierarchicalParameterStg3.SetValue(string name, bool[] value)
        {
            // bool.ToString gives "True" or "False", the form the bool[] reader above accepts.
            return _impl.SetStrValue(name,
                        ConversionUtils.Array2Str(value, val => val.ToString()));
        }

        bool IHierarchicalParameterStg3.DeleteSubStorage(string storageNameArg)
        {
            // Called by IElementRemover.DeleteKey after its NoUpdate test; the bool comes from the
            // base.
            return _impl.DeleteSubStorage(storageNameArg); 
        }

        #endregion
        #region IStructuredParameterStorageDN
        int IStructuredParameterStorageDN.EnterKey_r(string strKeyArg)
        {
            // Status-code layer under most typed access above: members call _impl and return
            // ResultOk, ResultError or the base's own code, and every typed reader starts from the
            // value's stored text.
            return _impl.EnterKey(strKeyArg);
        }

        int IStructuredParameterStorageDN.LeaveKey_r()
        {
            return _impl.LeaveKey();
        }

        int IStructuredParameterStorageDN.OpenKey_r(string strKeyArg,
                                                    out object ppIUnkStructuredParameterStorage)
        {
            // On success the caller gets a new wrapper around the returned base; on null both the
            // out value and the status report failure.
            var ret = _impl.OpenOrCreateKey(strKeyArg);
            
            ppIUnkStructuredParameterStorage = ret == null
                                                   ? null
                                                   : new XmlStructuredStorage(ret);
            return ret == null ? ResultError : ResultOk;
        }

        int IStructuredParameterStorageDN.GetFirstKey_r(out string bsKeyName)
        {
             bsKeyName = _impl.GetFirstKey();
             // A null or empty name from the base becomes ResultError, so a key with an empty name
             // can't be told apart from the end of the enumeration.
             return string.IsNullOrEmpty(bsKeyName) ? ResultError : ResultOk;
        }

        int IStructuredParameterStorageDN.GetNextKey_r(out string pbsKeyName)
        {
            pbsKeyName = _impl.GetNextKey();
            return string.IsNullOrEmpty(pbsKeyName) ? ResultError : ResultOk;
        }

        int IStructuredParameterStorageDN.GetFirstValue_r(out string pbstrValueName, out ushort plValueType)
        {          
            // The base's status is returned unchanged, so its failure code may differ from
            // ResultError; callers above only test for ResultOk.
            return _impl.GetFirstValue(out  pbstrValueName, out  plValueType);
        }

        int IStructuredParameterStorageDN.GetNextValue_r(out string pbstrValueName, out ushort plValueType)
        {
            return _impl.GetNextValue(out pbstrValueName, out plValueType);
        }

        int IStructuredParameterStorageDN.GetFloatValue_r(string valueName, out float pfValue)
        {
            // Str2Value turns the stored text into a float with the given parser and reports
            // success; default(float), which is 0, is the fallback it receives. Example: "1e3"
            // parses to 1000 because the Float style allows an exponent.
            return ConversionUtils.Str2Value(_impl.GetStrValue(valueName), out pfValue, defValue: default(float),
                                             convert: s => float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture))
                ? ResultOk
                : ResultError;
        }

        int IStructuredParameterStorageDN.GetDoubleValue_r(string valueName, out double pfValue)
        {
            // Same scheme as floats with a double parser, so "-2.5E2" reads as -250.
            return ConversionUtils.Str2Value(_impl.GetStrValue(valueName), out pfValue, defValue: default(double),
                                             convert: s => double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture))
                ? ResultOk
                : ResultError;
        }

        int IStructuredParameterStorageDN.GetLongLongValue_r(string valueName, out ulong pllValue)
        {
            // ulong.Parse uses the current culture and integer style, so digits with optional
            // white space and sign are accepted, but a negative number such as "-1" overflows.
            return ConversionUtils.Str2Value(_impl.GetStrValue(valueName), out pllValue,
                                             defValue: default(ulong), convert: ulong.Parse)
                       ? ResultOk
                       : ResultError;
        }

        int IStructuredParameterStorageDN.GetLongValue_r(string valueName, out int dwValue)
        {
            return ConversionUtils.Str2Value(_impl.GetStrValue(valueName), out dwValue,defValue: default(int), 
                                             convert: s =>
                    {
                        // Text containing "false" maps to 0 and text containing "true" to 1 in any
                        // case, tested in that order, so bools stored as words read as ints;
                        // anything else goes to int.Parse with the current culture. Example:
                        // "TRUE" gives 1, "False" gives 0, "17" gives 17.
                        if (!string.IsNullOrEmpty(s))
                        {
                            string b = s.ToLower();
                            if (b.Contains("false")) return 0;
                            if (b.Contains("true")) return 1;
                        }
                        return int.Parse(s);
                    }) ? ResultOk : ResultError;
        }

        int IStructuredParameterStorageDN.GetStrValue_r(string valueName, out string strValue)
        {
            strValue =  _impl.GetStrValue(valueName);
            // Only null counts as missing; an empty stored value is a success.
            return strValue == null ? ResultError : ResultOk;
        }

        int IStructuredParameterStorageDN.GetVariantValue_r(string strValueName, ushort vtWanted, 
            out object pvValue)
        {
            var vt = (VarEnum) vtWanted;
            switch (vt)
            {
                // VT_UI4 shares the int reader, so the object holds an int, not a uint.
                case VarEnum.VT_I4: case VarEnum.VT_UI4:
                    {
                        int val;
                        int ret = ThisStgDn.GetLongValue_r(strValueName, out val);
                        // pvValue takes val even when the read failed, so callers must check the
                        // returned status before using it.
                        pvValue = val;
                        return ret;
                    }
                // Both 64-bit kinds use the ulong reader, so the object holds a ulong even for
                // VT_I8.
                case VarEnum.VT_I8: case VarEnum.VT_UI8:
                    {
                        ulong val;
                        int ret = ThisStgDn.GetLongLongValue_r(strValueName, out val);
                        pvValue = val;
                        return ret;
                    }
                case VarEnum.VT_R4:
                    {
                        float val;
                        int ret = ThisStgDn.GetFloatValue_r(strValueName, out val);
                        pvValue = val;
                        return ret;
                    }
                case VarEnum.VT_R8:
                    {
                        double val;
                        int ret = ThisStgDn.GetDoubleValue_r(strValueName, out val);
                        pvValue = val;
                        return ret;
                    }
                // VT_EMPTY, meaning no wanted type, gives the stored text unchanged, like VT_BSTR.
                case VarEnum.VT_EMPTY: case VarEnum.VT_BSTR:
                    {
                        string val;
                        int ret = ThisStgDn.GetStrValue_r(strValueName, out val);
                        pvValue = val;
                        return ret;
                    }
                // Any other VARTYPE, such as VT_BOOL or VT_DATE, is not handled and reports
                // ResultError with a null value.
                default:
                    pvValue = null;
                    return ResultError;
            }
        }

        int IStructuredParameterStorageDN.SetDoubleValue_r(string valueName, double fValue)
        {
            // Writers format with the invariant culture before storing text, so 1234.5 is stored
            // as "1234.5"; the base's bool becomes ResultOk or ResultError.
            return _impl.SetStrValue(valueName,
                                     fValue.ToString(CultureInfo.InvariantCulture))
                ? ResultOk
                : ResultError;
        }

        int IStructuredParameterStorageDN.SetFloatValue_r(string valueName, float fValue)
        {
            return _impl.SetStrValue(valueName,
                                     fValue.ToString(CultureInfo.InvariantCulture))
                ? ResultOk
                : ResultError;
        }

        int IStructuredParameterStorageDN.SetLongLongValue_r(string valueName, ulong llValue)
        {
            return _impl.SetStrValue(valueName,
                                     llValue.ToString(CultureInfo.InvariantCulture))
                ? ResultOk
                : ResultError;
        }

        int IStructuredParameterStorageDN.SetLongValue_r(string valueName, int dwValue)
        {
            return _impl.SetStrValue(valueName,
                                     dwValue.ToString(CultureInfo.InvariantCulture))
                ? ResultOk
                : ResultError;
        }

        int IStructuredParameterStorageDN.SetStrValue_r(string valueName, string strValue)
        {
            return _impl.SetStrValue(valueName, strValue)
                ? ResultOk
                : ResultError;
        }

        int IStructuredParameterStorageDN.SetVariantValue_r(string valueName, object vValue)
        {
            // Variants are stored as their ToString text, formatted with the invariant culture
            // for numbers, matching the typed setters and readers.
            var formattable = vValue as IFormattable;
            // Example: a string is stored unchanged, a boxed 3.75 becomes "3.75", and a type
            // without IFormattable uses its plain ToString.
            string str = vValue as string ?? (formattable != null
                                                  ? formattable.ToString(null, CultureInfo.InvariantCulture)
                                                  : vValue.ToString());
            return _impl.SetStrValue(valueName, str)
                ? ResultOk
                : ResultError;
        }

        #endregion

        #region IStructuredParameterStorageXML

        int IStructuredParameterStorageXML.GetCDataStrValue(string valueName, out string strValue)
        {
            return _impl.GetCDataStrValue(valueName, out strValue);
        }

        int IStructuredParameterStorageXML.SetCDataStrValue(string valueName, string strValue)
        {
            return _impl.SetCDataStrValue(valueName, strValue);
        }

        #endregion

        #region IStructuredParameterStorageXML2

        public void LoadFromXmlString(string xmlString, out string rootKey, out string errorDescription)
        {
            // rootKey and errorDescription are filled by the base.
            _impl.LoadFromXmlString(xmlString, out rootKey, out errorDescription);
        }

        public void SaveToXmlString(string rootKey, out string xmlString, out string errorDescription)
        {
            xmlString = _impl.SaveToXmlString(rootKey, out errorDescription);
        }
        #endregion

        #region IStructuredParameterStorageXMLControl
        int IXmlStorageControl.AutoSaveChanges
        {
            // Kept on the base as an int; this wrapper does not interpret the value.
            get { return _impl.AutoSaveChanges; }
            set { _impl.AutoSaveChanges = value; }
        }

        void IXmlStorageControl.SaveNow(out string pbstrErrorDescription)
        {
            _impl.SaveNow(out pbstrErrorDescription);
        }

        int IXmlStorageControl2.PreventUpdateOfStorage
        {
            get { return NoUpdate ? 1 : 0; }
            // Any non-zero value sets NoUpdate, and reading gives exactly 1 or 0, so writing 5
            // reads back as 1.
            set { NoUpdate = value != 0; }
        }

        #endregion

        #region IXmlAddSubNodeSupport
        public int AppendKey(string strKeyArg)
        {
            return _impl.AppendKey(strKeyArg);
        }

        public int ClearNodes()
        {
            return _impl.ClearNodes();
        }

        public void AddNodeTree(object pIStorageFrom)
        {
            var from = pIStorageFrom as XmlStructuredStorage;
            // An argument that is not an XmlStructuredStorage is ignored without any error.
            if (from == null) return;
            _impl.AddNodeTree(from._impl);
        }

        public int OpenFirstKey(out object ppIUnkStructuredParameterStorage)
        {
            // Opens the base's first sub-key as a new wrapper; with OpenNextKey it forms an
            // enumeration that ends when the base returns null, reported as ResultError.
            var ret = _impl.OpenFirstKey();
            ppIUnkStructuredParameterStorage = ret == null
                                                   ? null
                                                   : new XmlStructuredStorage(ret);
            return ret == null ? ResultError : ResultOk;
        }

        public int OpenNextKey(out object ppIUnkStructuredParameterStorage)
        {
            var ret = _impl.OpenNextKey();
            ppIUnkStructuredParameterStorage = ret == null
                                                   ? null
                                                   : new XmlStructuredStorage(ret);
            return ret == null ? ResultError : ResultOk;
        }
        #endregion

        #region IStructuredParameterStorageInfo
        /// <summary>
        /// The key path of the storage object.
        /// </summary>
        string IStructuredParameterStorageInfo.StoragePath
        {
            // Reaches the IHierarchicalParameterStg implementation, which returns the public
            // StoragePath.
            get { return ((IHierarchicalParameterStg)ThisStgH3).StoragePath; }
        }
        #endregion
        #region IElementRemove
        void IElementRemover.DeleteKey(string bstrKeyName)
        {
            // With NoUpdate set the key stays and the call returns without any signal.
            if (NoUpdate)
            {
                return;
            }
            ThisStgH3.DeleteSubStorage(bstrKeyName);
        }

        void IElementRemover.DeleteValue(string bvalueName)
        {
            _impl.DeleteValue(bvalueName);
        }
        #endregion

        #region IStorage Implementation: Only some supported.
        public void LoadFromXmlFile(string file, ref string errorDescription, ref int result)
        {
            // errorDescription is filled through the base's out parameter, so the value passed in
            // by ref is replaced.
            result = _impl.LoadFromXmlFile(file, out errorDescription);
        }

        public void SaveToXmlFile(string file, ref string errorDescription, ref int result)
        {
            errorDescription = string.Empty;
            // The base's SaveFile gives no message, so errorDescription is always cleared and only
            // result tells success.
            result = _impl.SaveFile(file) ? ResultOk : ResultError;
        }

        public void InitializeEmpty(string root, ref string errorDescription, ref int result)
        {
            result = _impl.InitializeEmpty(root, out errorDescription);
        }

        public void Merge(object pIStorageFrom)
        {
            string errorInfoUnused;
            // The cast throws InvalidCastException when the argument does not implement
            // IXmlStructuredStorage; the merge's error text is discarded.
            Merge((IXmlStructuredStorage)pIStorageFrom, out errorInfoUnused);
        }

        public void SetAssociatedWriteOnlyStorage(object stg)
        {
            // The cast requires an XmlStructuredStorage, and the bool result is dropped.
            SetAssociatedWriteOnlyStorage((XmlStructuredStorage) stg);
        }

        public void ResetContent()
        {
            _impl.ResetContent();
        }
        #endregion

        #endregion

        #region Convenience frequently used connections
        /// <summary>
        /// These properties give this object typed as its interfaces, so the class's own members
        /// can call the explicit DN, H3 and older-interface implementations without repeated casts.
        /// </summary>
        internal IStructuredParameterStorageDN ThisStgDn { get { return this; } }
        internal IHierarchicalParameterStg3 ThisStgH3 { get { return this; } }
        internal IStructuredParameterStorage ThisStgSps { get { return this; } }

        #endregion
    }
}
