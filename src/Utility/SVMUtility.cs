using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace CalraVia.SVM.Utility
{
    /// <summary>
    /// Reads the values that rules check out of a project document.
    /// </summary>
    internal static class SVMUtility
    {
        internal enum DynamicValidationInfosFilterType
        {
            CheckStringPresence
        }

        /// <summary>
        /// One entry per node of the leaf: with a DataSource, the leaf's nodes inside each item with
        /// that item's id; without, the nodes of the absolute leaf with a null id.
        /// </summary>
        internal static List<DynamicValidationInfos> RetrieveValues(XmlDocument doc, NodesIdentifier ni)
        {
            var values = new List<DynamicValidationInfos>();
            if (string.IsNullOrEmpty(ni.DataSource))
            {
                AddValues(values, doc.SelectNodes(ni.Leaf), null);
            }
            else
            {
                foreach (XmlNode item in doc.SelectNodes(string.Format("{0}/{1}", ni.DataSource, ni.Item)))
                    AddValues(values, item.SelectNodes(ni.Leaf), ni.Id.GetValue(item));
            }
            return values;
        }

        /// <summary>
        /// keepIfPresent keeps the values that contain s (false: those that don't); keepWholeValue
        /// false cuts a kept value to its part before s.
        /// </summary>
        internal static List<DynamicValidationInfos> RetrieveValues(XmlDocument doc, NodesIdentifier ni, DynamicValidationInfosFilterType filterType, string s, bool keepIfPresent, bool keepWholeValue)
        {
            var values = RetrieveValues(doc, ni).Where(info => info.Value.Contains(s) == keepIfPresent).ToList();
            if (!keepWholeValue)
            {
                foreach (var info in values.Where(info => info.Value.Contains(s)))
                    info.Value = info.Value.Substring(0, info.Value.IndexOf(s));
            }
            return values;
        }

        internal static string GetListDescription(List<DynamicValidationInfos> values)
        {
            return string.Join(", ", values.Select(info => info.Value));
        }

        /// <summary>
        /// The ids (attribute "id") of the items whose values, the texts of the control's leaf inside
        /// the item or its attribute when one is named, meet the control's condition.
        /// </summary>
        internal static List<string> RetrieveItemsToEvaluate(XmlDocument doc, ControlNode controlNode)
        {
            var ids = new List<string>();
            foreach (XmlNode item in doc.SelectNodes(controlNode.GetItemLeaf()))
            {
                var nodes = string.IsNullOrEmpty(controlNode.DataSource) ? new List<XmlNode> { item } : item.SelectNodes(controlNode.Leaf).Cast<XmlNode>().ToList();
                var values = nodes.Select(n => string.IsNullOrEmpty(controlNode.Attribute) ? n.InnerText : n.Attributes[controlNode.Attribute]?.Value).ToList();
                var id = item.Attributes["id"];
                if (id != null && controlNode.IsControlCondition(values))
                    ids.Add(id.Value);
            }
            return ids;
        }

        internal static List<DynamicValidationInfos> RetrieveValuesConditioned(XmlDocument doc, NodesIdentifier ni, List<string> ids)
        {
            return RetrieveValues(doc, ni).Where(info => ids.Contains(info.Id)).ToList();
        }

        /// <summary>
        /// Reads an IPv4 address or mask written as four dotted decimal bytes.
        /// </summary>
        internal static bool TryParseIPv4(string text, out uint address)
        {
            address = 0;
            var parts = (text ?? string.Empty).Split('.');
            if (parts.Length != 4)
                return false;
            foreach (var part in parts)
            {
                byte b;
                if (!byte.TryParse(part, NumberStyles.None, CultureInfo.InvariantCulture, out b))
                    return false;
                address = (address << 8) | b;
            }
            return true;
        }

        private static void AddValues(List<DynamicValidationInfos> values, XmlNodeList nodes, string id)
        {
            foreach (XmlNode node in nodes)
                values.Add(new DynamicValidationInfos(id, node.InnerText, GetAbsolutePath(node)));
        }

        /// <summary>
        /// The node's path from the root with the position of each element among its namesakes,
        /// such as /project[1]/devices[1]/device[2]/port[1] or .../device[2]/@port.
        /// </summary>
        internal static string GetAbsolutePath(XmlNode node)
        {
            var attribute = node as XmlAttribute;
            if (attribute != null)
                return GetAbsolutePath(attribute.OwnerElement) + "/@" + attribute.Name;
            if (node.NodeType != XmlNodeType.Element)
                return node.ParentNode == null ? string.Empty : GetAbsolutePath(node.ParentNode);
            int position = 1;
            for (var sibling = node.PreviousSibling; sibling != null; sibling = sibling.PreviousSibling)
            {
                if (sibling.NodeType == XmlNodeType.Element && sibling.Name == node.Name)
                    position++;
            }
            return string.Format("{0}/{1}[{2}]", GetAbsolutePath(node.ParentNode), node.Name, position);
        }
    }
}
