/*
 * Reads rule XML nodes into the objects that rules work with: a Severity from text, a
 * NodesIdentifier that says where a rule's values sit, and a ControlNode that holds a condition.
 * Every attribute read goes through GetAttribute, which gives null for an absent attribute, so
 * each caller chooses whether to apply a default with ?? or keep the null. ParseNodeIdentifier is
 * the only method here that throws.
 */
using System.Xml;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation.ProjectsValidity;
using CalraVia.SVM.Utility;

namespace CalraVia.SVM.Parser
{
    /// <summary>
    /// Reads the parts of a rule node: its severity, its leaves and its control leaf.
    /// </summary>
    internal static class RuleParser
    {
        private const string _dataSourceAttributeName = "dataSource";
        private const string _itemAttributeName = "item";
        private const string _leafAttributeName = "leaf";
        private const string _idTypeAttributeName = "idType";
        private const string _idAttributeName = "id";
        /// <summary>
        /// The defaults describe items named "item" that are told apart by their attribute "id".
        /// </summary>
        private const string _defaultItem = "item";
        private const string _defaultIdType = "attribute";
        private const string _defaultId = "id";

        /// <summary>
        /// "error" or "warning", in any case; anything else gives NoSeverity.
        /// </summary>
        internal static Severity ParseSeverity(string severity)
        {
            // Trim and ToLowerInvariant make " Error " and "WARNING" match. A null severity throws
            // here, because Trim is called on it.
            switch (severity.Trim().ToLowerInvariant())
            {
                case "error":
                    return Severity.Error;
                case "warning":
                    return Severity.Warning;
            }
            return Severity.NoSeverity;
        }

        /// <summary>
        /// The leaf attribute is mandatory: without it, a node named masterLeaf throws "The
        /// attribute leaf is mandatory for masterLeaf". A missing dataSource stays null, which
        /// turns the identifier into an absolute leaf: GetWrongLeaf then returns Leaf alone, and
        /// RetrieveValues runs Leaf against the whole document. Id falls back to idType "attribute"
        /// and id "id".
        /// </summary>
        internal static NodesIdentifier ParseNodeIdentifier(XmlNode node)
        {
            var leaf = GetAttribute(node, _leafAttributeName);
            if (leaf == null)
                throw new BTException(string.Format("The attribute {0} is mandatory for {1}", _leafAttributeName, node.Name));
            return new NodesIdentifier
            {
                DataSource = GetAttribute(node, _dataSourceAttributeName),
                Item = GetAttribute(node, _itemAttributeName) ?? _defaultItem,
                Leaf = leaf,
                Id = new AdditionalInfo(AdditionalInfo.TypeParser(GetAttribute(node, _idTypeAttributeName) ?? _defaultIdType),
                                        GetAttribute(node, _idAttributeName) ?? _defaultId)
            };
        }

        /// <summary>
        /// Only the attributes present are set; the others keep ControlNode's defaults.
        /// </summary>
        internal static ControlNode ParseControlNode(XmlNode node)
        {
            var controlNode = new ControlNode();
            controlNode.DataSource = GetAttribute(node, _dataSourceAttributeName);
            // Only Item and Mode fall back to the values the constructor gave. DataSource, Leaf
            // and the other properties are assigned the attribute text, or null when it is absent.
            controlNode.Item = GetAttribute(node, _itemAttributeName) ?? controlNode.Item;
            controlNode.Leaf = GetAttribute(node, _leafAttributeName);
            controlNode.Attribute = GetAttribute(node, "attribute");
            controlNode.Mode = GetAttribute(node, "mode") ?? controlNode.Mode;
            controlNode.Operator = GetAttribute(node, "operator");
            controlNode.Compare = GetAttribute(node, "compare");
            controlNode.Value = GetAttribute(node, "value");
            return controlNode;
        }

        private static string GetAttribute(XmlNode node, string name)
        {
            // An absent attribute gives null rather than an empty string, so the ?? defaults in
            // the callers take effect.
            var attribute = node.Attributes[name];
            return attribute == null ? null : attribute.Value;
        }
    }
}
