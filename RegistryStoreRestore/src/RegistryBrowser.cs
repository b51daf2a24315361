/*
 * Saves chosen registry values to an XML restore file and writes them back later. The constructor
 * reads the s, r and out arguments and calls Initialize, which fixes the store, restore and backup
 * paths that Store and Restore use, so Initialize has to run before either. Store keeps a backup
 * of any earlier restore file, then walks each Key of the definition file, reading named values or
 * a whole subtree, and saves the result with a list of failures. Restore reads a restore file and
 * writes its Int32 and String values back, creating keys as needed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Microsoft.Win32;

namespace RegistryStoreRestore
{
    public class RegistryBrowser
    {
        /// <summary>
        /// Initialize swaps these suffixes to derive one file name from another: app.xml becomes
        /// app.Restore.xml, and that becomes app.Restore.Backup.xml.
        /// </summary>
        private const string StoreExtension = ".xml";
        private const string RestoreExtension = ".Restore.xml";
        private const string BackupExtension = ".Backup.xml";
        /// <summary>
        /// False, so OutputMessage never waits for Enter in this class.
        /// </summary>
        private const bool Stop = false;
        /// <summary>
        /// Set only in the constructor; Run switches on it to pick Store or Restore.
        /// </summary>
        private readonly FileType _fileType;
        private string _storeDefinitionFile = "";
        private string _restoreDefinitionFile = "";
        private string _backupRestoreDefinitionFile = "";
        /// <summary>
        /// In Store mode this is the directory the restore file is written to, taken from the out
        /// argument or, when that is empty, from the definition file's directory.
        /// </summary>
        private string _outPath = "";

        public RegistryBrowser(CommandLineInterpreter commandLine)
        {
            // The s argument wins: r is looked up only when s is absent. If neither is given,
            // _fileType keeps its default Store and Initialize throws ArgumentException on the
            // empty path.
            string definitionFile = commandLine.GetCommand("s");
            OutputMessage("DefinitionFile: (-s) " + definitionFile, Stop);

            if (definitionFile.Length > 0)
                _fileType = FileType.Store;
            else
            {
                definitionFile = commandLine.GetCommand("r");
                OutputMessage("DefinitionFile: (-r) " + definitionFile, Stop);
                if (definitionFile.Length > 0)
                    _fileType = FileType.Restore;
            }

            _outPath = commandLine.GetCommand("out");
            OutputMessage("OutPath: (-out) " + _outPath, Stop);

            Initialize(definitionFile, _fileType);
        }

        /// <summary>
        /// Returns 0 whenever Store or Restore completes; their exceptions are not turned into a
        /// code but propagate to Main.
        /// </summary>
        public int Run()
        {
            switch (_fileType)
            {
                case FileType.Store:
                    Store();
                    break;

                case FileType.Restore:
                    Restore();
                    break;
            }

            OutputMessage("Finished", Stop);

            return 0;
        }

        /// <summary>
        /// Validates the definition path and derives the other two paths from it; it also fills
        /// _outPath when it is empty.
        /// </summary>
        public void Initialize(string definitionFile, FileType fileType)
        {
            if (definitionFile == null)
            {
                throw new ArgumentNullException("definitionfile");
            }

            if (definitionFile.Trim().Length == 0)
            {
                throw new ArgumentException("definitionFile", "empty file");
            }

            // Example: C:\defs\app.xml with no out argument gives C:\defs; a bare file name gives
            // an empty directory, and Path.Combine then leaves the file name unchanged.
            if (_outPath.Length == 0)
            {
                _outPath = Path.GetDirectoryName(definitionFile);
            }

            switch (fileType)
            {
                case FileType.Store:
                    _storeDefinitionFile = definitionFile;
                    OutputMessage("Store definition file: " + _storeDefinitionFile, Stop);
                    if (!File.Exists(_storeDefinitionFile))
                    {
                        throw new FileNotFoundException("Store file not found", _storeDefinitionFile);
                    }

                    // Removes the first .xml and appends .Restore.xml; a name without .xml makes
                    // IndexOf return -1, and Remove then throws ArgumentOutOfRangeException.
                    _restoreDefinitionFile = definitionFile.Remove(definitionFile.IndexOf(StoreExtension), StoreExtension.Length) +
                                             RestoreExtension;
                    // Only the file name is kept, so the restore file goes into _outPath:
                    // C:\defs\app.xml with out:D:\save gives D:\save\app.Restore.xml.
                    string fileName = Path.GetFileName(_restoreDefinitionFile);
                    _restoreDefinitionFile = _outPath != null ? Path.Combine(_outPath, fileName) : fileName;
                    OutputMessage("Restore definition file: " + _restoreDefinitionFile, Stop);

                    break;

                case FileType.Restore:
                    // In Restore mode the restore file is read where it is, _outPath does not
                    // apply, and the derived store path is not read by Restore.
                    _restoreDefinitionFile = definitionFile;
                    if (!File.Exists(_restoreDefinitionFile))
                    {
                        throw new FileNotFoundException("Store file not found", _restoreDefinitionFile);
                    }

                    _storeDefinitionFile = definitionFile.Remove(definitionFile.IndexOf(RestoreExtension), RestoreExtension.Length) +
                                           StoreExtension;
                    break;
            }

            // Serves both modes: in app.Restore.xml the first .xml is the final one, so the backup
            // becomes app.Restore.Backup.xml beside the restore file.
            _backupRestoreDefinitionFile = _restoreDefinitionFile.Remove(_restoreDefinitionFile.IndexOf(StoreExtension), StoreExtension.Length) + BackupExtension;
            OutputMessage("Backup restore definition file: " + _backupRestoreDefinitionFile, Stop);
        }

        /// <summary>
        /// Values recognised in a Key's action attribute; a missing or unrecognised action is
        /// handled as storeValues.
        /// </summary>
        private static class Action
        {
            public const string StoreValues = "storeValues";
            public const string StoreRecursiveValues = "storeRecursive";
        }

        /// <summary>
        /// Writes every message to standard output prefixed with &gt;&gt;; with stop true it blocks
        /// until a line is read, which no call here asks for.
        /// </summary>
        public static void OutputMessage(string message, bool stop)
        {
            Console.WriteLine(">> " + message);
            if (stop)
            {
                Console.ReadLine();
            }
        }

        /// <summary>
        /// Needs the paths set by Initialize. The existing restore file is copied to the backup
        /// path, overwriting any earlier backup, before the new document is built and saved over
        /// it.
        /// </summary>
        public void Store()
        {
            if (File.Exists(_restoreDefinitionFile))
            {
                OutputMessage("Restore definition file exist (" + _restoreDefinitionFile + ")", Stop);
                File.Copy(_restoreDefinitionFile, _backupRestoreDefinitionFile, true);
            }
            else
            {
                OutputMessage("Restore definition file did not exist (" + _restoreDefinitionFile + ")", Stop);
            }

            var definitionDoc = new XmlDocument();
            // A null resolver keeps Load from fetching external DTDs or entities that the
            // definition file references.
            definitionDoc.XmlResolver = null;
            definitionDoc.Load(_storeDefinitionFile);

            var restoreDoc = new XmlDocument();
            // The finally block saves the document only when it was built completely, so an
            // exception leaves the old restore file in place.
            bool stored = false;
            try
            {
                XmlElement restoreRegistry = restoreDoc.CreateElement("Registry");
                restoreDoc.AppendChild(restoreRegistry);

                // The definition is read as a Registry root holding Key elements with root, name
                // and an optional action attribute, each with Value children that name registry
                // values. Without a Registry root the saved file holds only an empty Registry
                // element.
                XmlNode definitionFileRegistryNode = definitionDoc.SelectSingleNode("Registry");
                var exceptionList = new ArrayList();
                if (definitionFileRegistryNode != null)
                {
                    foreach (XmlElement definitionFileKeyElement in definitionFileRegistryNode.SelectNodes("Key"))
                    {
                        XmlElement restoreFileKeyElement = restoreDoc.CreateElement("Key");
                        restoreRegistry.AppendChild(restoreFileKeyElement);
                        // A Key lacking root or name makes the attribute lookup null and throws
                        // NullReferenceException, which the catch logs and rethrows, so nothing is
                        // saved; the backup copy has already been made by then.
                        restoreFileKeyElement.SetAttribute("root", definitionFileKeyElement.Attributes["root"].InnerText);
                        restoreFileKeyElement.SetAttribute("name", definitionFileKeyElement.Attributes["name"].InnerText);

                        string action = Action.StoreValues;
                        XmlAttribute actionAttribute = definitionFileKeyElement.Attributes["action"];
                        if (actionAttribute != null)
                        {
                            action = actionAttribute.InnerText;
                        }

                        switch (action)
                        {
                            case Action.StoreValues:
                                StoreValues(definitionFileKeyElement, restoreFileKeyElement, exceptionList, restoreDoc);
                                break;

                            case Action.StoreRecursiveValues:
                                // Child keys are appended flat under Registry with backslash-joined
                                // names rather than nested inside the parent Key element.
                                StoreRecursive(GetRegistryKey(definitionFileKeyElement, false), restoreRegistry,
                                               restoreFileKeyElement, exceptionList, restoreDoc);
                                break;

                            default:
                                StoreValues(definitionFileKeyElement, restoreFileKeyElement, exceptionList, restoreDoc);
                                break;
                        }
                    }
                }

                {
                    // Failures from both helpers share one list; each becomes a Value under
                    // ValuesNotFound, which Restore never reads because it selects only Key
                    // elements.
                    if (exceptionList.Count > 0)
                    {
                        var errorText = new StringBuilder(2000);
                        errorText.Append("Some keys could not be stored:\n");
                        XmlElement missingValues = restoreDoc.CreateElement("ValuesNotFound");
                        restoreRegistry.AppendChild(missingValues);

                        foreach (string missingValue in exceptionList)
                        {
                            errorText.Append(missingValue + "\n");
                            XmlElement error = restoreDoc.CreateElement("Value");
                            error.InnerText = missingValue;
                            missingValues.AppendChild(error);
                        }
                    }
                }
                stored = true;
            }
            catch(Exception ex)
            {
                OutputMessage(ex.ToString(), Stop);
                throw;
            }
            finally
            {
                if (stored)
                {
                    restoreDoc.Save(_restoreDefinitionFile);
                }
            }
        }

        /// <summary>
        /// Reads each value named by a Value child and appends it to dstKeyElement with its runtime
        /// type name and ToString text. A missing value (GetValue returns null) and a missing key
        /// (GetRegistryKey returns null, so GetValue throws NullReferenceException) are both
        /// recorded as name/value, e.g. Software\App/Port. The key is reopened for every value.
        /// </summary>
        private static void StoreValues(XmlElement srcKeyElement, XmlElement dstKeyElement, ArrayList exceptionList, XmlDocument dstDocument)
        {
            if (srcKeyElement != null)
            {
                foreach (XmlElement valueToSave in srcKeyElement.SelectNodes("Value"))
                {
                    try
                    {
                        RegistryKey srcRegistryKey = GetRegistryKey(srcKeyElement, false);
                        object savedValue = srcRegistryKey.GetValue((valueToSave.InnerText));
                        if (savedValue == null)
                        {
                            exceptionList.Add(srcKeyElement.Attributes["name"].InnerText + "/" + valueToSave.InnerText);
                        }
                        else
                        {
                            XmlElement resultValue = dstDocument.CreateElement("Value");
                            dstKeyElement.AppendChild(resultValue);
                            resultValue.SetAttribute("name", valueToSave.InnerText);
                            // The type is the .NET type name, e.g. System.Int32 for a DWORD or
                            // System.String for a string value; Restore writes back only these
                            // two, so other kinds such as System.String[] or System.Byte[] are
                            // kept as their ToString text but skipped on restore.
                            resultValue.SetAttribute("type", savedValue.GetType().ToString());
                            resultValue.InnerText = savedValue.ToString();
                        }
                    }
                    catch (NullReferenceException)
                    {
                        exceptionList.Add(srcKeyElement.Attributes["name"].InnerText + "/" + valueToSave.InnerText);
                    }
                }
            }
        }

        /// <summary>
        /// Copies every value of registryKey into dstKeyElement, then for each subkey appends a new
        /// Key to dstRegistryElement and recurses, so the output is a flat depth-first list:
        /// Software\App, Software\App\A, Software\App\A\X, Software\App\B. A null key, from a
        /// missing start key or an OpenSubKey that returns null, is recorded as Key not found with
        /// the element's root and name.
        /// </summary>
        private static void StoreRecursive(RegistryKey registryKey, XmlElement dstRegistryElement, XmlElement dstKeyElement, ArrayList exceptionList, XmlDocument dstDocument)
        {
            try
            {
                if (registryKey == null)
                {
                    exceptionList.Add("Key not found: " + dstKeyElement.Attributes["root"].InnerText + "/" + dstKeyElement.Attributes["name"].InnerXml);
                    return;
                }

                // GetValueNames lists a key's default value under the empty name when it has data,
                // so it is stored as a Value with an empty name.
                string[] valueNamesToSave = registryKey.GetValueNames();
                foreach (string valueToSaveName in valueNamesToSave)
                {
                    try
                    {
                        object valueToSave = registryKey.GetValue(valueToSaveName);
                        if (valueToSave == null)
                        {
                            exceptionList.Add(registryKey.Name + "/" + valueToSaveName);
                        }
                        else
                        {
                            XmlElement resultValue = dstDocument.CreateElement("Value");
                            dstKeyElement.AppendChild(resultValue);
                            resultValue.SetAttribute("name", valueToSaveName);
                            resultValue.SetAttribute("type", valueToSave.GetType().ToString());
                            resultValue.InnerText = valueToSave.ToString();
                        }
                    }
                    catch (NullReferenceException)
                    {
                        exceptionList.Add(registryKey.Name + "/" + valueToSaveName);
                    }
                }

                {
                    string[] subkeyNames = registryKey.GetSubKeyNames();
                    {
                        string rootName = dstKeyElement.GetAttribute("root");
                        foreach (string subkeyName in subkeyNames)
                        {
                            XmlElement restoreFileKeyElement = dstDocument.CreateElement("Key");
                            dstRegistryElement.AppendChild(restoreFileKeyElement);
                            restoreFileKeyElement.SetAttribute("root", rootName);
                            // Parent name Software\App and subkey A give Software\App\A, which
                            // GetRegistryKey later splits back into segments.
                            restoreFileKeyElement.SetAttribute("name", dstKeyElement.GetAttribute("name") + "\\" + subkeyName);
                            StoreRecursive(registryKey.OpenSubKey(subkeyName), dstRegistryElement, restoreFileKeyElement, exceptionList, dstDocument);
                        }
                    }
                }
            }
            catch (NullReferenceException ex)
            {
                // A NullReferenceException here stops the walk of this key's remaining subkeys
                // after logging; the recursive caller still goes on with its own siblings.
                if (registryKey != null)
                {
                    Console.Write(registryKey.Name + ": " + ex);
                }
            }
        }

        /// <summary>
        /// Needs the path set by Initialize. Each Key is opened with create true, so missing keys
        /// along the path are created, which needs write access to the hive.
        /// </summary>
        public void Restore()
        {
            XmlDocument restoreDoc = new XmlDocument();
            restoreDoc.XmlResolver = null;
            restoreDoc.Load(_restoreDefinitionFile);
            
            foreach (XmlElement registryKeyToRestore in restoreDoc.SelectSingleNode("Registry").SelectNodes("Key"))
            {
                RegistryKey registryKey = GetRegistryKey(registryKeyToRestore, true);
                
                if (registryKeyToRestore != null)
                {
                    foreach (XmlElement registryValueToRestore in registryKeyToRestore.SelectNodes("Value"))
                    {
                        string registryValueName = registryValueToRestore.Attributes["name"].InnerText;
                        object registryValue = registryValueToRestore.InnerText;

                        // System.Int32 text is parsed, e.g. "42" becomes int 42, which SetValue
                        // writes as a DWORD; System.String is written as a string value; any other
                        // type name matches no case and is skipped. A Value without name or type
                        // throws NullReferenceException, leaving the keys before it already
                        // written.
                        switch (registryValueToRestore.Attributes["type"].InnerText)
                        {
                            case "System.Int32":
                                registryKey.SetValue(registryValueName, Convert.ToInt32(registryValue));
                                break;

                            case "System.String":
                                registryKey.SetValue(registryValueName, registryValue);
                                break;
                        } 
                    }
                }
            }
        }

        /// <summary>
        /// Return the paths that Initialize derived during construction.
        /// </summary>
        public string StoreDefinitionFile
        {
            get { return _storeDefinitionFile; }
        }

        public string RestoreDefinitionFile
        {
            get { return _restoreDefinitionFile; }
        }

        public string BackupRestoreDefinitionFile
        {
            get { return _backupRestoreDefinitionFile; }
        }

        /// <summary>
        /// Resolves an element's root and name attributes to a RegistryKey by opening each
        /// backslash segment in turn or, with create true, creating it; e.g. HKEY_CURRENT_USER with
        /// Software\App goes CurrentUser, Software, App. The root compares case-insensitively, and
        /// any root other than the two listed falls back to HKEY_LOCAL_MACHINE. Once OpenSubKey
        /// returns null for a missing segment the null is kept, so the caller gets null for any
        /// missing key.
        /// </summary>
        private static RegistryKey GetRegistryKey(XmlElement element, bool create)
        {
            RegistryKey registryKey;
            switch (element.Attributes["root"].InnerText.ToUpper())
            {
                case "HKEY_LOCAL_MACHINE":
                    registryKey = Registry.LocalMachine;
                    break;

                case "HKEY_CURRENT_USER":
                    registryKey = Registry.CurrentUser;
                    break;

                default:
                    registryKey = Registry.LocalMachine;
                    break;
            }
            // Backslash separates segments, matching the names joined by StoreRecursive; a slash
            // belongs to the key name.
            string[] registryKeyContent = element.Attributes["name"].InnerText.Split(new[] {'\\'});
            foreach (string keyElement in registryKeyContent)
            {
                if (registryKey != null)
                {
                    registryKey = create ? registryKey.CreateSubKey(keyElement) : registryKey.OpenSubKey(keyElement);
                }
            }

            return registryKey;
        }
    }
}
