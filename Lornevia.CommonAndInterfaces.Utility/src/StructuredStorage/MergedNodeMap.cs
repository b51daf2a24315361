/*
 * Records which target XML node each source node was merged into, keeping one target per source,
 * and finds all the sources for a given target.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Lornevia.CommonAndInterfaces.Utility.StructuredStorage
{
  internal class MergedNodeMap
  {
    private readonly Dictionary<XmlNode, XmlNode> _map = new Dictionary<XmlNode, XmlNode>();

    /// <summary>
    /// Adding a source node that is already present replaces its previous target.
    /// </summary>
    internal bool AddMapping(XmlNode sourceNode, XmlNode targetNode)
    {
      if (_map.ContainsKey(sourceNode))
      {
        if (_map[sourceNode] == targetNode)
        {
          return true;
        }
      }

      _map[sourceNode] = targetNode;
      return true;
    }

    internal bool RemoveMapping(XmlNode node1)
    {
      return true;
    }

    internal List<XmlNode> GetMappedSourceNodes(XmlNode targetNode)
    {
      // Scans every entry and compares nodes by reference.
      return _map.Where(mapEntry => mapEntry.Value == targetNode).Select(mapEntry => mapEntry.Key).ToList();
    }
  }
}
