using System.Collections;
using System.Collections.Generic;
using System.Xml;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation.ProjectsValidity;
using CalraVia.SVM.Localization;
using CalraVia.SVM.Model.Controls;
using CalraVia.SVM.Parser;
using CalraVia.SVM.Utility;
using System.Xml.Linq;
using System;

namespace CalraVia.SVM.Model.RulesImplementation
{
    /// <summary>
    /// Base for all validation rules: reads severity, message key, an optional wrongLeaf and the
    /// preconditions from the rule node.
    /// </summary>
    internal abstract class Rule
    {
        private const string _svmXMLDefaultmessagesEquality = "SVM.Messages.Equality";
        private const string _svmXMLDefaultmessagesInequality = "SVM.Messages.Inequality";
        private const string _svmXMLDefaultmessagesInclusion = "SVM.Messages.Inclusion";
        private const string _svmXMLDefaultmessagesExclusion = "SVM.Messages.Exclusion";
        private const string _svmXMLDefaultmessagesMinimum = "SVM.Messages.Minimum";
        private const string _svmXMLDefaultmessagesMaximum = "SVM.Messages.Maximum";
        private const string _svmXMLDefaultmessagesMinimumwithvalue = "SVM.Messages.MinimumWithValue";
        private const string _svmXMLDefaultmessagesMaximumwithvalue = "SVM.Messages.MaximumWithValue";
        private const string _svmXMLDefaultmessagesDependency = "SVM.Messages.Dependency";
        private const string _svmXMLDefaultmessagesConflict = "SVM.Messages.Conflict";
        private const string _svmXMLDefaultmessagesInversedependency = "SVM.Messages.InverseDependency";
        private const string _svmXMLDefaultmessagesInverseconflict = "SVM.Messages.InverseConflict";
        private const string _svmXMLDefaultmessagesValuedependency = "SVM.Messages.ValueDependency";
        private const string _svmXMLDefaultmessagesDynamicvaluedependency = "SVM.Messages.DynamicValueDependency";
        private const string _svmXMLDefaultmessagesDynamicvalueconflict = "SVM.Messages.DynamicValueConflict";
        private const string _svmXMLDefaultmessagesDynamicminimumwithvalue = "SVM.Messages.DynamicMinimumWithValue";
        private const string _svmXMLDefaultmessagesDynamicmaximumwithvalue = "SVM.Messages.DynamicMaximumWithValue";
        private const string _svmXMLDefaultmessagesValueconflict = "SVM.Messages.ValueConflict";
        private const string _svmXMLDefaultmessagesExistonvalue = "SVM.Messages.ExistOnValue";
        private const string _svmXMLDefaultmessagesNotexistonvalue = "SVM.Messages.NotExistOnValue";
        private const string _svmXMLDefaultmessagesInrange = "SVM.Messages.InRange";
        private const string _svmXMLDefaultmessagesOutofrange = "SVM.Messages.OutOfRange";
        private const string _svmXMLDefaultmessagesComplexinrange = "SVM.Messages.ComplexInRange";
        private const string _svmXMLDefaultmessagesComplexoutofrange = "SVM.Messages.ComplexOutOfRange";
        private const string _svmXMLDefaultmessagesNetmask = "SVM.Messages.Netmask";
        private const string _svmXMLDefaultmessagesSubnetNetmask = "SVM.Messages.SubnetNetmask";
        private const string _svmXMLDefaultmessagesAddressOverlap = "SVM.Messages.AddressesOverlap";
		private const string _svmXMLDefaultmessagesMacAddress = "SVM.Messages.MacAddress";
        private const string _svmXMLDefaultmessagesPasswordOpen = "SVM.Messages.PasswordOpen";
		private const string _svmXMLDefaultmessagesAddressOverlapMultiPrj = "SVM.Messages.AddressOverlapMultiPrj";
        private const string _svmXMLDefaultmessagesConditionedDynamicvaluedependency = "SVM.Messages.ConditionedDynamicValueDependency";
        private const string _svmXMLDefaultmessagesConditionedDynamicvalueconflict = "SVM.Messages.ConditionedDynamicValueConflict";
        /// <summary>
        /// name of a rule attribute used to express its severity
        /// </summary>
        private const string _severityAttributeName = "severity";

        /// <summary>
        /// name of the attribute inside a rule node that specifies the messages key
        /// </summary>
        private const string _svmXMLAttrMessagekey = "messageKey";
        
        /// <summary>
        /// messages key for trying to localize the error message
        /// </summary>
        private string _messageKey;

        private const string _svmXMLSubNodeWrongleaf = "wrongLeaf";

        /// <summary>
        /// the rule severity
        /// </summary>
        private Severity _severity;

