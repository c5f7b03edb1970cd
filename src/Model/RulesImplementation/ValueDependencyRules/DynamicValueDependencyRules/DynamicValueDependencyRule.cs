/*
 * Dynamic value rules that compare the values found under one leaf with those under another. The
 * general dependency rule fixes its dynamic type to dependency and inherits its validation. The
 * addresses variant passes interfacesLeaf and addressesLeaf as its master and slave subnode names
 * and overrides Validate. That Validate keeps the addresses whose value matches no interface
 * (dependency) or some interface (conflict). It reports each as a ValidityItem whose message lists
 * every interface.
 */
using System.Xml;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation.ProjectsValidity;
using CalraVia.SVM.Localization;
using CalraVia.SVM.Model.RulesImplementation.ValueDependencyRules;
using CalraVia.SVM.Utility;
using System.Collections.Generic;

namespace CalraVia.SVM.Model.RulesImplementation.ValueDependencyRules.DynamicValueDependencyRules
{
    internal class DynamicValueDependencyRule : DynamicValueRule
    {
        internal DynamicValueDependencyRule(XmlNode n) : base(n, RuleType.DynamicValueDependency, DynamicValueRuleType.DynamicValueDependency)
        {
        }

        /// <summary>
        /// Lets a derived rule supply its own subnode names and rule type; the dynamic type stays
        /// dependency.
        /// </summary>
        internal DynamicValueDependencyRule(XmlNode n, string masterLeaf, string slaveLeaf, RuleType rType) : base(n, rType, DynamicValueRuleType.DynamicValueDependency, masterLeaf, slaveLeaf)
        {
        }
    }

    internal sealed class DynamicValueDependencyForAddressesRule : DynamicValueDependencyRule
    {
        private const string _slaveLeaf = "addressesLeaf";
        private const string _masterLeaf = "interfacesLeaf";

        internal DynamicValueDependencyForAddressesRule(XmlNode n)
            :
            base(n, _masterLeaf, _slaveLeaf, RuleType.DynamicValueDependencyForAddresses)
        {
        }

        /// <summary>
        /// Validate the comparison between two values
        /// </summary>
        internal override ProjectValidity Validate(XmlDocument doc, System.Collections.Hashtable htLeafDescription)
        {
            var pv = new ProjectValidity();

            var interfaces = SVMUtility.RetrieveValues(doc, _source);
            // Only the target side is retrieved with the extra filter arguments; interface values
            // are taken unfiltered.
            var addressesConfiguredOnBus = SVMUtility.RetrieveValues(doc, _target, SVMUtility.DynamicValidationInfosFilterType.CheckStringPresence, "#", true, false);

            List<DynamicValidationInfos> result = null;
            // Through its constructor chain this rule is created with DynamicValueDependency, so
            // the except branch is the one this class takes.
            switch (dynamicValueRuleType)
            {
                case DynamicValueRuleType.DynamicValueConflict:
                    // Conflict keeps the addresses whose value equals some interface value.
                    result = DynamicValidationInfos.CompareList(interfaces, addressesConfiguredOnBus, false);
                    break;
                case DynamicValueRuleType.DynamicValueDependency:
                    // Dependency keeps the addresses whose value equals no interface value. With
                    // interfaces {"eth0"} and addresses {"eth0","eth1"}, only "eth1" is reported.
                    result = DynamicValidationInfos.CompareList(interfaces, addressesConfiguredOnBus, true);
                    break;
            }

            // Built once before the loop because every reported item quotes the same list of
            // interfaces.
            var interfacesToDescription = SVMUtility.GetListDescription(interfaces);

            // result stays null only when the dynamic type is neither of the two handled cases,
            // and then nothing is reported.
            if (result != null)
            {
                foreach (var info in result)
                {
                    var wrongLeaf = GetWrongLeaf(_target);
                    var vi = new ValidityItem();
                    vi.Severity = GetSeverity();
                    var args = new string[] { info.Value, GetLeafDescription(htLeafDescription, wrongLeaf), interfacesToDescription };
                    vi.ItemValidityDescription = GetErrorMessage(args);
                    vi.DataSource = GetWrongLeafDataSource(_target);
                    vi.RelativeLeaf = GetWrongLeafLeaf(_target);
                    vi.ItemId = info.Id;
                    vi.Leaf = GetWrongLeaf(_target);
                    vi.AbsolutePath = info.XPath;
                    pv.Add(vi);
                }
            }

            return pv;
        }
    }
}
