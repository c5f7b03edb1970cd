using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CalraVia.SVM.Model.RulesImplementation.CustomRules;

namespace CalraVia.SVM.Model.RulesImplementation.AddressOverlap
{
    /// <summary>
    /// Reports each address whose subnet overlaps another item's: (a1 &amp; m1 &amp; m2) == (a2 &amp; m1 &amp; m2).
    /// </summary>
    internal class AddressOverlapRule : AddressMaskRule
    {
        internal AddressOverlapRule(XmlNode n) : base(n, RuleType.AddressesOverlap) { }

        protected override string FindConflict(MaskedAddress address, List<MaskedAddress> all)
        {
            uint mask = address.Mask;
            var other = all.FirstOrDefault(o => o != address && (address.Address & mask & o.Mask) == (o.Address & mask & o.Mask));
            return other?.Info.Value;
        }
    }
}