        /// <summary>
        /// the indication of the leaf that generates the exception, is present within some rule definitions;
        /// If it is not specified the right leaf will be used
        /// </summary>
        internal NodesIdentifier WrongLeaf;

        /// <summary>
        /// the rule type
        /// </summary>
        private readonly RuleType _type;

        internal RuleControls RuleControls { get; set; }

        /// <summary>
        /// this is an apriory method that validate the anomalies of a ProjectXml referring
        /// this rule;
        /// each derived-class knows what has to do by calling itself
        /// </summary>
        /// <param name="doc">the document to be validated</param>
        /// <param name="htLeafDescription"> </param>
        /// <returns></returns>
        internal abstract ProjectValidity Validate(XmlDocument doc, Hashtable htLeafDescription);

        /// <summary>
        /// default private constructor
        /// </summary>
        private Rule()
	    {
            _severity = Severity.NoSeverity;
            _type = RuleType.Unknown;
            _messageKey = string.Empty;
            WrongLeaf = null;
            RuleControls = null;
	    }

        /// <summary>
        /// builds a rule of the specified type; in case of exception during the
        /// initialization of the rule, a BTException will be thrown
        /// </summary>
        /// <param name="node">the XmlNode of the rule</param>
        /// <param name="ruleType"> </param>
        internal Rule(XmlNode node, RuleType ruleType) : this()
        {
	        _type = ruleType;
            // Checked after _type is set, so the error message names the intended rule type.
            if (node == null) throw new BTException(string.Format("Unable parsing rule {0}. The xmlNode is null", ruleType));
	        Init(node);
            // Preconditions are parsed after Init, so a bad severity fails before any control is
            // read.
            RuleControls = ControlParser.ParseControls(node);
        }

        /// <summary>
        /// method that initializes the rule, i.e. the severity and the wrongLeaf,
        /// by analyzing the attributes of its first XmlNode contained in the devModel file
        /// </summary>
        /// <param name="node">the rule xmlNode</param>
        private void Init(XmlNode node)
        {
            // Attribute names are case-sensitive in XmlNode.Attributes; "Severity" would not be
            // found and would default to warning.
            XmlAttribute severity= node.Attributes[_severityAttributeName];
            XmlAttribute messageKey = node.Attributes[_svmXMLAttrMessagekey];
            XmlNode wrongLeaf = node.SelectSingleNode(_svmXMLSubNodeWrongleaf);
            

            if (severity == null)
            {
                //if the severity is not specified then assume warning
                _severity = Severity.Warning;
            }
            else
            {//else parse it
                // A severity the parser cannot map throws instead of silently falling back to
                // warning.
                _severity = RuleParser.ParseSeverity(severity.Value);
                if (_severity == Severity.NoSeverity)
                    throw new BTException(string.Format(Localize.GetString("err.SeverityNotValid"), severity.Value));
            }

            //messages key
            _messageKey = messageKey != null ? messageKey.Value : GetMessageKeyFromType(_type);

            //if a sub node wrongleaf exists then create the corresponding object
            if (wrongLeaf != null)
                WrongLeaf = RuleParser.ParseNodeIdentifier(wrongLeaf);
        }

        /// <summary>
        /// returns the rule severity
        /// </summary>
        /// <returns>the read rule severity value</returns>
        protected Severity GetSeverity()
        {
            return _severity;
        }

        protected string GetErrorMessage(params string[] args)
        {
            // The key is resolved against the current device or caller resources first, so message
            // text can vary per device type.
            string localizedErrorMessage = Localize.GetString(_messageKey);
            try
            {
                // With no args, a message holding "{0}" throws FormatException, which is rethrown
                // listing the available arguments.
                return string.Format(localizedErrorMessage, args);
            }
            catch (System.FormatException fex)
            {
                string concatenatedArgs = string.Empty;
                if (args!=null)
                {
                    foreach (string arg in args)
                    {
                        // Joins the arguments with commas for the error text, e.g. "a", "b" gives
                        // "a,b".
                        concatenatedArgs = string.IsNullOrEmpty(concatenatedArgs) ? arg : concatenatedArgs + "," + arg;
                    }
                }
                throw new BTException(string.Empty,
                    string.Format("The localized message format \n'{0}'\n is not correct!" +
                                  "\nAvailable placeholders are {1}", localizedErrorMessage, concatenatedArgs), fex);
            }
            catch (System.Exception ex)
            {
                throw new BTException(string.Empty, "Unable to localize error message", ex);
            }
        }

        internal bool CheckIfCanBeApplied(XElement xml)
        {
            // True only if every control passes; it throws if RuleControls is null.
            return !RuleControls.GetControls.Exists(cnt => !cnt.Check(xml));
        }

