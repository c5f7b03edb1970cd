using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using CalraVia.Core.Validation.ProjectsValidity;
using CalraVia.SVM.Parser;
using CalraVia.SVM.Utility;

namespace CalraVia.SVM.Model.RulesImplementation.CustomRules
{
    /// <summary>
    /// Reports each value of the subnode "leaf" that IsWrong selects; message args: description, found.
    /// </summary>
    internal abstract class WrongValueRule : Rule
    {
        private readonly NodesIdentifier _leaf;

        protected WrongValueRule(XmlNode n, RuleType ruleType) : base(n, ruleType)
        {
            _leaf = RuleParser.ParseNodeIdentifier(GetMandatorySubnode(n, "leaf"));
        }

        protected abstract bool IsWrong(string value);

        internal override ProjectValidity Validate(XmlDocument doc, Hashtable htLeafDescription)
        {
            return ReportWrongValues(doc, htLeafDescription, _leaf, IsWrong);
        }
    }

    /// <summary>
    /// Reports each value that is not four dotted bytes of ones then zeros.
    /// </summary>
    internal class NetmaskRule : WrongValueRule
    {
        internal NetmaskRule(XmlNode n) : base(n, RuleType.NetMask) { }

        /// <summary>
        /// Reads a netmask: an IPv4 address whose bits are ones then zeros.
        /// </summary>
        internal static bool TryParseNetmask(string text, out uint mask)
        {
            return SVMUtility.TryParseIPv4(text, out mask) && (~mask & unchecked(~mask + 1)) == 0;
        }

        protected override bool IsWrong(string value)
        {
            return !TryParseNetmask(value, out _);
        }
    }

    /// <summary>
    /// Reports each empty password.
    /// </summary>
    internal class PasswordOpenRule : WrongValueRule
    {
        internal PasswordOpenRule(XmlNode n) : base(n, RuleType.PasswordOpen) { }

        protected override bool IsWrong(string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }

    /// <summary>
    /// Reports each value that is not six hex pairs split by one separator, ':' or '-'.
    /// </summary>
    internal class MacAddressRule : WrongValueRule
    {
        private static readonly Regex _mac = new Regex("^[0-9A-Fa-f]{2}([:-])[0-9A-Fa-f]{2}(\\1[0-9A-Fa-f]{2}){4}$");

        internal MacAddressRule(XmlNode n) : base(n, RuleType.MacAddress) { }

        protected override bool IsWrong(string value)
        {
            return !_mac.IsMatch(value);
        }
    }

    /// <summary>
    /// An address of addressLeaf with the netmask of netmaskLeaf that has its item id.
    /// </summary>
    internal sealed class MaskedAddress
    {
        internal DynamicValidationInfos Info;
        internal string MaskText;
        internal uint Address;
        internal uint Mask;
    }

    /// <summary>
    /// Pairs addressLeaf and netmaskLeaf by item id and reports each address that FindConflict selects;
    /// message args: address, FindConflict's text, address description. An address or a mask that
    /// does not parse (the netmask rule reports bad masks), and an item without a single mask, are skipped.
    /// </summary>
    internal abstract class AddressMaskRule : Rule
    {
        private readonly NodesIdentifier _address;
        private readonly NodesIdentifier _netmask;

        protected AddressMaskRule(XmlNode n, RuleType ruleType) : base(n, ruleType)
        {
            _address = RuleParser.ParseNodeIdentifier(GetMandatorySubnode(n, "addressLeaf"));
            _netmask = RuleParser.ParseNodeIdentifier(GetMandatorySubnode(n, "netmaskLeaf"));
        }

        /// <summary>
        /// The second message argument when the address is wrong, else null.
        /// </summary>
        protected abstract string FindConflict(MaskedAddress address, List<MaskedAddress> all);

        internal override ProjectValidity Validate(XmlDocument doc, Hashtable htLeafDescription)
        {
            var pv = new ProjectValidity();
            var masks = SVMUtility.RetrieveValues(doc, _netmask);
            var all = new List<MaskedAddress>();
            foreach (var info in SVMUtility.RetrieveValues(doc, _address))
            {
                var mask = DynamicValidationInfos.GetSingleValidationInfoById(info.Id, masks);
                if (mask != null && SVMUtility.TryParseIPv4(info.Value, out uint a) && NetmaskRule.TryParseNetmask(mask.Value, out uint m))
                    all.Add(new MaskedAddress { Info = info, MaskText = mask.Value, Address = a, Mask = m });
            }
            string description = GetLeafDescription(htLeafDescription, GetWrongLeaf(_address));
            foreach (var address in all)
            {
                string conflict = FindConflict(address, all);
                if (conflict != null)
                    pv.Add(CreateValidityItem(_address, address.Info.Id, address.Info.XPath, address.Info.Value, conflict, description));
            }
            return pv;
        }
    }

    /// <summary>
    /// Reports each address whose host part (address and not mask) is all zeros or all ones.
    /// </summary>
    internal class SubnetMaskCheckRule : AddressMaskRule
    {
        internal SubnetMaskCheckRule(XmlNode n) : base(n, RuleType.SubnetMaskCheck) { }

        protected override string FindConflict(MaskedAddress address, List<MaskedAddress> all)
        {
            uint host = address.Address & ~address.Mask;
            return host == 0 || host == ~address.Mask ? address.MaskText : null;
        }
    }
}
