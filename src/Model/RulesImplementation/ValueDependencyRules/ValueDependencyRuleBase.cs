/*
 * A value dependency between two leaves. When a master item holds an expected value, Validate
 * looks for the slave item with the same Id holding another expected value. The constructor reads
 * the slave and master leaf identifiers and both expected values from subnodes. It throws a
 * BTException if a value subnode is missing or parsing fails. Validate filters master items by
 * their value, lets Check judge whether the slave match or its absence is acceptable, and reports
 * each rejected master item on the slave leaf.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation.ProjectsValidity;
using CalraVia.SVM.Localization;
using CalraVia.SVM.Model.Controls;
using CalraVia.SVM.Parser;
using CalraVia.SVM.Utility;

namespace CalraVia.SVM.Model.RulesImplementation.ValueDependencyRules
{
    internal class ValueDependencyRuleBase : Rule
    {
        private readonly NodesIdentifier _slave;
        private readonly NodesIdentifier _master;
        /// <summary>
        /// Expected values are kept as raw strings and compared exactly, with case significant.
        /// </summary>
        private readonly string _slaveLeafValue;
        private readonly string _masterLeafValue;

        /// <summary>
        /// Parse "SlaveLeaf", "MasterLeaf", "slaveLeafValue" and "masterLeafValue" node in order to get value
        /// </summary>
        /// <param name="node">the node to parse</param>
        /// <param name="rtype">type of rule </param>
        internal ValueDependencyRuleBase(XmlNode node, RuleType rtype)
            : base(node, rtype)
        {
            try
            {
                _slave = RuleParser.ParseNodeIdentifier(node.SelectSingleNode("slaveLeaf"));
                _master = RuleParser.ParseNodeIdentifier(node.SelectSingleNode("masterLeaf"));
                var slaveValueNode = node.SelectSingleNode("slaveLeafValue");
                if (slaveValueNode == null)
                    throw new BTException(string.Format("The subnode {0} is mandatory for {1} rule", "slaveLeafValue", rtype));
                var masterValueNode = node.SelectSingleNode("masterLeafValue");
                if (masterValueNode == null)
                    throw new BTException(string.Format("The subnode {0} is mandatory for {1} rule", "masterLeafValue", rtype));

                // InnerText is used, so an empty element yields an empty expected value rather
                // than an error.
                _slaveLeafValue = slaveValueNode.InnerText;
                _masterLeafValue = masterValueNode.InnerText;
            }
            catch (System.Exception e)
            {
                // Mandatory-subnode errors keep their own message; any other failure is wrapped
                // with the rule type.
                if (e is BTException)
                    throw e;

                throw new BTException(string.Format("Unable parsing {0} rule", rtype), e);
            }
        }

        /// <summary>
        /// Validate the comparison between two values
        /// </summary>
        internal override ProjectValidity Validate(XmlDocument doc, Hashtable htLeafDescription)
        {
            var pv = new ProjectValidity();
            var slaveValues = SVMUtility.RetrieveValues(doc, _slave);
            var masterValues = SVMUtility.RetrieveValues(doc, _master);

            foreach (var n in masterValues)
            {
                // Master items with any other value are ignored, so they never produce an error.
                if (n.Value.Equals(_masterLeafValue))
                {
                    // The slave is matched by the master item's Id. A master Id "7" with value "1"
                    // is satisfied by a slave ("7","on") when slaveLeafValue is "on".
                    var infoExist = ValueDependencyRuleBase.ExistInfoWithIDAndValue(slaveValues, n.Id, _slaveLeafValue);
                    if (!Check(infoExist))
                    {
                        var vi = new ValidityItem();
                        vi.Severity = GetSeverity();
                        
                        // The arguments do not depend on the item, so every error from this rule
                        // carries the same message text.
                        var args = GetErrorMessageArgs(htLeafDescription);
                        
                        vi.ItemValidityDescription = GetErrorMessage(args);
                        vi.Leaf = GetWrongLeaf(_slave);
                        vi.DataSource = GetWrongLeafDataSource(_slave);
                        vi.RelativeLeaf = GetWrongLeafLeaf(_slave);
                        vi.ItemId = n.Id;
                        // The path is the master item's path, although the leaf fields point at
                        // the slave.
                        vi.AbsolutePath = n.XPath;
                        pv.Add(vi);
                    }
                }
            }
            return pv;
        }

        /// <summary>
        /// Order is slave description, slave expected value, master description, master expected
        /// value; the message format relies on this order.
        /// </summary>
        protected string[] GetErrorMessageArgs(Hashtable htLeafDescription)
        {
            return new string[] { 
                        GetLeafDescription(htLeafDescription, _slave.GetWrongLeaf()), 
                        _slaveLeafValue, 
                        GetLeafDescription(htLeafDescription, _master.GetWrongLeaf()), 
                        _masterLeafValue
                };
        }
        private static bool ExistInfoWithIDAndValue(IEnumerable<DynamicValidationInfos> l,string id ,string value)
        {
            // A null Id means items cannot be paired, so any slave item with the expected value
            // counts.
            if (id == null)
            {
                var val = l.Where(info => info.Value.Equals(value));
                return (val.Count() > 0);
            }
            else
            {
                var val = l.Where(info => id.Equals(info.Id) && info.Value.Equals(value));
                return (val.Count() > 0);
            }
        }
        /// <summary>
        /// Receives whether the expected slave value was found and returns whether that is
        /// acceptable. This default returns true, so no item is reported unless a derived rule
        /// overrides it.
        /// </summary>
        protected virtual bool Check(bool existValue)
        {
            return true;
        }
    }
}
