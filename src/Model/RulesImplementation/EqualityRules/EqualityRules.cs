using System.Collections;
using System.Xml;
using CalraVia.Core.Validation.ProjectsValidity;
using CalraVia.SVM.Parser;
using CalraVia.SVM.Utility;

namespace CalraVia.SVM.Model.RulesImplementation.EqualityRules
{
    /// <summary>
    /// Reports each value of the leaf that differs from the "value" subnode (equality) or equals it
    /// (inequality); the message arguments are the leaf description, the value found and the value.
    /// </summary>
    internal abstract class EqualityRuleBase : Rule
    {
        private readonly NodesIdentifier _leaf;
        private readonly string _value;
        private readonly bool _reportEqual;

        protected EqualityRuleBase(XmlNode n, RuleType type, bool reportEqual) : base(n, type)
        {
            _leaf = RuleParser.ParseNodeIdentifier(GetMandatorySubnode(n, "leaf"));
            _value = GetMandatorySubnode(n, "value").InnerText;
            _reportEqual = reportEqual;
        }

        internal override ProjectValidity Validate(XmlDocument doc, Hashtable htLeafDescription)
        {
            return ReportWrongValues(doc, htLeafDescription, _leaf, v => (v == _value) == _reportEqual, _value);
        }
    }

    internal class EqualityRule : EqualityRuleBase
    {
        internal EqualityRule(XmlNode n) : base(n, RuleType.Equality, false) { }
    }

    internal class InequalityRule : EqualityRuleBase
    {
        internal InequalityRule(XmlNode n) : base(n, RuleType.Inequality, true) { }
    }
}
