/*
 * Wraps an XML document, held by an XmlStructuredDocumentManager that the Document property
 * returns as an XmlDocument, as a registry-like storage with a cursor, CurrentNode. Child elements
 * are "keys" to enter, leave, enumerate, create and delete. Attributes, "parameter" child elements
 * and single-CDATA child elements are "values". Storages made with the copy constructor share one
 * manager and one optional write-only copy; appends, deletes and value writes are repeated on that
 * copy at the same path, or on the nodes recorded in the manager's MergedNodeMap. MergeNode walks
 * a source tree recursively and copies its values and sub-storages into a target, guided by
 * MergeRules, per-node MergeOperation values and MergeOpCalc defaults. Each instance has its own
 * enumeration cursors, and EnterKey and OpenOrCreateKey consult the current child-enumeration node
 * first, so the order of enumeration calls affects which node they resolve.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using System.IO;

namespace Lornevia.CommonAndInterfaces.Utility.StructuredStorage
{
    public class XmlStructuredStorageBase
    {
        /// <summary>
        /// HRESULT-style codes returned by the int-returning methods: ResultOk on success,
        /// ResultError when a name is empty, a node has the wrong shape, or value enumeration has
        /// ended.
        /// </summary>
        public const int ResultOk = 0;
        public const int ResultError = -1;
        /// <summary>
        /// The unchecked cast is needed because the literal 0x80004005 does not fit in a signed
        /// int; the result is the negative E_FAIL HRESULT.
        /// </summary>
        public const int EFail = unchecked((int)0x80004005);


        /// <summary>
        /// Leaves _manager null, so IsOk stays false until a factory or loader assigns a manager.
        /// </summary>
        internal XmlStructuredStorageBase()
        {

        }

        /// <summary>
        /// Binds to an existing manager but leaves CurrentNode null; a navigation or load call must
        /// set the cursor before most methods can be used.
        /// </summary>
        internal XmlStructuredStorageBase(XmlStructuredDocumentManager manager)
        {
            _manager = manager;
        }

        /// <summary>
        /// Creates a second cursor on the same document, used by OpenOrCreateKey, OpenFirstKey,
        /// FindNode and AppendNode.
        /// </summary>
        internal XmlStructuredStorageBase(XmlNode node, XmlStructuredStorageBase src)
        {
            CurrentNode = node;

            // Because _manager is shared, every storage derived from src edits the same document.
            // The write-only copy is shared by reference, so moving its cursor from one storage
            // moves it for all. Enumeration state, _xrefParents and _noUpdate are not copied,
            // although NoUpdate reads the shared copy when one is attached.
            _manager = src._manager;
            _contentChanged = src._contentChanged;
            _useWriteOnlyCopy = src._useWriteOnlyCopy;
            _attachedWriteOnlyStorageCopy = src._attachedWriteOnlyStorageCopy;
        }

        /// <summary>
        /// Returns null and sets errorMessage both when LoadFile reports false and when it throws;
        /// on success the cursor starts at the root node.
        /// </summary>
        internal static XmlStructuredStorageBase CreateFromFile(string file, out string errorMessage)
        {
            errorMessage = string.Empty;
            XmlStructuredStorageBase theInstance = new XmlStructuredStorageBase();
            theInstance._manager = new XmlStructuredDocumentManager();

            try
            {
                if (!theInstance._manager.LoadFile(file))
                {
                    errorMessage = "Failed to load xml file: " + file;
                    theInstance = null;
                }
                else
                    theInstance.CurrentNode = theInstance._manager.RootNode;
            }
            catch (Exception e)
            {
                errorMessage = "Failed to load xml file: " + file + ": " + e.Message;
                theInstance = null;
            }
            return theInstance;
        }

        /// <summary>
        /// Returns null and logs the error when the string cannot be loaded. Callers must check for
        /// null.
        /// </summary>
        internal static XmlStructuredStorageBase CreateFromString(string xml)
        {
            XmlStructuredStorageBase theInstance = new XmlStructuredStorageBase();
            theInstance._manager = new XmlStructuredDocumentManager();

            try
            {
                // Unlike LoadFile, LoadString returns nothing here, so only an exception marks a
                // failed load.
                theInstance._manager.LoadString(xml);
                theInstance.CurrentNode = theInstance._manager.RootNode;
            }
            catch (Exception e)
            {
                // The logged text contains the whole input string followed directly by the
                // exception message.
                string loadFailMessage = "Failed to load xml string: " + xml  + e.Message;
                MsgLog.LogErrorMessage(loadFailMessage);
                theInstance = null;
            }
            return theInstance;
        }

        /// <summary>
        /// No try block: an exception from InitializeEmpty propagates to the caller. The
        /// UseWriteOnlyCopy setter uses this to build a fresh write-only copy.
        /// </summary>
        internal static XmlStructuredStorageBase CreateEmpty()
        {
            XmlStructuredStorageBase theInstance = new XmlStructuredStorageBase();
            theInstance._manager = new XmlStructuredDocumentManager();
            theInstance._manager.InitializeEmpty();
            theInstance.CurrentNode = theInstance._manager.RootNode;
            return theInstance;
        }

        /// <summary>
        /// Returns the manager's result, false when the save failed.
        /// </summary>
        internal bool SaveFile(string file)
        {
            return _manager.SaveFile(file);
        }

        internal string SaveString()
        {
            return _manager.SaveString();
        }

        /// <summary>
        /// Saves to the file the manager already knows about, through the parameterless SaveFile,
        /// and turns an exception into false plus its message. CheckAutoSave calls this after each
        /// value write.
        /// </summary>
        internal bool SaveNow(out string pbstrErrorDescription)
        {
            pbstrErrorDescription = string.Empty;
            
            try
            {
                _manager.SaveFile();
            }
            catch (Exception e)
            {
                pbstrErrorDescription = e.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Replaces the manager with a new one, so state held by the previous manager (merge rules,
        /// node map, auto-save setting) no longer applies to this instance. Storages copied from it
        /// earlier keep the old document. Parse errors propagate; errorDescription is always empty,
        /// and rootKey receives the root element's name.
        /// </summary>
        internal void LoadFromXmlString(string xmlString, out string rootKey, out string errorDescription)
        {
            errorDescription = string.Empty;
            _manager = new XmlStructuredDocumentManager();
            _manager.LoadString(xmlString);
            CurrentNode = _manager.RootNode;
            rootKey = CurrentNode.Name;
        }

        /// <summary>
        /// Serializes the whole document, not only the subtree under CurrentNode.
        /// </summary>
        internal string SaveToXmlString(string rootKey, out string errorDescription)
        {
            errorDescription = string.Empty;
            return _manager.SaveString();
        }

        /// <summary>
        /// The setting lives on the shared manager, so it affects every storage over the same
        /// document. A nonzero value makes CheckAutoSave save immediately after each value write.
        /// </summary>
        internal int AutoSaveChanges
        {
            get
            {
                return _manager.AutoSaveChanges;
            }
            set
            {
                _manager.AutoSaveChanges = value;
            }
        }

        internal XmlNode CurrentNode { get; private set; }

        internal XmlDocument Document
        {
            get
            {
                return _manager;
            }
        }

        /// <summary>
        /// Built from CurrentNode up to the manager's root. NavigateToNode splits such paths on
        /// backslashes, and the mirroring code compares this string with the write-only copy's path
        /// to decide whether the copy must be repositioned first.
        /// </summary>
        internal string StoragePath
        {
            get
            {
                return XmlNodeUtils.GetPathFromStartToStop(CurrentNode, _manager.RootNode);
            }
        }

        // return array of storage keys
        internal string[] Keys
        {
            // Runs GetFirstKey/GetNextKey, so it resets and consumes this instance's child
            // enumeration; afterwards CurrentChildEnumNode is null. Names come back unescaped, and
            // the loop stops at the first empty name.
            get
            {
                List<string> keysList = new List<string>();
                for (string key = GetFirstKey(); !string.IsNullOrEmpty(key); key = GetNextKey())
                {
                    keysList.Add(key);
                }

                return keysList.ToArray();
            }
        }

        public string[] Values
        {
            // Despite the list's name, it collects value names in GetNextValue order (attributes,
            // then parameter names, then CDATA elements) and resets this instance's value
            // enumeration.
            get
            {
                List<string> keysList = new List<string>();
                string keyName;
                ushort lType;

                GetFirstValue(out keyName, out lType);
                while (!string.IsNullOrEmpty(keyName))
                {
                    keysList.Add(keyName);
                    GetNextValue(out keyName, out lType);
                }

                return keysList.ToArray();
            }
        }

        internal bool IsOk
        {
            get
            {
                // Only says a manager is assigned. LoadFromXmlFile assigns its new manager before
                // trying to load, so IsOk stays true even when that load fails.
                return _manager != null;
            }
        }

        internal void SetMergeRules(List<MergeRule> rules)
        {
            // The rules are stored on the shared manager; MergeNode and GetSubStoragesByName read
            // them by storage path.
            _manager.SetMergeRules(rules);
        }

        internal bool NoUpdate
        {
            // With a write-only copy attached, the flag is read from and written to the copy, and
            // this instance's own _noUpdate is ignored. When NoUpdate is true, writers return
            // early: SetStrValue, SetCDataStrValue and SetValueFromString still report success,
            // while AppendStorageAndNavigateInto and DeleteSubStorage return false and
            // OpenOrCreateKey and CreateKey return null.
            get
            {
                if (_attachedWriteOnlyStorageCopy != null)
                {
                    return _attachedWriteOnlyStorageCopy.NoUpdate;
                }
                return _noUpdate;
            }

            set
            {
                if (_attachedWriteOnlyStorageCopy != null)
                {
                    _attachedWriteOnlyStorageCopy.NoUpdate = value;
                    return;
                }
                _noUpdate = value;
            }
        }

        private static string GetTopEntries(System.Diagnostics.StackTrace trace, int maxEntryCount)
        {
            string Trace = "";
            // Takes the smaller of the frame count and the limit, e.g. 3 frames with a limit of 10
            // gives 3 lines, one per frame, each ending in "\n".
            int max_entries = (trace.FrameCount < maxEntryCount) ? trace.FrameCount : maxEntryCount;
            for (int frame_index = 0; frame_index < max_entries; frame_index++)
            {
                System.Diagnostics.StackFrame frame = trace.GetFrame(frame_index);
                // Without debug symbols, StackFrame.GetFileName returns null and GetFileLineNumber
                // returns 0, so those parts of the line come out empty or zero.
                Trace += "Method: " +
                    frame.GetFileName() + "::" + frame.GetMethod() + " in line " +
                    frame.GetFileLineNumber() + "\n";
            }

            return Trace;
        }

        /// <summary>
        /// Attaches an existing storage without moving its cursor and turns on _useWriteOnlyCopy;
        /// it always returns true.
        /// </summary>
        internal bool SetAssociatedWriteOnlyStorage(XmlStructuredStorageBase stg)
        {
            _attachedWriteOnlyStorageCopy = stg;
            _useWriteOnlyCopy = true;
            return true;
        }

        internal bool UseWriteOnlyCopy
        {
            get
            {
                return _useWriteOnlyCopy;
            }

            // Setting true discards any attached copy and creates a new empty one. Setting false
            // keeps the attached copy, so mirroring continues, because mirroring tests the copy
            // reference; the flag only changes which storage CheckAutoSave saves.
            set
            {
                _useWriteOnlyCopy = value;
                if (_useWriteOnlyCopy)
                {
                    _attachedWriteOnlyStorageCopy = CreateEmpty();
                }
            }
        }

        internal void SaveWriteOnlyToXmlFile(string file)
        {
            // Does nothing when no copy is attached; the copy's bool result is discarded.
            if (_attachedWriteOnlyStorageCopy != null)
            {
                _attachedWriteOnlyStorageCopy.SaveFile(file);
            }
        }

        internal string NameOfCurrentStg
        {
            get
            {
                if (CurrentNode != null)
                {
                    return SpecialCharactersConverter.Escape2NormalChars(XmlNodeUtils.GetNodeName(CurrentNode));
                }
                else
                    return string.Empty;
            }
        }

        internal bool AppendStorageAndNavigateInto(string subStgArg)
        {
            // Returns false before anything is mirrored, so a read-only storage leaves the copy
            // untouched as well.
            if (NoUpdate)
                return false;

            string subStg = subStgArg;
                        
            //Account for delayed create
            if (_attachedWriteOnlyStorageCopy != null)
            {
                // The copy's cursor is shared and may sit elsewhere, so it is first moved to this
                // storage's path; NavigateToNode creates missing levels in the copy on the way.
                // The copy receives the unescaped name and escapes it itself.
                if (_attachedWriteOnlyStorageCopy.StoragePath != this.StoragePath)
                {
                    _attachedWriteOnlyStorageCopy.NavigateToNode(this.StoragePath);
                }
                _attachedWriteOnlyStorageCopy.AppendStorageAndNavigateInto(subStg);
            }

            if (string.IsNullOrEmpty(subStg))
                return false;

            //replace special character
            subStg = SpecialCharactersConverter.Normal2EscapeChars(subStg);

            // CreateKey always appends a new child, so calling this twice with "A" leaves two
            // sibling <A> elements rather than reusing the first.
            XmlNode subStgNode = CreateKey(subStg);

            if (subStgNode != null)
                CurrentNode = subStgNode;

            if (_attachedWriteOnlyStorageCopy != null)
            {
                // Records the copy's new node as a source for this new node, so later value writes
                // here are repeated on that node through GetMappedSourceNodes.
                _manager.MergedNodeMap.AddMapping(_attachedWriteOnlyStorageCopy.CurrentNode, this.CurrentNode);
            }

            return true;
        }

        internal IEnumerable<XmlStructuredStorageBase> SubStorages
        {
            // Each storage is a separate cursor over the shared document. While a key is being
            // enumerated, OpenOrCreateKey returns the enumerated node when its key name equals the
            // escaped key, so two siblings with the same name give two different storages rather
            // than the first XPath match twice.
            get
            {
                //To avoid changing current node 
                List<XmlStructuredStorageBase> subStgs = new List<XmlStructuredStorageBase>();
                for (string key = GetFirstKey(); !string.IsNullOrEmpty(key); key = GetNextKey())
                {
                    XmlStructuredStorageBase keyStg = OpenOrCreateKey(key);
                    subStgs.Add(keyStg);
                }

                return subStgs;
            }
        }

        internal IEnumerable<XmlStructuredStorageBase> GetSubStoragesByName(string name)
        {
            // Only when a write-only copy is attached is the merge rule for this child name looked
            // up. SingleOrDefault throws InvalidOperationException if two rules at this path name
            // the same child.
            MergeRule rule = null;
            if (_attachedWriteOnlyStorageCopy != null)
            {
                List<MergeRule> rules = _manager.GetMergeRulesByNode(this.StoragePath);
                if (rules != null && rules.Count > 0)
                {
                    rule = rules.SingleOrDefault(mr => mr.ChildNodeName == name);
                }

                if (rule != null && _attachedWriteOnlyStorageCopy.StoragePath != this.StoragePath)
                {
                        _attachedWriteOnlyStorageCopy.NavigateToNode(this.StoragePath);
                }
            }

            //To avoid changing current node 
            List<XmlStructuredStorageBase> subStgs = new List<XmlStructuredStorageBase>();
            for (string key = GetFirstKey(); !string.IsNullOrEmpty(key); key = GetNextKey())
            {
                // A child's key name comes from XmlNodeUtils.GetKeyNameForNode and can differ from
                // its element name; in that case the element name is used, so elements named
                // `name` match either way.
                if (name != key && EnumerationState.CurrentChildEnumNode != null && EnumerationState.CurrentChildEnumNode.Name == name)
                {
                    key = EnumerationState.CurrentChildEnumNode.Name;
                }
                if (name == key)
                {
                    XmlStructuredStorageBase keyStg = OpenOrCreateKey(key);
                    subStgs.Add(keyStg);
                    if (rule != null)
                    {
                        //Set Target Storage where we should be currentNode to matching field value
                        string srcId = GetStrValue(rule.IdentitiyField);
                        if (!string.IsNullOrEmpty(srcId))
                        {
                            // keyStg shares the same copy object as this storage, so NavigateDown
                            // moves the one cursor that all these storages mirror into.
                            keyStg._attachedWriteOnlyStorageCopy.NavigateDown(rule.IdentitiyField, srcId);
                        }
                    }
                }
            }

            return subStgs;
        }

        /// <summary>
        /// Resolves the key in this order: the currently enumerated child if its key name matches,
        /// a child found by XPath (following an IDREF into the xrefs section), a key found by name
        /// for raw names containing a space, and finally a newly created child. It returns
        /// ResultError only for an empty name; it reports ResultOk even when NoUpdate blocks
        /// creation and the cursor stays put. Nothing here is mirrored to the write-only copy.
        /// </summary>
        internal int EnterKey(string strKeyArg)
        {
            string strKey = strKeyArg;
            if (string.IsNullOrEmpty(strKey))
                return ResultError;

            string rawStrKeyArg = strKeyArg;
            
            //replace special character
            strKey = SpecialCharactersConverter.Normal2EscapeChars(strKey);

            if (EnumerationState.CurrentChildEnumNode != null && GetKeyNameForCurrentChildEnum() == strKey)
            {
                CurrentNode = EnumerationState.CurrentChildEnumNode;
                return ResultOk;
            }

            // The escaped name is evaluated as an XPath expression relative to the cursor; a name
            // that is not valid XPath throws XPathException, which is not caught here.
            XmlNode node = CurrentNode.SelectSingleNode(strKey);
            if (node != null)
            {
                if (node.Attributes != null)
                {
                    // A child carrying a non-empty IDREF attribute is replaced by the element
                    // under //ApplicationConfiguration/xrefs whose ID attribute has the same
                    // value; without such an element, the child itself is entered.
                    XmlAttribute refAttr = node.Attributes["IDREF"];
                    if (refAttr != null)
                    {
                        string refIdValue = refAttr.Value;
                        if (!string.IsNullOrEmpty(refIdValue))
                        {
                            XmlNode xrefNode = CurrentNode.OwnerDocument.SelectSingleNode(string.Format("//ApplicationConfiguration/xrefs/*[@ID='{0}']", refIdValue));
                            if (xrefNode != null)
                            {
                                if (_xrefParents == null)
                                    _xrefParents = new Dictionary<XmlNode, XmlNode>();
                                // Remembers the referencing node so LeaveKey can return there
                                // instead of to the xrefs container. Dictionary.Add throws
                                // ArgumentException if the same xref element is entered again
                                // before it has been left.
                                _xrefParents.Add(xrefNode, CurrentNode);

                                CurrentNode = xrefNode;
                                return ResultOk;
                            }
                        }
                    }
                }
                CurrentNode = node;
                return ResultOk;
            }

            // Space-containing names are searched with the raw, unescaped name through
            // XmlNodeUtils.GetKeyByName, after the escaped XPath lookup has failed.
            if (rawStrKeyArg.Contains(' '))
            {
                XmlNode keyNode = XmlNodeUtils.GetKeyByName(CurrentNode, rawStrKeyArg);
                if (keyNode != null)
                {
                    CurrentNode = keyNode;
                    return ResultOk;
                }
            }
            
            //If no node is found we create the path automatically

            XmlNode newNode = CreateKey(strKey);
            if (newNode != null)
                CurrentNode = newNode;
            return ResultOk;
        }

        internal int LeaveKey()
        {
            //Account for delayed create
            if (_attachedWriteOnlyStorageCopy != null && _attachedWriteOnlyStorageCopy.StoragePath == this.StoragePath)
            {
                // The copy only leaves a level when it sits at this storage's path, because it may
                // never have created the node this storage is leaving.
                _attachedWriteOnlyStorageCopy.LeaveKey();
            }

            // Leaving an entered xref element returns to the node that referenced it and forgets
            // the pairing, so each xref entry is undone exactly once.
            if (_xrefParents != null && _xrefParents.ContainsKey(CurrentNode))
            {
                XmlNode parent = _xrefParents[CurrentNode];
                _xrefParents.Remove(CurrentNode);
                CurrentNode = parent;
                return ResultOk;
            }
            // At the root element, ParentNode is the XmlDocument node itself, so later calls work
            // on the document node, whose Attributes collection is null.
            CurrentNode = CurrentNode.ParentNode;
            return ResultOk;
        }

        /// <summary>
        /// Uses the same lookup as EnterKey but returns a new storage instead of moving this
        /// cursor, does not follow IDREF, tolerates a null cursor, and also retries "__nbsp--"
        /// names after unescaping them. It returns null for an empty name, and when nothing is
        /// found while NoUpdate is true.
        /// </summary>
        internal XmlStructuredStorageBase OpenOrCreateKey(string strKeyArg)
        {
            string strKey = strKeyArg;
            if (string.IsNullOrEmpty(strKey))
                return null;

            string rawStrKeyArg = strKeyArg;

            //replace special character
            strKey = SpecialCharactersConverter.Normal2EscapeChars(strKey);

            if (EnumerationState.CurrentChildEnumNode != null && GetKeyNameForCurrentChildEnum() == strKey)
            {
                return new XmlStructuredStorageBase(EnumerationState.CurrentChildEnumNode, this);
            }


            XmlNode newOrExistingNode = null;
            if (CurrentNode != null)
                newOrExistingNode = CurrentNode.SelectSingleNode(strKey);

            if (newOrExistingNode != null)
                return new XmlStructuredStorageBase(newOrExistingNode, this);

            if (rawStrKeyArg.Contains(' ') || strKeyArg.Contains("__nbsp--"))
            {
                XmlNode keyNode = XmlNodeUtils.GetKeyByName(CurrentNode, rawStrKeyArg);
                // A raw name containing "__nbsp--" that still fails is unescaped and searched
                // again, so both spellings of the same key are found.
                if (keyNode == null && strKeyArg.Contains("__nbsp--"))
                {
                    rawStrKeyArg = SpecialCharactersConverter.Escape2NormalChars(rawStrKeyArg);
                    keyNode = XmlNodeUtils.GetKeyByName(CurrentNode, rawStrKeyArg);
                }
                if (keyNode != null)
                {
                    return new XmlStructuredStorageBase(keyNode, this);
                }
            }

            if (NoUpdate)
                return null;

            XmlNode newNode = CreateKey(strKey);
            if (newNode == null)
                return null;
            return new XmlStructuredStorageBase(newNode, this);
        }

        internal string GetFirstKey()
        {
            // XmlNodeUtils.GetNextKeyNode starts at the first child and returns the first key node
            // from there, so non-key children are skipped. A null cursor throws here.
            EnumerationState.CurrentChildEnumNode = XmlNodeUtils.GetNextKeyNode(CurrentNode.FirstChild);
            if (EnumerationState.CurrentChildEnumNode != null)
            {
                string strKeyName = GetKeyNameForCurrentChildEnum();
                return SpecialCharactersConverter.Escape2NormalChars(strKeyName);
            }
            else
                return string.Empty;
        }

        internal string GetNextKey()
        {
            if (EnumerationState.CurrentChildEnumNode == null)
                return string.Empty;

            // Steps to the next sibling before searching again; otherwise GetNextKeyNode would
            // return the current node a second time.
            EnumerationState.CurrentChildEnumNode = EnumerationState.CurrentChildEnumNode.NextSibling;

            if (EnumerationState.CurrentChildEnumNode != null)
            {
                EnumerationState.CurrentChildEnumNode = XmlNodeUtils.GetNextKeyNode(EnumerationState.CurrentChildEnumNode);
            }

            if (EnumerationState.CurrentChildEnumNode != null)
            {
                string strKeyName = GetKeyNameForCurrentChildEnum();
                return SpecialCharactersConverter.Escape2NormalChars(strKeyName);
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Mirrors the deletion to the copy first, using the raw name. "*" removes every key child;
        /// otherwise only the first match is removed, found by XPath and then by name lookup. It
        /// returns false when read-only, when the cursor is null, or when nothing matched.
        /// </summary>
        internal bool DeleteSubStorage(string storageNameArg)
        {
            if (NoUpdate)
                return false;

            if (CurrentNode == null)
                return false;

            if (_attachedWriteOnlyStorageCopy != null)
            {
                if (_attachedWriteOnlyStorageCopy.StoragePath != this.StoragePath)
                {
                    _attachedWriteOnlyStorageCopy.NavigateToNode(this.StoragePath);
                }
                _attachedWriteOnlyStorageCopy.DeleteSubStorage(storageNameArg);
            }

            string rawStorageNameArg = storageNameArg;
            string storageName = storageNameArg;
            //replace special character
            storageName = SpecialCharactersConverter.Normal2EscapeChars(storageName);

            if (storageName == "*")
            {
                // Restarts from the first key after each removal, because removing a node breaks
                // the sibling walk. If a key cannot be found by XPath, the enumerated node is removed.
                for (string key = GetFirstKey(); !string.IsNullOrEmpty(key); key = GetFirstKey())
                {
                    // GetFirstKey returns an unescaped name, so it is escaped again before the
                    // XPath lookup.
                    key = SpecialCharactersConverter.Normal2EscapeChars(key);

                    XmlNode targetNode = CurrentNode.SelectSingleNode(key);
                    if (targetNode == null)
                        targetNode = EnumerationState.CurrentChildEnumNode;
                    if (targetNode != null)
                        CurrentNode.RemoveChild(targetNode);
                }
                return true;
            }

            XmlNode exNode = null;
            try
            {
                exNode = CurrentNode.SelectSingleNode(storageName); ;
            }
            catch (System.Xml.XPath.XPathException xpex)
            {
                // An invalid XPath name is logged at debug level and the name lookup below is
                // tried instead.
                MsgLog.LogExMessage("Path to XmlNode did not exist: " + (string.IsNullOrEmpty(storageName) ? "null" : storageName), xpex, MessageType.Debug, true);
            }
            if (exNode != null)
            {
                CurrentNode.RemoveChild(exNode);
                return true;
            }

            //Special handling of keys that contains spaces
            XmlNode keyNode = XmlNodeUtils.GetKeyByName(CurrentNode, rawStorageNameArg);
            if (keyNode == null)
                return false;

            CurrentNode.RemoveChild(keyNode);
            return true;
        }

        /// <summary>
        /// Removes only an attribute of that name; parameter nodes and CDATA elements of the same
        /// name stay. The removal is then repeated on the copy at this path.
        /// </summary>
        internal void DeleteValue(string bvalueName)
        {
            if (NoUpdate)
                return;

            if (CurrentNode == null)
                return;

            string strValueName = bvalueName;
            //replace special character
            strValueName = SpecialCharactersConverter.Normal2EscapeChars(strValueName);


            if (CurrentNode.Attributes != null)
            {
                XmlNode node = CurrentNode.Attributes.GetNamedItem(strValueName);
                if (node != null)
                {
                    CurrentNode.Attributes.Remove(node as XmlAttribute);
                }
            }

            if (_attachedWriteOnlyStorageCopy != null)
            {
                if (_attachedWriteOnlyStorageCopy.StoragePath != this.StoragePath)
                {
                    _attachedWriteOnlyStorageCopy.NavigateToNode(this.StoragePath);
                }
                _attachedWriteOnlyStorageCopy.DeleteValue(strValueName);
            }
        }

        internal int GetFirstValue(out string pbstrValueName, out ushort plValueType)
        {
            // Resets all three value cursors (attributes, parameter elements, CDATA children);
            // GetNextValue then walks them in that order.
            EnumerationState.CurrentCDataEnumNode = CurrentNode.FirstChild;
            EnumerationState.AttributeEnumerationIndex = 0;
            EnumerationState.ParameterNodeEnumeratorList = CurrentNode.SelectNodes("parameter");
            EnumerationState.ParameterNodeEnumeratorIndex = 0;
            return GetNextValue(out pbstrValueName, out plValueType);
        }

        /// <summary>
        /// Each call returns one value name and ResultOk, or an empty name and ResultError when all
        /// three sources are used up. plValueType is always 0.
        /// </summary>
        internal int GetNextValue(out string pbstrValueName, out ushort plValueType)
        {
            plValueType = 0; // for compatibility.

            if (CurrentNode.Attributes != null && EnumerationState.AttributeEnumerationIndex < CurrentNode.Attributes.Count)
            {
                XmlAttribute attr = CurrentNode.Attributes[EnumerationState.AttributeEnumerationIndex++];
                pbstrValueName = SpecialCharactersConverter.Escape2NormalChars(attr.Name);
                return XmlStructuredStorageBase.ResultOk;
            }

            if (EnumerationState.ParameterNodeEnumeratorList != null && EnumerationState.ParameterNodeEnumeratorIndex < EnumerationState.ParameterNodeEnumeratorList.Count)
            {
                // The parameter index advances before the "name" attribute is checked. A parameter
                // element without one is skipped, and that call falls through to the CDATA scan.
                XmlAttributeCollection attrCollection = EnumerationState.ParameterNodeEnumeratorList[EnumerationState.ParameterNodeEnumeratorIndex++].Attributes;
                if (attrCollection != null)
                {
                    XmlNode attr = attrCollection.GetNamedItem("name");
                    if (attr != null)
                    {
                        pbstrValueName = SpecialCharactersConverter.Escape2NormalChars(attr.Value);
                        return XmlStructuredStorageBase.ResultOk;
                    }
                }
            }

            while (EnumerationState.CurrentCDataEnumNode != null)
            {
                // A value stored as CDATA is an element with exactly one child that is a CDATA
                // section. Its element name is returned as it is, without the unescaping applied
                // to attribute and parameter names.
                if (EnumerationState.CurrentCDataEnumNode.ChildNodes.Count == 1 && EnumerationState.CurrentCDataEnumNode.FirstChild as XmlCDataSection != null)
                {
                    pbstrValueName = EnumerationState.CurrentCDataEnumNode.Name;
                    EnumerationState.CurrentCDataEnumNode = EnumerationState.CurrentCDataEnumNode.NextSibling;
                    return XmlStructuredStorageBase.ResultOk;
                }

                EnumerationState.CurrentCDataEnumNode = EnumerationState.CurrentCDataEnumNode.NextSibling;
            }

            pbstrValueName = string.Empty;
            return XmlStructuredStorageBase.ResultError;
        }

        /// <summary>
        /// Looks the name up as an attribute, then as a parameter node (an empty result counts as
        /// missing), then as a child element whose first child is CDATA. It returns null when none
        /// match, and also when the cursor has no attribute collection, as on the document node. An
        /// attribute with an empty value returns "" rather than null.
        /// </summary>
        internal string GetStrValue(string strValueNameArg)
        {
            if (CurrentNode.Attributes == null)
                return null;

            string strValueName = SpecialCharactersConverter.Normal2EscapeChars(strValueNameArg);

            XmlNode node = CurrentNode.Attributes.GetNamedItem(strValueName);
            if (node != null)
            {
                return node.Value;
            }

            string paramValue = XmlNodeUtils.GetValueFromParameterNode(CurrentNode, strValueName, _manager);
            if (!string.IsNullOrEmpty(paramValue))
                return paramValue;

            if (string.IsNullOrEmpty(strValueName))
                return null;

            node = CurrentNode.SelectSingleNode(strValueName);
            if (node == null)
                return null;

            XmlNode firstChild = node.FirstChild;
            if (firstChild == null || firstChild.NodeType != XmlNodeType.CDATA)
                return null;

            return firstChild.Value;

        }

        internal bool SetStrValue(string strValueName, string strValue)
        {
            if (NoUpdate)
                return true;

            bool success;
            // Only a leading '<' selects CDATA: "<b>x</b>" becomes a CDATA element, while " <b>"
            // with a leading space becomes an attribute. The CDATA branch receives the raw name
            // because SetCDataStrValue escapes it itself, and it runs CheckAutoSave inside that
            // method.
            if (!string.IsNullOrEmpty(strValue) && strValue[0] == '<')
            {
                //We have tagged (html) string - this is saved as a cdata
                success = (SetCDataStrValue(strValueName, strValue) == XmlStructuredStorageBase.ResultOk);
            }
            else
            {
                string value = SpecialCharactersConverter.Normal2EscapeChars(strValueName);
                success = (SetValueFromString(value, strValue) == XmlStructuredStorageBase.ResultOk);
                CheckAutoSave();
            }

            return success;
        }


        /// <summary>
        /// An existing element is only updated when its first child is CDATA; an empty element, or
        /// one holding text, gives ResultError and nothing is mirrored. A missing element is
        /// appended with a new CDATA section. Read-only storages report ResultOk without writing.
        /// </summary>
        internal int SetCDataStrValue(string strValueNameArg, string strValue)
        {
            if (NoUpdate)
                return ResultOk;

            string strValueName = strValueNameArg;
            if (string.IsNullOrEmpty(strValueName))
            {
                return ResultError;
            }

            string rawStrValueNameArg = strValueNameArg;
            //replace special character
            strValueName = SpecialCharactersConverter.Normal2EscapeChars(strValueName);


            XmlElement elem = CurrentNode[strValueName];
            if (elem != null)
            {
                if (elem.ChildNodes.Count == 0)
                    return ResultError;

                XmlCDataSection xmlcdata = elem.FirstChild as XmlCDataSection;
                if (xmlcdata != null)
                {
                    xmlcdata.Value = strValue;
                }
                else
                    return ResultError;
            }
            else
            {
                XmlElement newElem = _manager.CreateElement(strValueName);
                XmlCDataSection cdata = _manager.CreateCDataSection(strValue);
                newElem.AppendChild(cdata);
                CurrentNode.AppendChild(newElem);
            }

            if (_attachedWriteOnlyStorageCopy != null)
            {
                // Nodes recorded in MergedNodeMap for this node get the same write in the copy.
                // Otherwise the copy is moved to this path, creating missing levels, and written
                // there. The raw name is passed because the copy escapes it again.
                List<XmlNode> sourceNodes = MergedNodeMap.GetMappedSourceNodes(CurrentNode);
                if (sourceNodes.Any())
                {
                    foreach (var mnode in sourceNodes)
                    {
                        _attachedWriteOnlyStorageCopy.SetCurrentNode(mnode);
                        _attachedWriteOnlyStorageCopy.SetCDataStrValue(rawStrValueNameArg, strValue);
                    }
                }
                else
                {
                    _attachedWriteOnlyStorageCopy.NavigateToNode(this.StoragePath);
                    _attachedWriteOnlyStorageCopy.SetCDataStrValue(rawStrValueNameArg, strValue);
                }
            }
            CheckAutoSave();

            return ResultOk;
        }



        /// <summary>
        /// A missing element gives ResultOk with an empty string, so a missing value and an empty
        /// one look the same. ResultError is returned for an empty name, or for an element whose
        /// first child is not CDATA.
        /// </summary>
        internal int GetCDataStrValue(string valueName, out string strValue)
        {
            string strValueName = valueName;
            strValue = string.Empty;
            if (string.IsNullOrEmpty(strValueName))
            {
                return ResultError;
            }

            //replace special character
            strValueName = SpecialCharactersConverter.Normal2EscapeChars(strValueName);

            XmlElement elem = CurrentNode[strValueName];
            if (elem != null)
            {
                if (elem.ChildNodes.Count == 0)
                    return ResultError;

                XmlCDataSection xmlcdata = elem.FirstChild as XmlCDataSection;
                if (xmlcdata != null)
                {
                    strValue = xmlcdata.Value;
                }
                else
                    return ResultError;
            }


            return ResultOk;
        }

        /// <summary>
        /// Used by the mirroring code to aim the copy's cursor at mapped nodes; the node is not
        /// checked against this storage's document.
        /// </summary>
        internal void SetCurrentNode(XmlNode mappedNode)
        {
            CurrentNode = mappedNode;
        }

        /// <summary>
        /// Restarts from the root and enters each backslash-separated segment with EnterKey, so
        /// missing levels are created unless read-only. A segment equal to the current node's name
        /// is skipped. That skips the root's own name, but for "Root\A\A" it enters only one A.
        /// </summary>
        internal void NavigateToNode(string nodePath)
        {
            if (nodePath == StoragePath)
                return;

            string[] names = nodePath.Split(new char[]{'\\'});
            if (names.Length == 0)
                return;

            CurrentNode = _manager.RootNode;
            foreach (string name in names)
            {
                if (CurrentNode.Name != name)
                    EnterKey(name);
            }
        }

        internal void CheckAutoSave()
        {
            // The manager's AutoSaveChanges is checked, but with _useWriteOnlyCopy set it is the
            // copy's document that is saved. The save status is discarded either way, and
            // _contentChanged is cleared even if the save failed.
            if (_manager.AutoSaveChanges != 0)
            {
                //Save yourself
                string stat;
                if (_useWriteOnlyCopy)
                {
                    _attachedWriteOnlyStorageCopy.SaveNow(out stat);
                }
                else
                {
                    SaveNow(out stat);
                }
                _contentChanged = false;
            }
            else
                _contentChanged = true;
        }

        /// <summary>
        /// Always appends a new child, even beside a same-named sibling, and returns null only when
        /// read-only. The name must already be escaped; XmlDocument.CreateElement throws
        /// XmlException for a name that is not a valid XML name.
        /// </summary>
        internal XmlNode CreateKey(string strKey)
        {
            if (NoUpdate)
                return null;

            XmlElement newElem = _manager.CreateElement(strKey);
            return CurrentNode.AppendChild(newElem);
        }

        internal string GetKeyNameForCurrentChildEnum()
        {
            string origKeyName;
            return XmlNodeUtils.GetKeyNameForNode(EnumerationState.CurrentChildEnumNode, out origKeyName);
        }

        /// <summary>
        /// Differs from EnterKey: it compares the enumerated node's element name rather than its
        /// key name and does no XPath lookup. With a non-enumerated &lt;A/&gt; present,
        /// AppendKey("A") therefore adds a second &lt;A/&gt;; it only reuses a node that is being
        /// enumerated or found by a space-name lookup.
        /// </summary>
        internal int AppendKey(string strKeyArg)
        {
            string strKey = strKeyArg;
            if (string.IsNullOrEmpty(strKey))
                return ResultError;

            string rawStrKeyArg = strKeyArg;
            //replace special character
            strKey = SpecialCharactersConverter.Normal2EscapeChars(strKey);

            if (EnumerationState.CurrentChildEnumNode != null && EnumerationState.CurrentChildEnumNode.Name == strKey)
            {
                CurrentNode = EnumerationState.CurrentChildEnumNode;
                return ResultOk;
            }

            if (rawStrKeyArg.Contains(' '))
            {
                XmlNode keyNode = XmlNodeUtils.GetKeyByName(CurrentNode, rawStrKeyArg);
                if (keyNode != null)
                {
                    CurrentNode = keyNode;
                    return ResultOk;
                }
            }

            //If no node is found we create the path automatically
            XmlNode newNode = CreateKey(strKey);
            if (newNode != null)
                CurrentNode = newNode;
            return ResultOk;
        }

        /// <summary>
        /// Removes every child node (keys, CDATA values, parameter nodes, text), but attributes are
        /// not child nodes and stay. NoUpdate is not checked and nothing is mirrored.
        /// </summary>
        internal int ClearNodes()
        {
            while (CurrentNode.HasChildNodes)
            {
                CurrentNode.RemoveChild(CurrentNode.FirstChild);
            }

            return ResultOk;
        }

        internal void AddNodeTree(XmlStructuredStorageBase from)
        {
            if (NoUpdate)
                return;

            //Avoid checking rule for the top root node
            List<MergeRule> saveRules = _manager.GetMergeRules();
            // The manager is shared, so every storage over this document sees the single all-"*"
            // Append rule until the saved rules are restored.
            _manager.SetMergeRules(new List<MergeRule>() { new MergeRule("*", "*", "*", NodeMergeModeEnum.Append) });
            try
            {
                MergeNode(from, this);
            }
            catch (ArgumentException ae)
            {
                // A child that cannot be identified stops the merge with ArgumentException; it is
                // logged at debug level and swallowed, so the children copied before it remain.
                MsgLog.LogDebugMessage("XmlStructuredStorage.AddNodeTree - " + ae.Message);
            }

            //Put back the rules
            _manager.SetMergeRules(saveRules);
        }

        /// <summary>
        /// Uses the same enumeration cursor as GetFirstKey, so mixing OpenNextKey and GetNextKey
        /// calls advances one shared position.
        /// </summary>
        internal XmlStructuredStorageBase OpenFirstKey()
        {
            EnumerationState.CurrentChildEnumNode = XmlNodeUtils.GetNextKeyNode(CurrentNode.FirstChild);
            if (EnumerationState.CurrentChildEnumNode != null)
            {
                return new XmlStructuredStorageBase(EnumerationState.CurrentChildEnumNode, this);
            }
            else
                return null;
        }

        internal XmlStructuredStorageBase OpenNextKey()
        {
            if (EnumerationState.CurrentChildEnumNode == null)
                return null;

            EnumerationState.CurrentChildEnumNode = EnumerationState.CurrentChildEnumNode.NextSibling;

            if (EnumerationState.CurrentChildEnumNode != null)
            {
                EnumerationState.CurrentChildEnumNode = XmlNodeUtils.GetNextKeyNode(EnumerationState.CurrentChildEnumNode);
            }

            if (EnumerationState.CurrentChildEnumNode != null)
            {
                return new XmlStructuredStorageBase(EnumerationState.CurrentChildEnumNode, this);
            }
            else
                return null;
        }

        /// <summary>
        /// Copies the source's values into the target, records the node pair, then handles each
        /// source child. For each child it picks a rule or a MergeOperation value, finds or creates
        /// the matching target child, and recurses, so the whole tree below the source is visited
        /// depth-first.
        /// </summary>
        internal void MergeNode(XmlStructuredStorageBase source, XmlStructuredStorageBase target)
        {
            //Copy of all value first
            foreach (string value in source.Values)
            {
                string strValue = source.GetStrValue(value);
                // SetStrValue applies the target's NoUpdate, mirroring and auto-save. A value
                // starting with '<' lands in a CDATA element even if the source held it as an
                // attribute.
                target.SetStrValue(value, strValue);
            }
            // Later value writes on the target node look up these source nodes through
            // GetMappedSourceNodes and are repeated on each of them by the write-only copy.
            this._manager.MergedNodeMap.AddMapping(source.CurrentNode, target.CurrentNode);

            string idField = "Name";
            List<MergeRule> rules = _manager.GetMergeRulesByNode(source.StoragePath);

            //Create all sub storages if they are not there, else check merge method.
            MergeOpCalc opCalc = new MergeOpCalc();
            // Defaults are calculated from the key lists of both sides and then read per child
            // name through GetMergeOperationForStg.
            opCalc.CalculateDefaultMergeOp(source.Keys, target.Keys);

            foreach (var sourceStg in source.SubStorages)
            {
                //Not using GetStrValue("Name"), because the name should be embedded in the tag <Name>
                string refIdValue;
                // The out value is later used as a field name: if matching by identity finds
                // nothing, a target child whose value for that field equals this child's name is
                // used.
                string stgName = XmlNodeUtils.GetKeyNameForNode(sourceStg.CurrentNode , out refIdValue);

                bool appendNode = false;
                bool overwriteTarget = false;

                MergeOp nextOperation = opCalc.GetMergeOperationForStg(stgName);

                MergeRule rule = null;
                if (rules != null && rules.Count > 0)
                {
                    // A rule naming this child is preferred over a "*" rule when both are present.
                    rule = rules.FirstOrDefault(mr => mr.ChildNodeName == stgName) ?? rules.FirstOrDefault(mr => mr.ChildNodeName == "*");
                }
                string srcId = string.Empty;
                // A rule naming this child always applies. A "*" child rule applies only when its
                // identity field is also "*", and then srcId stays "*", so FindNode matches
                // nothing and the node is appended or created by name.
                if (rule != null && (stgName == rule.ChildNodeName || rule.IdentitiyField == "*"))
                {
                    //Set Target Storage where we should be currentNode to matching field value
                    idField = rule.IdentitiyField;
                    srcId = rule.IdentitiyField;
                    if (rule.IdentitiyField != "*")
                        srcId = sourceStg.GetStrValue(idField);

                    if (rule.MergeMode == NodeMergeModeEnum.Append)
                    {
                        appendNode = true;
                    }
                }
                else
                {
                    // Without an applicable rule, the source child's own "MergeOperation" value,
                    // compared case-insensitively, can force Overwrite, Append or AddNodeTree;
                    // other values are ignored. That value is itself copied into the target when
                    // the child is merged.
                    string rule1 = sourceStg.GetStrValue("MergeOperation");
                    if (!string.IsNullOrEmpty(rule1))
                    {
                        if (string.Compare(rule1, "Overwrite", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            overwriteTarget = true;
                        }
                        else if (string.Compare(rule1, "Append", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            appendNode = true;
                        }
                        else if (string.Compare(rule1, "AddNodeTree", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            //An entire node tree to be added
                            target.EnterKey(stgName);
                            target.AddNodeTree(sourceStg);
                            target.LeaveKey();
                            continue;
                        }
                    }
                }

                //Find where - maybe there has already been added data to this
                XmlStructuredStorageBase targetStg = null;

                // An existing target child is looked up by identity value first, then by the out
                // field name from GetKeyNameForNode; only when both fail is a new one chosen
                // below.
                if (!string.IsNullOrEmpty(srcId))
                {
                    targetStg = FindNode(target, idField, srcId);
                }
                if (targetStg == null && !string.IsNullOrEmpty(refIdValue))
                {
                    targetStg = FindNode(target, refIdValue, stgName);
                }

                if (targetStg == null)
                {
                    // A new sibling is appended even when a same-named target child exists;
                    // AppendNode does not escape, so the name is escaped here.
                    if (appendNode || nextOperation== MergeOp.Merge)
                    {
                        targetStg = AppendNode(target, SpecialCharactersConverter.Normal2EscapeChars(stgName), _manager);
                    }
                    else if (nextOperation == MergeOp.RequireMergeByNameOrRule)
                    {
                        // Raised when the default calculation cannot pair children by name and no
                        // rule or identity value applies; AddNodeTree catches it.
                        throw new ArgumentException(string.Format("Failed to merge, the target/source contains multiple nodes that can't be uniquely identified (use \"name\" attribute to identify nodes)"), stgName);
                    }
                    else
                    {
                        //Should be overwrite - however we accumulate (union) nodes without matching rules.
                        targetStg = target.OpenOrCreateKey(stgName);
                    }
                }
                // Only child nodes are removed; the target child's attributes stay and are
                // overwritten by name when the recursive call copies the source values.
                if (overwriteTarget)
                {
                    //Delete all targets sub nodes
                    while (targetStg.CurrentNode.HasChildNodes)
                    {
                        targetStg.CurrentNode.RemoveChild(targetStg.CurrentNode.FirstChild);
                    }
                }

                MergeNode(sourceStg, targetStg);
            }
        }

        /// <summary>
        /// Replaces the children of this node with a re-parse of the source node's inner XML text;
        /// this node's own attributes are untouched. NoUpdate is not checked and nothing is
        /// mirrored.
        /// </summary>
        public void Copy(XmlStructuredStorageBase source)
        {
            //Copy all values and sub storages
            CurrentNode.InnerXml = source.CurrentNode.InnerXml;
        }

        /// <summary>
        /// Moves the cursor to the first key child whose value for idField equals sourceId exactly;
        /// when none matches, the cursor stays where it was.
        /// </summary>
        internal void NavigateDown(string idField, string sourceId)
        {
            XmlNode node = XmlNodeUtils.GetNextKeyNode(CurrentNode.FirstChild);
            while (node != null)
            {
                if (XmlNodeUtils.GetStringValue(node, idField, _manager) == sourceId)
                {
                    CurrentNode = node;
                    return;
                }
                node = XmlNodeUtils.GetNextKeyNode(node.NextSibling);
            }
        }

        /// <summary>
        /// Scans only direct key children of parent. "*" as field or value always gives null, so
        /// wildcard rules never reuse an existing node.
        /// </summary>
        internal XmlStructuredStorageBase FindNode(XmlStructuredStorageBase parent, string idField, string sourceId)
        {
            if (idField == "*" || sourceId == "*")
            {
                return null;
            }

            XmlNode node = XmlNodeUtils.GetNextKeyNode(parent.CurrentNode.FirstChild);
            while (node != null)
            {
                if (XmlNodeUtils.GetStringValue(node, idField, _manager) == sourceId)
                {
                    // The returned storage takes its manager and write-only copy from this
                    // instance, not from parent.
                    return new XmlStructuredStorageBase(node, this);
                }
                node = XmlNodeUtils.GetNextKeyNode(node.NextSibling);
            }
            return null;
        }

        /// <summary>
        /// Always appends, even beside a same-named sibling. nodeName must already be escaped,
        /// because document.CreateElement receives it unchanged.
        /// </summary>
        internal XmlStructuredStorageBase AppendNode(XmlStructuredStorageBase parent, string nodeName, XmlDocument document)
        {
            XmlElement elem = document.CreateElement(nodeName);
            XmlNode newNode = parent.CurrentNode.AppendChild(elem);
            return new XmlStructuredStorageBase(newNode, this);
        }

        /// <summary>
        /// The new manager replaces the old one before loading. If LoadFile returns false, the
        /// cursor is still set to the new manager's RootNode and ResultError is returned. If it
        /// throws, the cursor keeps pointing into the previous document.
        /// </summary>
        internal int LoadFromXmlFile(string file, out string errorDescription/*return value*/)
        {
            errorDescription = string.Empty;
            int result = XmlStructuredStorageBase.ResultOk;

            _manager = new XmlStructuredDocumentManager();
            try
            {
                bool bLoaded = _manager.LoadFile(file);
                if (bLoaded == false)
                {
                    errorDescription = "Failed to load xml file: " + file;
                    result = XmlStructuredStorageBase.ResultError;
                }
                CurrentNode = _manager.RootNode;
            }
            catch (Exception e)
            {
                errorDescription = "Failed to load xml file: " + file + e.Message;
                result = XmlStructuredStorageBase.ResultError;
            }

            return result;
        }

        /// <summary>
        /// Builds a one-element document whose root is root, or "Root" when root is empty. Always
        /// returns ResultOk; a root that is not a valid element name makes LoadString throw.
        /// </summary>
        internal int InitializeEmpty(string root, out string errorDescription/*return value*/)
        {
            errorDescription = string.Empty;
            _manager = new XmlStructuredDocumentManager();
            string xmlString = InitXml(root);
            _manager.LoadString(xmlString);
            CurrentNode = _manager.RootNode;
            return XmlStructuredStorageBase.ResultOk;
        }

        internal void ResetContent()
        {
            // Keeps the same manager object, so other storages sharing it see the reset, and their
            // cursors point at nodes that are no longer in the document.
            _manager.RemoveAll();
            string strXml = InitXml(null);
            _manager.LoadString(strXml);
            CurrentNode = _manager.RootNode;
        }


        private static string InitXml(string root)
        {
            // The root name is inserted into the markup without escaping, so it must already be a
            // valid XML element name.
            return
                @"<?xml version=""1.0""?><" +
                (string.IsNullOrEmpty(root) ? "Root" : root) +
                " Copyright=\"Copyright (c) Lornevia AS, Norway 2003\" SoftwareVersion=\"1.0\" " +
                "FileFormatVersion=\"1.0\"></" +
                (string.IsNullOrEmpty(root) ? "Root" : root) +
                ">";
        }
        /// <summary>
        /// Copied by value in the copy constructor, so each storage tracks its own flag afterwards.
        /// </summary>
        private bool _contentChanged; // flag used to check if we need to save

        // parents of the cross-referenced nodes that have been entered
        private Dictionary<XmlNode, XmlNode> _xrefParents;

        // Used for "merge xml" source-storage election.
        private bool _useWriteOnlyCopy;
        /// <summary>
        /// One object shared by every storage derived through the copy constructor; the mirroring
        /// in appends, deletes and value writes moves its cursor.
        /// </summary>
        private XmlStructuredStorageBase _attachedWriteOnlyStorageCopy;
        /// <summary>
        /// Consulted only while no write-only copy is attached; see NoUpdate.
        /// </summary>
        private bool _noUpdate;

        XmlStructuredDocumentManager _manager;

        /// <summary>
        /// Lives on the manager, so mappings recorded by MergeNode or AppendStorageAndNavigateInto
        /// are visible to every storage over the same document.
        /// </summary>
        private MergedNodeMap MergedNodeMap
        {
            get
            {
                return _manager.MergedNodeMap;
            }
        }


        /// <summary>
        /// Holds the child-key enumeration node and the value enumeration cursors. It is per
        /// instance and never copied, so a storage from OpenOrCreateKey starts with no enumeration
        /// in progress.
        /// </summary>
        private readonly EnumerationState _enumerationState = new EnumerationState();

        private EnumerationState EnumerationState
        {
            get
            {
                return _enumerationState;
            }
        }

        public const char ArrayDelimiter = ';';

        /// <summary>
        /// Writes the value as an attribute of the cursor node. The name arrives escaped from
        /// SetStrValue and is passed to the copy unchanged. It returns ResultError for an empty
        /// name, a null cursor, or a node without attributes such as the document node. Auto-save
        /// is left to the caller.
        /// </summary>
        private int SetValueFromString(string strValueName, string p)
        {
            if (NoUpdate)
                return ResultOk;

            if (string.IsNullOrEmpty(strValueName))
                return ResultError;

            if (CurrentNode == null)
                return ResultError;

            if (CurrentNode.Attributes == null)
                return ResultError;

            XmlNode attr = CurrentNode.Attributes.GetNamedItem(strValueName);
            if (attr != null)
            {
                attr.Value = p;
            }
            else
            {
                // XmlNodeUtils.CheckRemoveParameterNode is called only when the attribute is new,
                // before it is added.
                XmlNodeUtils.CheckRemoveParameterNode(CurrentNode, strValueName);

                XmlAttribute newAttr = _manager.CreateAttribute(strValueName);
                newAttr.Value = p;
                CurrentNode.Attributes.SetNamedItem(newAttr);
            }

            if (_attachedWriteOnlyStorageCopy != null)
            {
                // Same routing as SetCDataStrValue: the mapped source nodes get the write if there
                // are any, otherwise the copy is moved to this path and written there. Each
                // SetCurrentNode call leaves the shared copy's cursor on the last mapped node.
                List<XmlNode> sourceNodes = MergedNodeMap.GetMappedSourceNodes(CurrentNode);
                if (sourceNodes.Any())
                {
                    foreach (var mnode in sourceNodes)
                    {
                        _attachedWriteOnlyStorageCopy.SetCurrentNode(mnode);
                        _attachedWriteOnlyStorageCopy.SetValueFromString(strValueName, p);
                    }
                }
                else
                {
                    _attachedWriteOnlyStorageCopy.NavigateToNode(this.StoragePath);
                    _attachedWriteOnlyStorageCopy.SetValueFromString(strValueName, p);
                }
            }


            return XmlStructuredStorageBase.ResultOk;
        }



    }
}
