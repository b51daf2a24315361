/*
 * Renders a hierarchical parameter storage tree as indented XML-style text. Stg2XML writes one
 * element per storage, with one attribute for each non-empty value, and passes the storage to
 * SubStgs2XML. SubStgs2XML calls Stg2XML again for each child, two spaces deeper, so the two
 * methods recurse until a storage has no children.
 */
using System;
using System.Text;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility.StructuredStorage
{
    public class HierarchicalParameterUtils
    {
        public static string Stg2XML(IHierarchicalParameterStg stg, string indent = "")
        {
            if (stg == null)
            {
                return "";
            }

            var sb = new StringBuilder();
            // The cast throws InvalidCastException for a storage that does not also implement
            // IHierarchicalParameterStgForCom.
            var stgName = ((IHierarchicalParameterStgForCom)stg).NameOfCurrentStg;
            // The element name is the storage name cut at its first underscore, so "Axis_2"
            // becomes "Axis". A name that starts with an underscore becomes empty, and that
            // storage is dropped together with its whole subtree.
            var p = stgName.IndexOf("_", StringComparison.Ordinal);
            if (p >= 0)
            {
                stgName = stgName.Substring(0, p);
            }

            if (string.IsNullOrEmpty(stgName))
            {
                return "";
            }
            sb.AppendFormat("{0}<{1}", indent, stgName);

            foreach (var kn in stg.GetValues())
            {
                string sv = stg.GetValue(kn, string.Empty);
                if (!string.IsNullOrEmpty(sv))
                {
                    sb.AppendFormat(" {0}=\"{1}\"", kn, sv);
                }
            }

            var substg = SubStgs2XML(stg, indent + "  ");

            // A storage without children becomes a self-closing element. Otherwise its children go
            // on their own lines between an opening and a closing tag at the parent's indent.
            if (!string.IsNullOrEmpty(substg))
            {
                sb.AppendLine(">");
                sb.AppendLine(substg);
                sb.AppendFormat("{0}</{1}>", indent, stgName);
            }
            else
            {
                sb.Append(" />");
            };


            return sb.ToString();
        }


        public static string SubStgs2XML(IHierarchicalParameterStg stg, string indent = "")
        {
            var sb = new StringBuilder();
            var addNewLine = false;
            // Storages that implement the newer interface hand over their children directly. For
            // the others, child names are listed, passed through a HashSet so a repeated name is
            // rendered only once, and opened with Clone.
            if (stg is IHierarchicalParameterStg2 stg2)
            {
                foreach (var s in stg2.SubStorages)
                {
                    // Siblings are joined by a line break, and no break follows the last one, so
                    // the caller controls the line ending.
                    if (addNewLine)
                        sb.AppendLine("");
                    sb.Append(Stg2XML(s, indent));
                    addNewLine = true;
                }
            }
            else
            {
                foreach (var sStg in new System.Collections.Generic.HashSet<string>(stg.GetSubStgs()))
                {
                    var isStg = stg.Clone(sStg);
                    if (addNewLine)
                        sb.AppendLine("");
                    sb.Append(Stg2XML(isStg, indent));
                    addNewLine = true;
                }
            }

            return sb.ToString();
        }



    }
}
