/*
 * Describes where an extra piece of information sits on an XML node, either as a named attribute
 * or as a named subnode, and reads it from a given node.
 */
using System.Xml;
using CalraVia.Core.Exceptions;
using CalraVia.SVM.Localization;

namespace CalraVia.SVM.Utility
{
    internal class AdditionalInfo
    {
        #region Constants
        private const string _attribute = "attribute";
        private const string _subnode = "subnode";
        private const string _id = "id";
        #endregion

        /// <summary>
        /// With no arguments the info is read from the id attribute.
        /// </summary>
        internal AdditionalInfo()
        {
            InfoType = AdditionalInfoType.Attribute;
            ElementName = _id;
        }

        internal AdditionalInfo(AdditionalInfoType infoType, string elementName)
        {
            InfoType = infoType;
            ElementName = elementName;
        }

        internal AdditionalInfoType InfoType
        {
            get;
            set;
        }

        internal string ElementName
        {
            get;
            set;
        }

        internal static AdditionalInfoType TypeParser(string s)
        {
            // Matching ignores case and surrounding spaces, so " SubNode " parses as SubNode; any
            // other text raises a localized BTException.
            switch (s.ToLowerInvariant().Trim())
            {
                case _attribute:
                    return AdditionalInfoType.Attribute;
                case _subnode:
                    return AdditionalInfoType.SubNode;
            }
            throw new BTException(Localize.GetString("err.AdditionalInfoTypeNotValid", s));
        }

        internal string GetValue(XmlNode n)
        {
            switch (InfoType)
            {
                case AdditionalInfoType.Attribute:
                    return n.Attributes[ElementName].Value;
                case AdditionalInfoType.SubNode:
                    // The subnode's inner XML is returned, so markup inside it is kept rather than
                    // reduced to text.
                    return n.SelectSingleNode(ElementName).InnerXml;
            }
            // Reached only for an InfoType outside the two handled values.
            return null;
        }
    }
}
