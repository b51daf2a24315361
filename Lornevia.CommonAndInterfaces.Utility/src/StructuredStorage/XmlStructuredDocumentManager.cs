/*
 * An XmlDocument that loads and saves the storage XML from a file or a string. It remembers the
 * last file name so that a later SaveFile call without arguments writes back to that file. It also
 * holds the merge rules, handled by a MergeRuleManager, and a MergedNodeMap used while merging.
 * Load and save failures are logged as critical and reported by returning false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.CommonAndInterfaces.Utility.StructuredStorage
{
    internal class XmlStructuredDocumentManager : XmlDocument
    {
        public int AutoSaveChanges { get; set; }

        internal bool LoadFile(string file)
        {
            // The name is recorded before the existence check, so a missing file still sets the
            // target for the parameterless SaveFile.
            _fileName = file;
            PreserveWhitespace = false;
            // With no resolver, external references such as DTDs are not fetched while loading.
            XmlResolver = null;
            if (!System.IO.File.Exists(file))
            {
                return false;
            }

            // The reader is disposed on both the success and the failure path, so the file is not
            // left open after a failed parse.
            StreamReader reader = new StreamReader(file);
            try
            {
                Load(reader);
            }
            catch (Exception e)
            {
                MsgLog.LogExMessage("Exception during LoadFile(" + _fileName + ")", e, MessageType.Critical, true);
                reader.Dispose();
                return false;
            }
            reader.Dispose();

            return true;
        }

        private string _fileName;

        /// <summary>
        /// Returns true if the save succeeded; exceptions are logged and false is returned.
        /// </summary>
        internal bool SaveFile(string file)
        {
            // This overload also replaces the remembered file name, even when the save fails.
            _fileName = file;
            try
            {
                Save(file);
            }
            catch (Exception e)
            {
                MsgLog.LogExMessage("Exception during SaveFile(" + _fileName + ")", e, MessageType.Critical, true);
                return false;
            }

            return true;
        }

        internal bool SaveFile()
        {
            // Waits at most 100 ms for the lock on this instance. Any other code that locks the
            // same instance can make the save time out, which is logged and reported as false.
            if (Monitor.TryEnter(this, 100))
            {
                try
                {
                    // With no remembered name there is nothing to save. The finally block still
                    // releases the lock.
                    if (string.IsNullOrEmpty(_fileName))
                    {
                        return false;
                    }
                    Save(_fileName);
                }
                catch (Exception e)
                {
                    MsgLog.LogExMessage("Exception during SaveFile(" + _fileName + ")", e, MessageType.Critical, true);
                }
                finally 
                {
                    Monitor.Exit(this);
                }
            }
            else
            {
                MsgLog.LogErrorMessage("Timed out waiting to save file " + _fileName);
                return false;
            }

            return true;
        }

        internal bool LoadString(string xml)
        {
            PreserveWhitespace = false;
            XmlResolver = null;
            // LoadXml throws on malformed XML, and this method does not catch the exception,
            // unlike LoadFile.
            LoadXml(xml);
            return true;
        }

        internal string SaveString()
        {
            StringWriter stringWriter = new StringWriter();
            Save(stringWriter);
            return stringWriter.ToString();
        }

        internal XmlNode RootNode
        {
            get
            {
                return DocumentElement;
            }
        }


        private readonly MergeRuleManager _mergeRuleManager = new MergeRuleManager();
        private readonly MergedNodeMap _mergedNodeMap = new MergedNodeMap();

        internal void InitializeEmpty()
        {
            // Builds the default root element with three header attributes. An XmlDocument allows
            // only one document element, so AppendChild throws if the document already has a root.
            XmlElement root = CreateElement("ApplicationConfiguration");
            XmlAttribute attr = CreateAttribute("Copyright");
            attr.Value = @"Copyright (c) Lornevia AS, Norway 2003";
            root.Attributes.SetNamedItem(attr);
            attr = CreateAttribute("SoftwareVersion");
            attr.Value = "1.0";
            root.Attributes.SetNamedItem(attr);
            attr = CreateAttribute("FileFormatVersion");
            attr.Value = "1.0";
            root.Attributes.SetNamedItem(attr);
            AppendChild(root);
        }

        internal void SetMergeRules(List<MergeRule> rules)
        {
            _mergeRuleManager.MergeRules = rules;
        }

        internal List<MergeRule> GetMergeRules()
        {
            return _mergeRuleManager.MergeRules;
        }

        internal List<MergeRule> GetMergeRulesByNode(string node)
        {
            return _mergeRuleManager.GetMergeRuleByNode(node);
        }

        internal MergedNodeMap MergedNodeMap
        {
            get { return _mergedNodeMap; }
        }
    }
}
