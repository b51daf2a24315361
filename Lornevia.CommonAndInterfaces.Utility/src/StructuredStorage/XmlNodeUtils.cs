/*
 * Reads and rewrites the XML behind a structured storage. A key is an element child not named
 * "parameter", and its name comes from a keyName or name attribute, or else from the element name.
 * A value is stored in one of three forms: an attribute on the key; a "parameter" child holding a
 * name plus either a value attribute or a CDATA section; or a child element whose first child is
 * CDATA. Reading a parameter child that has a value attribute moves that value onto the key as an
 * attribute and removes the child.
 */
using System;
using System.Xml;

namespace Lornevia.CommonAndInterfaces.Utility.StructuredStorage
{
    public class XmlNodeUtils
    {
        /// <summary>
        /// The lookup order is keyName, then name, then the element name. idFieldPresent names the
        /// attribute that was used and stays empty when the element name was used.
        /// </summary>
        internal static string GetKeyNameForNode(XmlNode node, out string idFieldPresent)
        {
            idFieldPresent = String.Empty;
            if (node.Attributes == null)
            {
                return node.Name;
            }
            XmlNode attrib = node.Attributes.GetNamedItem("keyName");
            if (attrib != null)
            {
                idFieldPresent = "keyName";
                return attrib.Value;
            }
            attrib = node.Attributes.GetNamedItem("name");
            if (attrib != null)
            {
                idFieldPresent = "name";
                return attrib.Value;
            }
            return node.Name;

        }

        /// <summary>
        /// Uses the same order as GetKeyNameForNode, with a capitalised "Name" attribute checked
        /// last. A null node gives an empty string.
        /// </summary>
        internal static string GetNodeName(XmlNode node)
        {
            if (node == null)
            {
                return string.Empty;
            }
            if (node.Attributes == null)
            {
                return node.Name;
            }
            XmlNode attrib = node.Attributes.GetNamedItem("keyName");
            if (attrib != null)
            {
                return attrib.Value;
            }
            attrib = node.Attributes.GetNamedItem("name");
            if (attrib != null)
            {
                return attrib.Value;
            }
            attrib = node.Attributes.GetNamedItem("Name");
            if (attrib != null)
            {
                return attrib.Value;
            }
            return node.Name;
        }

        /// <summary>
        /// Walks from startNode up through its parents, putting each name in front of the path with
        /// a backslash, and stops after adding stopNode. For example, starting at &lt;b
        /// name="y"&gt; inside the stop node &lt;a name="x"&gt; gives "x\y". If stopNode is not an
        /// ancestor, the walk reaches the document node, which has no attributes and adds an empty
        /// segment, leaving a leading backslash.
        /// </summary>
        internal static string GetPathFromStartToStop(XmlNode startNode, XmlNode stopNode)
        {
            string pathComplete = string.Empty;

            for (XmlNode tmpNode = startNode; tmpNode != null; tmpNode = tmpNode.ParentNode)
            {
                if (!string.IsNullOrEmpty(tmpNode.Name))
                {
                    string name = string.Empty;
                    if (tmpNode.Attributes != null)
                    {
                        var attrib = tmpNode.Attributes.GetNamedItem("name");
                        // Only the name attribute is read here, not keyName.
                        name = attrib != null ? attrib.Value : tmpNode.Name;
                    }
                    if (!string.IsNullOrEmpty(pathComplete))
                    {
                        name = name + @"\" + pathComplete;
                    }
                    pathComplete = name;
                }

                if (tmpNode == stopNode)
                    break;
            }
            // Names are stored escaped, so the finished path is turned back into normal characters
            // in one step.
            pathComplete = SpecialCharactersConverter.Escape2NormalChars(pathComplete);
            return pathComplete;
        }

        /// <summary>
        /// Scans node and its following siblings for the first key element. Elements named
        /// "parameter" and elements whose first child is CDATA hold values and are skipped. Returns
        /// null when no sibling qualifies.
        /// </summary>
        internal static XmlNode GetNextKeyNode(XmlNode node)
        {
            while (node != null)
            {
                if (node.NodeType == XmlNodeType.Element)
                {
                    var firstChild = node.FirstChild;
                    if (firstChild != null && firstChild.NodeType == XmlNodeType.CDATA)
                    {
                        node = node.NextSibling;
                        continue;
                    }
                    if (node.Name != "parameter")
                    {
                        return node;
                    }

                }
                node = node.NextSibling;
            }
            return null;
        }

