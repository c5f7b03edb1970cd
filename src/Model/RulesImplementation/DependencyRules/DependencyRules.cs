using System.Collections;
using System.Xml;
using CalraVia.Core.Validation.ProjectsValidity;
using CalraVia.SVM.Parser;
using CalraVia.SVM.Utility;

namespace CalraVia.SVM.Model.RulesImplementation.DependencyRules
{
    /// <summary>
    /// Reports the slave leaf once when the master leaf's presence is masterPresent and the slave
    /// leaf's is slavePresent.
    /// </summary>
    internal abstract class DependencyRuleBase : Rule
    {
        private readonly NodesIdentifier _master;
        private readonly NodesIdentifier _slave;
        private readonly bool _masterPresent;
        private readonly bool _slavePresent;

        internal DependencyRuleBase(XmlNode n, RuleType type, bool masterPresent, bool slavePresent) : base(n, type)
        {
            _master = RuleParser.ParseNodeIdentifier(GetMandatorySubnode(n, "masterLeaf"));
            _slave = RuleParser.ParseNodeIdentifier(GetMandatorySubnode(n, "slaveLeaf"));
            _masterPresent = masterPresent;
            _slavePresent = slavePresent;
        }

        /// <summary>
        /// The finding has no item id; its path is the slave's first node when the slave is there.
        /// </summary>
        internal override ProjectValidity Validate(XmlDocument doc, Hashtable htLeafDescription)
        {
            var pv = new ProjectValidity();
            XmlNode slaveNode;
            if (ExistLeaf(doc, _master.GetWrongLeaf(), out _) != _masterPresent || ExistLeaf(doc, _slave.GetWrongLeaf(), out slaveNode) != _slavePresent)
                return pv;
            pv.Add(CreateValidityItem(_slave, null, slaveNode == null ? null : SVMUtility.GetAbsolutePath(slaveNode),
                GetLeafDescription(htLeafDescription, GetWrongLeaf(_slave)), GetLeafDescription(htLeafDescription, _master.GetWrongLeaf())));
            return pv;
        }
    }

    /// <summary>
    /// The master leaf is there and the slave leaf is missing.
    /// </summary>
    internal class DependencyRule : DependencyRuleBase
    {
        internal DependencyRule(XmlNode n) : base(n, RuleType.Dependency, true, false) { }
    }

    /// <summary>
    /// The master leaf and the slave leaf are both there.
    /// </summary>
    internal class ConflictRule : DependencyRuleBase
    {
        internal ConflictRule(XmlNode n) : base(n, RuleType.Conflict, true, true) { }
    }

    /// <summary>
    /// The master leaf and the slave leaf are both missing.
    /// </summary>
    internal class InverseDependencyRule : DependencyRuleBase
    {
        internal InverseDependencyRule(XmlNode n) : base(n, RuleType.InverseDependency, false, false) { }
    }

    /// <summary>
    /// The master leaf is missing and the slave leaf is there.
    /// </summary>
    internal class InverseConflictRule : DependencyRuleBase
    {
        internal InverseConflictRule(XmlNode n) : base(n, RuleType.InverseConflict, false, true) { }
    }
}
