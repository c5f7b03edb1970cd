/*
 * Two thin rule types over ConditionedDynamicValueRule that differ only in the rule type and the
 * comparison they pass on. The conflict rule flags target values equal to their source, and the
 * dependency rule flags target values that differ. Unless the second dependency constructor
 * supplies other names, both use the masterLeaf, slaveLeaf and controlLeaf subnodes.
 */
using System.Xml;
using CalraVia.SVM.Model.RulesImplementation.ValueDependencyRules.DynamicValueDependencyRules;

namespace CalraVia.SVM.Model.RulesImplementation.ValueDependencyRules.ConditionedDynamicValueDependencyRules
{
    internal sealed class ConditionedDynamicValueConflictRule : ConditionedDynamicValueRule
	{
		internal ConditionedDynamicValueConflictRule(XmlNode n)
			: base(n, RuleType.ConditionedDynamicValueConflict, DynamicValueRuleType.DynamicValueConflict)
		{
		}
	}

    internal sealed class ConditionedDynamicValueDependencyRule : ConditionedDynamicValueRule
    {
        internal ConditionedDynamicValueDependencyRule(XmlNode n)
            : base(n, RuleType.ConditionedDynamicValueDependency, DynamicValueRuleType.DynamicValueDependency)
        {
        }

        /// <summary>
        /// Lets a caller choose the three subnode names and the reported rule type while keeping
        /// the dependency comparison.
        /// </summary>
        internal ConditionedDynamicValueDependencyRule(XmlNode n, string masterLeaf, string slaveLeaf, string controlLeaf, RuleType rType)
            : base(n, rType, DynamicValueRuleType.DynamicValueDependency,  masterLeaf, slaveLeaf, controlLeaf)
        {
        }
    }
}