        /// <summary>
        /// Checks direct element children only and skips "parameter". For each child it tries
        /// keyName, then name, then the element name, so the first child in document order that
        /// matches any of these wins. Returns null if none does.
        /// </summary>
        internal static XmlNode GetKeyByName(XmlNode nodeToSearch, string name)
        {
            foreach (XmlNode childNode in nodeToSearch.ChildNodes)
            {
                if ((childNode.NodeType == XmlNodeType.Element) && (childNode.Name != "parameter"))
                {
                    var attrib = childNode.Attributes.GetNamedItem("keyName");
                    if ((attrib != null) && (attrib.Value == name))
                    {
                        return childNode;
                    }
                    attrib = childNode.Attributes.GetNamedItem("name");
                    if ((attrib != null) && (attrib.Value == name))
                    {
                        return childNode;
                    }
                    if (childNode.Name == name)
                    {
                        return childNode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Removes only the first "parameter" child with the given name that has a value attribute,
        /// and reports true. Parameters that hold their value in CDATA are left in place.
        /// </summary>
        internal static bool CheckRemoveParameterNode(XmlNode parentNode, string name)
        {
            var nodeList = parentNode.SelectNodes("parameter");
            if (nodeList == null)
            {
                return false;
            }

            foreach (XmlNode node in nodeList)
            {
                if (node.Attributes.GetNamedItem("name").Value == name && node.Attributes.GetNamedItem("value") != null)
                {
                    parentNode.RemoveChild(node);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null for an empty name and an empty string when no parameter matches. A
        /// parameter matches when its name attribute equals valueName either as it is or after
        /// escaping.
        /// </summary>
        internal static string GetValueFromParameterNode(XmlNode curNode, string valueName, XmlDocument document)
        {
            if (String.IsNullOrEmpty(valueName))
            {
                return null;
            }
            var nodeList = curNode.SelectNodes("parameter");
            if (nodeList == null)
            {
                return String.Empty;
            }

            foreach (XmlNode node in nodeList)
            {
                if (node.Attributes != null)
                {
                    string nameAttr = node.Attributes.GetNamedItem("name").Value;

                    bool nameFound = (nameAttr == valueName);
                    if (!nameFound)
                    {
                        string newVal = SpecialCharactersConverter.Normal2EscapeChars(nameAttr);
                        if (newVal == valueName)
                        {
                            nameFound = true;
                        }
                    }
                    if (nameFound)
                    {
                        //if value is an attribute
                        var attribValue = node.Attributes.GetNamedItem("value");
                        // A value held in an attribute is moved: it is copied onto curNode as an
                        // attribute named valueName and the parameter child is removed, so later
                        // reads find it as an attribute. The document passed in creates that
                        // attribute, so it has to be the document that owns curNode.
                        if (attribValue != null)
                        {
                            string val = attribValue.Value;
                            XmlAttribute attrib = document.CreateAttribute(valueName);
                            attrib.Value = val;
                            if (curNode.Attributes != null)
                                curNode.Attributes.Append(attrib);
                            curNode.RemoveChild(node);
                            return val;
                        }
                        //else it's a CDATA section
                        if (node.ChildNodes.Count == 0)
                        {
                            return String.Empty;
                        }
                        var cdataSection = node.FirstChild as XmlCDataSection;
                        return cdataSection != null ? cdataSection.Value : String.Empty;
                    }
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// Escapes the name first, then looks in three places in turn: an attribute on curNode, a
        /// parameter child (which may move the value into an attribute), and a child element named
        /// valueName whose first child is CDATA. An empty string means no value was found.
        /// </summary>
        internal static string GetStringValue(XmlNode curNode, string valueNameArg, XmlDocument manager)
        {
            string valueName = SpecialCharactersConverter.Normal2EscapeChars(valueNameArg);
            if (curNode.Attributes != null)
            {
                var vParm = curNode.Attributes.GetNamedItem(valueName);
                if (vParm != null)
                {
                    return vParm.Value;
                }
            }

            string val2 = GetValueFromParameterNode(curNode, valueName, manager);
            // An empty parameter value counts as absent, so the lookup goes on to the
            // child-element form.
            if (!String.IsNullOrEmpty(val2))
            {
                return val2;
            }

            var valueChildNode = curNode.SelectSingleNode(valueName);
            if (valueChildNode == null)
            {
                return String.Empty;
            }
            var child = valueChildNode.FirstChild;
            if (child != null && child.NodeType == XmlNodeType.CDATA)
            {
                return child.Value;
            }

            return String.Empty;
        }

        /// <summary>
        /// Returns 0 and the converted value on success. It returns -1 with undefValue when the
        /// name is empty, the node has no attributes, no value is found, or convert throws. For
        /// example, "42" with int.Parse gives 42 and 0, while "abc" gives undefValue and -1. Unlike
        /// GetStringValue, valueName is used as given without escaping, and the child-element form
        /// is not read.
        /// </summary>
        internal static int GetValueFromStr<T>(XmlDocument document, XmlNode node, string valueName, out T resVal, T undefValue, Converter<string, T> convert)
        {
            if (String.IsNullOrEmpty(valueName))
            {
                resVal = undefValue;
                return -1;
            }

            string strVal = String.Empty;
            if (node.Attributes != null)
            {
                var vParm = node.Attributes.GetNamedItem(valueName);
                strVal = vParm != null ? vParm.Value : GetValueFromParameterNode(node, valueName, document);
            }


            if (!String.IsNullOrEmpty(strVal))
            {
                try
                {
                    resVal = convert(strVal);
                    return 0;
                }
                catch (Exception)
                {
                    resVal = undefValue;
                    return -1;
                }
            }
            resVal = undefValue;
            return -1;
        }
    }
}
