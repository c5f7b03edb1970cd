using System.Xml;

namespace CalraVia.SVM.Model.RulesImplementation.ValueDependencyRules.DynamicValueDependencyRules
{
    /// <summary>
    /// A dynamic value rule that always uses the conflict comparison.
    /// </summary>
    internal class DynamicValueConflictRule : DynamicValueRule
    {
        internal DynamicValueConflictRule(XmlNode n) : base(n, RuleType.DynamicValueConflict, DynamicValueRuleType.DynamicValueConflict)
        {
        }
    }
}
