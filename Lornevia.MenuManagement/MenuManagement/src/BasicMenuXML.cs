/*
 * Builds a menu as an XML document from XML embedded as manifest resources in registered
 * assemblies. A subclass first registers assemblies with AddMenuAssembly, each keyed by its simple
 * name, and then calls LoadMenu(mainKeyName). That call replaces the document content with the
 * main assembly's "Lornevia.MenuManagement.Menu.xml" and expands includes under the "SOS" element.
 * Expansion walks the tree recursively. Each IncludeXML element that is not marked run="debug" is
 * replaced by a node selected from another registered assembly's resource, and that node's own
 * includes are expanded in turn. LoadMenu does nothing when no assembly is registered or the key
 * is unknown, so registration has to come first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.MenuManagement {
    public abstract class BasicMenuXML : XmlDocument {
        private string rootPath;

        public string RootPath {
            get { return rootPath; }
            set { rootPath = value; }
        }

        public abstract void LoadMenu();


        /// <summary>
        /// Keyed by the text before the first comma of Assembly.FullName. Only assemblies added
        /// here can serve the main menu or include content.
        /// </summary>
        private readonly Hashtable assemblyHashtable = new Hashtable(3);

        #region Constructor / Desctructor

        public BasicMenuXML() {
        }
        #endregion Constructor / Desctructor


        protected void AddMenuAssembly(Assembly assembly) {
            try {
                // A second assembly with the same simple name makes Hashtable.Add throw
                // ArgumentException, which is only logged, so the first registration is kept.
                assemblyHashtable.Add(assembly.FullName.Split(',')[0], assembly);
            } catch(ArgumentException ex) {
                MsgLog.LogExMessage("Could not add menu assembly to hash table", ex);
            }
        }


        /// <summary>
        /// Any earlier document content is replaced by LoadXml.
        /// </summary>
        protected void LoadMenu(string mainKeyName) {
            if (assemblyHashtable.Count > 0) {
                var myAssembly = assemblyHashtable[mainKeyName] as Assembly;
                if (null != myAssembly) {
                    // If the resource is absent this stream is null, and the StreamReader
                    // constructor throws an exception that this method does not catch.
                    Stream textStream = myAssembly.GetManifestResourceStream("Lornevia.MenuManagement.Menu.xml");
                    var streamReader = new StreamReader(textStream);
                    LoadXml(streamReader.ReadToEnd());
                    streamReader.Close();

                    // From Master menu add includes
                    AddIncludes(SelectSingleNode(MenuXmlKey.LorneviaOperatingSystem));
                }
            }
        }

        /// <summary>
        /// Removals are collected in removeList and done after the loop, because removing the node
        /// being enumerated from ChildNodes would disturb the walk.
        /// </summary>
        private void AddIncludes(XmlNode node) {
            var removeList = new List<XmlNode>(5);

            // This throw is outside the try, so a missing "SOS" root reaches the caller of
            // LoadMenu. In nested calls it lands in the parent's catch instead.
            if (node == null)
                throw new ArgumentNullException("node", "include node was null in MenuBaseXML.AddInclude");
            
            try {
                foreach (XmlNode includeNode in node.ChildNodes) {
                    // The element name must match exactly, since XML names are case-sensitive.
                    // Non-include children are recursed into at 78, so includes at any depth get
                    // expanded.
                    if (NodeIncludeXML.NodeName == includeNode.Name) {
                        if (ShallInclude(includeNode)) {
                            XmlNode appNode = SubstituteIncludeNode(includeNode);
                            if (appNode != null) {
                                // The substituted node belongs to a separate XmlDocument, so it
                                // must be deep-imported before this document can insert it.
                                XmlNode appNodeToAdd = ImportNode(appNode, true);
                                node.InsertBefore(appNodeToAdd, includeNode);

                                // When substitution returns null, the include element stays in the
                                // tree unchanged.
                                removeList.Add(includeNode); // Only remove if the include was added

                                // Recursivaly add includes
                                AddIncludes(appNodeToAdd);  // Should never add null
                            }
                        }
                    } else {
                        AddIncludes(includeNode);
                    }
                }

                foreach (XmlNode removeNode in removeList) {
                    node.RemoveChild(removeNode);
                }
            } catch (XmlException ex) {
                MsgLog.LogExMessage("Failed to add menu xml include file", ex);
            } catch (ArgumentNullException ex) {
                MsgLog.LogExMessage("Failed to add menu xml include file (null argument)", ex);
            }
        }

        /// <summary>
        /// Only the exact value "debug" in the run attribute excludes a node. A missing attribute
        /// or any other value, including "Debug", keeps it.
        /// </summary>
        private bool ShallInclude(XmlNode node) {
            bool include = true;
            XmlAttribute runAttr = node.Attributes[NodeIncludeXML.RunAttribute];
            if (runAttr != null && MenuXmlText.Debug == runAttr.InnerText)
                include = false;

            return include;
        }

        /// <summary>
        /// Include text has the form "xpath:resource". The resource comes from the named assembly's
        /// "Lornevia.MenuManagement.&lt;resource&gt;.xml", and the node matching the xpath in it is
        /// returned. Returns null when any part is missing.
        /// </summary>
        private XmlNode SubstituteIncludeNode(XmlNode includeNode) {
            if (includeNode == null)
                throw new ArgumentNullException("includeNode");


            string filename = "";
            XmlNode node = null;    // Will return null in the case of no file is loaded

            try {
                // For example, "LevelOne:Extra" gives the XPath "LevelOne" and the resource
                // "Lornevia.MenuManagement.Extra.xml". The text must contain a colon. An XPath
                // that itself contains a colon, such as "child::X", would be split in the wrong
                // place.
                string[] path = includeNode.InnerText.Split(':');
                filename = path[1];
                
                // The attribute value must equal a key registered through AddMenuAssembly;
                // otherwise node stays null.
                XmlNode assemblyAttr = includeNode.Attributes.GetNamedItem(NodeIncludeXML.AssemblyAttribute);
                if (assemblyAttr != null) {
                    var myAssembly = assemblyHashtable[assemblyAttr.Value] as Assembly;
                    if (null != myAssembly) {
                        var document = new XmlDocument();
                        // A missing resource yields a null stream. The StreamReader then throws
                        // ArgumentNullException, which is logged at 132 together with the
                        // embedded-resource hint.
                        using (Stream textStream = myAssembly.GetManifestResourceStream("Lornevia.MenuManagement." + filename + ".xml")) {
                            using (var reader = new StreamReader(textStream)) {
                                document.LoadXml(reader.ReadToEnd());
                                // SelectSingleNode returns the first match or null. The result
                                // belongs to the temporary document, which is why AddIncludes
                                // imports it.
                                node = document.SelectSingleNode(path[0]);
                            }
                        }                        
                    }
                }
            } catch (ArgumentNullException ex) {
                MsgLog.LogExMessage("Error while substituting include xml file (null argument): " 
                + filename + " - the file should be 'Embedded Resource' in VisualStudio!", ex, MessageType.Warning, true);
            } catch (XmlException ex) {
                MsgLog.LogExMessage("Error while substituting include xml file: " + filename, ex, MessageType.Warning, true);
            }

            return node;
        }
    }
}
