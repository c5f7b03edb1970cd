using System.Collections;
using System.Linq;
using System.Xml;
using CalraVia.Core.Validation.ProjectsValidity;
using CalraVia.SVM.Parser;
using CalraVia.SVM.Utility;

namespace CalraVia.SVM.Model.RulesImplementation.ExistOnValueRules
{
    /// <summary>
    /// Per master value equal to masterLeafValue, reports the slave leaf when a slave value with the
    /// master's id (any id when it has none) exists as reportIfExists says.
    /// </summary>
    internal abstract class ExistOnValueRuleBase : Rule
    {
        private readonly NodesIdentifier _master;
        private readonly NodesIdentifier _slave;
        private readonly string _masterLeafValue;
        private readonly bool _reportIfExists;

        internal ExistOnValueRuleBase(XmlNode n, RuleType type, bool reportIfExists) : base(n, type)
        {
            _master = RuleParser.ParseNodeIdentifier(GetMandatorySubnode(n, "masterLeaf"));
            _masterLeafValue = GetMandatorySubnode(n, "masterLeafValue").InnerText;
            _slave = RuleParser.ParseNodeIdentifier(GetMandatorySubnode(n, "slaveLeaf"));
            _reportIfExists = reportIfExists;
        }

        /// <summary>
        /// Each finding has the master's id and path.
        /// </summary>
        internal override ProjectValidity Validate(XmlDocument doc, Hashtable htLeafDescription)
        {
            var pv = new ProjectValidity();
            var slaves = SVMUtility.RetrieveValues(doc, _slave);
            string slaveDescription = GetLeafDescription(htLeafDescription, GetWrongLeaf(_slave));
            string masterDescription = GetLeafDescription(htLeafDescription, _master.GetWrongLeaf());
            foreach (var master in SVMUtility.RetrieveValues(doc, _master).Where(info => info.Value == _masterLeafValue))
            {
                if (slaves.Any(info => master.Id == null || master.Id == info.Id) == _reportIfExists)
                    pv.Add(CreateValidityItem(_slave, master.Id, master.XPath, slaveDescription, masterDescription, _masterLeafValue));
            }
            return pv;
        }
    }

    /// <summary>
    /// The slave must exist when the master has masterLeafValue.
    /// </summary>
    internal class ExistOnValueRule : ExistOnValueRuleBase
    {
        internal ExistOnValueRule(XmlNode n) : base(n, RuleType.ExistOnValue, false) { }
    }

    /// <summary>
    /// The slave must not exist when the master has masterLeafValue.
    /// </summary>
    internal class NotExistOnValueRule : ExistOnValueRuleBase
    {
        internal NotExistOnValueRule(XmlNode n) : base(n, RuleType.NotExistOnValue, true) { }
    }
}