        internal bool CheckIfCanBeApplied(XDocument prjXml)
        {
            return !RuleControls.GetControls.Exists(cnt => !cnt.Check(prjXml));
        }

        /// <summary>
        /// returns a boolean indicating whether the current rule is applicable on the PrjXml
        /// or not
        /// </summary>
        /// <param name="doc">the Xml Document</param>
        /// <param name="xpath">the xpath (or leaf)</param>
        /// <param name="node"> </param>
        /// <returns>whether the rule is applicable or not</returns>
        protected static bool ExistLeaf(XmlDocument doc, String xpath, out XmlNode node)
        {
            // An invalid XPath is treated as a missing leaf instead of an error.
            try
            {
                node = null;
                var nodeList = doc.SelectNodes(xpath);
                if (nodeList == null || nodeList.Count == 0) return false;
                // Only the first match is returned, even when the XPath selects several nodes.
                node = nodeList[0]; 
                return true;
            }
            catch
            {
                node = null;
                return false;
            }
        }

        /// <summary>
        /// sets the default messages key
        /// </summary>
        /// <returns></returns>
        private static string GetMessageKeyFromType(RuleType type)
        {
            switch (type)
            {
                case RuleType.ComplexInRange: return _svmXMLDefaultmessagesComplexinrange;
                case RuleType.ComplexOutOfRange: return _svmXMLDefaultmessagesComplexoutofrange;
                case RuleType.Conflict: return _svmXMLDefaultmessagesConflict;
                case RuleType.Dependency: return _svmXMLDefaultmessagesDependency;
                case RuleType.Equality: return _svmXMLDefaultmessagesEquality;
                case RuleType.Exclusion: return _svmXMLDefaultmessagesExclusion;
                case RuleType.ExistOnValue: return _svmXMLDefaultmessagesExistonvalue;
                case RuleType.Inclusion: return _svmXMLDefaultmessagesInclusion;
                case RuleType.Inequality: return _svmXMLDefaultmessagesInequality;
                case RuleType.InRange: return _svmXMLDefaultmessagesInrange;
                case RuleType.InverseConflict: return _svmXMLDefaultmessagesInverseconflict;
                case RuleType.InverseDependency: return _svmXMLDefaultmessagesInversedependency;
                case RuleType.MaximumWithValue: return _svmXMLDefaultmessagesMaximumwithvalue;
                case RuleType.Minimum: return _svmXMLDefaultmessagesMinimum;
                case RuleType.Maximum: return _svmXMLDefaultmessagesMaximum;
                case RuleType.MinimumWithValue: return _svmXMLDefaultmessagesMinimumwithvalue;
                case RuleType.NetMask: return _svmXMLDefaultmessagesNetmask;
                case RuleType.NotExistOnValue: return _svmXMLDefaultmessagesNotexistonvalue;
                case RuleType.OutOfRange: return _svmXMLDefaultmessagesOutofrange;
                case RuleType.ValueConflict: return _svmXMLDefaultmessagesValueconflict;
                case RuleType.ValueDependency: return _svmXMLDefaultmessagesValuedependency;
                case RuleType.DynamicValueConflict: return  _svmXMLDefaultmessagesDynamicvalueconflict;
                case RuleType.DynamicValueDependency: return _svmXMLDefaultmessagesDynamicvaluedependency;
                case RuleType.DynamicMaximumWithValue: return _svmXMLDefaultmessagesDynamicmaximumwithvalue;
                case RuleType.DynamicMinimumWithValue: return _svmXMLDefaultmessagesDynamicminimumwithvalue;
                // The address variant reuses the generic dynamic value dependency message key.
                case RuleType.DynamicValueDependencyForAddresses: return _svmXMLDefaultmessagesDynamicvaluedependency;
                case RuleType.SubnetMaskCheck: return _svmXMLDefaultmessagesSubnetNetmask;
                case RuleType.AddressesOverlap: return _svmXMLDefaultmessagesAddressOverlap;
                case RuleType.PasswordOpen: return _svmXMLDefaultmessagesPasswordOpen;
                case RuleType.MacAddress: return _svmXMLDefaultmessagesMacAddress;
                case RuleType.AddressesOverlapMultiProject:return  _svmXMLDefaultmessagesAddressOverlapMultiPrj;
                case RuleType.ConditionedDynamicValueConflict:return _svmXMLDefaultmessagesConditionedDynamicvalueconflict; 
                case RuleType.ConditionedDynamicValueDependency:return _svmXMLDefaultmessagesConditionedDynamicvaluedependency;
                // A rule type missing from this switch fails during construction with a
                // message-less exception.
                default: throw new System.Exception();
            }
        }

