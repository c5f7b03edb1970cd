using System.Xml;

namespace CalraVia.SVM.Model.RulesImplementation.ValueDependencyRules
{
    /// <summary>
    /// Reports a master item with masterLeafValue whose slave does not have slaveLeafValue.
    /// </summary>
    internal class ValueDependecyRule : ValueDependencyRuleBase
    {
        internal ValueDependecyRule(XmlNode n) : base(n, RuleType.ValueDependency) { }

        protected override bool Check(bool existValue)
        {
            return existValue;
        }
    }

    /// <summary>
    /// Reports a master item with masterLeafValue whose slave has slaveLeafValue.
    /// </summary>
    internal class ValueConflictRule : ValueDependencyRuleBase
    {
        internal ValueConflictRule(XmlNode n) : base(n, RuleType.ValueConflict) { }

        protected override bool Check(bool existValue)
        {
            return !existValue;
        }
    }
}
