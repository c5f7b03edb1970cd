using System.Collections;
using System.Xml;
using CalraVia.Core.Validation.ProjectsValidity;
using CalraVia.SVM.Parser;
using CalraVia.SVM.Utility;

namespace CalraVia.SVM.Model.RulesImplementation.ValueDependencyRules.DynamicValueDependencyRules
{
    /// <summary>
    /// Whether the slave values must be among the master values (dependency) or must not be
    /// (conflict).
    /// </summary>
    internal enum DynamicValueRuleType
    {
        DynamicValueDependency,
        DynamicValueConflict
    }

    /// <summary>
    /// Compares the values of a slave leaf (_target) with the values of a master leaf (_source).
    /// </summary>
    internal class DynamicValueRule : Rule
    {
        protected readonly NodesIdentifier _source;
        protected readonly NodesIdentifier _target;
        protected readonly DynamicValueRuleType dynamicValueRuleType;

        /// <summary>
        /// Uses the default subnode names "masterLeaf" and "slaveLeaf".
        /// </summary>
        internal DynamicValueRule(XmlNode n, RuleType rtype, DynamicValueRuleType dynRuleType)
            : this(n, rtype, dynRuleType, "masterLeaf", "slaveLeaf")
        {
        }

        internal DynamicValueRule(XmlNode n, RuleType rtype, DynamicValueRuleType dynRuleType, string masterLeaf, string slaveLeaf)
            : base(n, rtype)
        {
            dynamicValueRuleType = dynRuleType;
            _source = RuleParser.ParseNodeIdentifier(GetMandatorySubnode(n, masterLeaf));
            _target = RuleParser.ParseNodeIdentifier(GetMandatorySubnode(n, slaveLeaf));
        }

        /// <summary>
        /// Reports each slave value equal to no master value (dependency) or to one (conflict); the
        /// message arguments are the value, the slave description and the master values listed.
        /// </summary>
        internal override ProjectValidity Validate(XmlDocument doc, Hashtable htLeafDescription)
        {
            var pv = new ProjectValidity();
            var masterValues = SVMUtility.RetrieveValues(doc, _source);
            var slaveValues = SVMUtility.RetrieveValues(doc, _target);
            var wrongValues = DynamicValidationInfos.CompareList(masterValues, slaveValues, dynamicValueRuleType == DynamicValueRuleType.DynamicValueDependency);
            var masterDescription = SVMUtility.GetListDescription(masterValues);
            var slaveDescription = GetLeafDescription(htLeafDescription, GetWrongLeaf(_target));
            foreach (var info in wrongValues)
                pv.Add(CreateValidityItem(_target, info.Id, info.XPath, info.Value, slaveDescription, masterDescription));
            return pv;
        }
    }
}