        protected static string GetLeafDescription(Hashtable ht, string leaf)
        {
            if (ht.ContainsKey(leaf))
            {
                // The description is the first entry of a List<string>; anything else, or an empty
                // list, falls back to the raw leaf text.
                List<string> v = ht[leaf] as List<string>;
                if (v != null && v.Count > 0) return v[0];
            }
            return leaf;
        }

        /// <summary>
        /// returns a dynamic bound
        /// </summary>
        /// <param name="infoId">unique identifier of the dynamic bound</param>
        /// <param name="boundValues">the list of boundvalues</param>
        /// <returns></returns>
        protected ulong GetBound(string infoId, List<DynamicValidationInfos> boundValues)
        {
            ulong bound;
            List<DynamicValidationInfos> listInfos = DynamicValidationInfos.GetValidationInfoById(infoId, boundValues);
            // No entry for infoId is accepted only when exactly one bound exists, which is then
            // used whatever its id.
            if (listInfos.Count == 0)
            {
                if (boundValues.Count != 1)
                {
                    throw new BTException(Localize.GetString("err.UnableRetrieveBounds"));
                }
                // Bounds must be non-negative integers up to ulong.MaxValue; "-1" or "3.5" throws.
                if (!ulong.TryParse(boundValues[0].Value, out bound))
                {
                    throw new BTException(string.Format(Localize.GetString("err.IntegerValueRequired"), boundValues[0].Value));
                }
                return bound;
            }
            // Duplicate ids are ambiguous and rejected.
            if (listInfos.Count > 1)
            {
                throw new BTException(Localize.GetString("err.UnableRetrieveBounds"));
            }
            if (!ulong.TryParse(listInfos[0].Value, out bound))
            {
                throw new BTException(string.Format(Localize.GetString("err.IntegerValueRequired"), listInfos[0].Value));
            }
            return bound;
        }

        protected string GetWrongLeaf(NodesIdentifier nodeIdent)
        {
            // A wrongLeaf set in the rule definition overrides the leaf that failed, for the
            // message and for the two lookups below.
            if (WrongLeaf == null)
                return nodeIdent.GetWrongLeaf();
            return WrongLeaf.GetWrongLeaf();
        }

        protected string GetWrongLeafDataSource(NodesIdentifier nodeIdentifier)
        {
            if (WrongLeaf != null)
                return WrongLeaf.DataSource;
            return  nodeIdentifier.DataSource;
        }

        protected string GetWrongLeafLeaf(NodesIdentifier nodeIdentifier)
        {
            if (WrongLeaf != null)
                return WrongLeaf.Leaf;
            return nodeIdentifier.Leaf;
        }

        /// <summary>
        /// returns the named subnode of the rule node; a missing one throws a BTException
        /// </summary>
        protected XmlNode GetMandatorySubnode(XmlNode node, string name)
        {
            XmlNode subnode = node.SelectSingleNode(name);
            if (subnode == null)
                throw new BTException(string.Format("The subnode {0} is mandatory for {1} rule", name, _type));
            return subnode;
        }

        /// <summary>
        /// builds a finding of this rule on the given leaf, its message formatted with args
        /// </summary>
        protected ValidityItem CreateValidityItem(NodesIdentifier leaf, string itemId, string absolutePath, params string[] args)
        {
            var vi = new ValidityItem();
            vi.Severity = GetSeverity();
            vi.ItemValidityDescription = GetErrorMessage(args);
            vi.Leaf = GetWrongLeaf(leaf);
            vi.DataSource = GetWrongLeafDataSource(leaf);
            vi.RelativeLeaf = GetWrongLeafLeaf(leaf);
            vi.ItemId = itemId;
            vi.AbsolutePath = absolutePath;
            return vi;
        }

        /// <summary>
        /// reports each value of the leaf that isWrong selects; the message arguments are the leaf
        /// description, the value found and then otherArgs
        /// </summary>
        protected ProjectValidity ReportWrongValues(XmlDocument doc, Hashtable htLeafDescription, NodesIdentifier leaf, Func<string, bool> isWrong, params string[] otherArgs)
        {
            var pv = new ProjectValidity();
            string description = GetLeafDescription(htLeafDescription, GetWrongLeaf(leaf));
            foreach (DynamicValidationInfos info in SVMUtility.RetrieveValues(doc, leaf))
            {
                if (!isWrong(info.Value))
                    continue;
                var args = new List<string> { description, info.Value };
                args.AddRange(otherArgs);
                pv.Add(CreateValidityItem(leaf, info.Id, info.XPath, args.ToArray()));
            }
            return pv;
        }
    }
}
