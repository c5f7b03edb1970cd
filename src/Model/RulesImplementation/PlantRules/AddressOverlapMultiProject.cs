using System.Collections;
using System.Linq;
using System.Xml;
using CalraVia.Core.Validation.ProjectsValidity;
using CalraVia.SVM.Parser;
using CalraVia.SVM.Utility;

namespace CalraVia.SVM.Model.RulesImplementation.PlantRules
{
    /// <summary>
    /// Reports once each address (skipping those that do not parse) that two different projects use,
    /// at its first occurrence; the items of addressLeaf are the projects, their id the project id.
    /// Message args: address, project id, other project id.
    /// </summary>
    internal class AddressOverlapMultiProject : Rule
    {
        private readonly NodesIdentifier _address;

        internal AddressOverlapMultiProject(XmlNode n) : base(n, RuleType.AddressesOverlapMultiProject)
        {
            _address = RuleParser.ParseNodeIdentifier(GetMandatorySubnode(n, "addressLeaf"));
        }

        internal override ProjectValidity Validate(XmlDocument doc, Hashtable htLeafDescription)
        {
            var pv = new ProjectValidity();
            var groups = SVMUtility.RetrieveValues(doc, _address)
                .Select(info => new { Info = info, Ok = SVMUtility.TryParseIPv4(info.Value, out uint a), Address = a })
                .Where(x => x.Ok)
                .GroupBy(x => x.Address, x => x.Info);
            foreach (var group in groups)
            {
                var first = group.First();
                var other = group.FirstOrDefault(info => info.Id != first.Id);
                if (other != null)
                    pv.Add(CreateValidityItem(_address, first.Id, first.XPath, first.Value, first.Id, other.Id));
            }
            return pv;
        }
    }
}
