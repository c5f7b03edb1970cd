using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation.ProjectsValidity;
using CalraVia.SVM.Localization;
using CalraVia.SVM.Parser;
using CalraVia.SVM.Utility;

namespace CalraVia.SVM.Model.RulesImplementation.NumerosityRules
{
    /// <summary>
    /// Compares a number of values of the leaf with a bound: a maximum rule reports more than the
    /// bound, a minimum rule fewer.
    /// </summary>
    internal abstract class NumerosityRule : Rule
    {
        protected readonly NodesIdentifier _leaf;
        private readonly bool _maximum;

        protected NumerosityRule(XmlNode n, RuleType type, bool maximum) : base(n, type)
        {
            _maximum = maximum;
            _leaf = RuleParser.ParseNodeIdentifier(GetMandatorySubnode(n, "leaf"));
        }

        /// <summary>
        /// the whole number held by the named subnode; anything else throws a BTException
        /// </summary>
        protected ulong ReadWholeNumber(XmlNode n, string name)
        {
            string text = GetMandatorySubnode(n, name).InnerText;
            ulong number;
            if (!ulong.TryParse(text, out number))
                throw new BTException(string.Format(Localize.GetString("err.IntegerValueRequired"), text));
            return number;
        }

        /// <summary>
        /// adds a finding when found breaks the bound; the message arguments are the leaf
        /// description, value (when given), the bound and found
        /// </summary>
        protected void Check(ProjectValidity pv, Hashtable htLeafDescription, string itemId, int found, ulong bound, params string[] value)
        {
            if (_maximum ? (ulong)found <= bound : (ulong)found >= bound)
                return;
            var args = new List<string> { GetLeafDescription(htLeafDescription, GetWrongLeaf(_leaf)) };
            args.AddRange(value);
            args.Add(bound.ToString());
            args.Add(found.ToString());
            pv.Add(CreateValidityItem(_leaf, itemId, null, args.ToArray()));
        }
    }

    /// <summary>
    /// minimum / maximum: the number of values of the leaf against `value`, reported once.
    /// </summary>
    internal abstract class TotalCountRule : NumerosityRule
    {
        private readonly ulong _value;

        protected TotalCountRule(XmlNode n, RuleType type, bool maximum) : base(n, type, maximum)
        {
            _value = ReadWholeNumber(n, "value");
        }

        internal override ProjectValidity Validate(XmlDocument doc, Hashtable htLeafDescription)
        {
            var pv = new ProjectValidity();
            Check(pv, htLeafDescription, null, SVMUtility.RetrieveValues(doc, _leaf).Count, _value);
            return pv;
        }
    }

    internal class MinimumRule : TotalCountRule
    {
        internal MinimumRule(XmlNode n) : base(n, RuleType.Minimum, false) { }
    }

    internal class MaximumRule : TotalCountRule
    {
        internal MaximumRule(XmlNode n) : base(n, RuleType.Maximum, true) { }
    }

    /// <summary>
    /// minimum_with_value / maximum_with_value: the number of values equal to `value` against
    /// `count`, reported once.
    /// </summary>
    internal abstract class ValueCountRule : NumerosityRule
    {
        private readonly string _value;
        private readonly ulong _count;

        protected ValueCountRule(XmlNode n, RuleType type, bool maximum) : base(n, type, maximum)
        {
            _value = GetMandatorySubnode(n, "value").InnerText;
            _count = ReadWholeNumber(n, "count");
        }

        internal override ProjectValidity Validate(XmlDocument doc, Hashtable htLeafDescription)
        {
            var pv = new ProjectValidity();
            int found = SVMUtility.RetrieveValues(doc, _leaf).Count(info => info.Value == _value);
            Check(pv, htLeafDescription, null, found, _count, _value);
            return pv;
        }
    }

    internal class MinimumWithValueRule : ValueCountRule
    {
        internal MinimumWithValueRule(XmlNode n) : base(n, RuleType.MinimumWithValue, false) { }
    }

    internal class MaximumWithValueRule : ValueCountRule
    {
        internal MaximumWithValueRule(XmlNode n) : base(n, RuleType.MaximumWithValue, true) { }
    }

    /// <summary>
    /// dynamicminimum_with_value / dynamicmaximum_with_value: per item id of the leaf, its number
    /// of values equal to `value` against its bound read from boundLeaf through GetBound.
    /// </summary>
    internal abstract class DynamicValueCountRule : NumerosityRule
    {
        private readonly string _value;
        private readonly NodesIdentifier _boundLeaf;

        protected DynamicValueCountRule(XmlNode n, RuleType type, bool maximum) : base(n, type, maximum)
        {
            _value = GetMandatorySubnode(n, "value").InnerText;
            _boundLeaf = RuleParser.ParseNodeIdentifier(GetMandatorySubnode(n, "boundLeaf"));
        }

        internal override ProjectValidity Validate(XmlDocument doc, Hashtable htLeafDescription)
        {
            var pv = new ProjectValidity();
            var bounds = SVMUtility.RetrieveValues(doc, _boundLeaf);
            foreach (var item in SVMUtility.RetrieveValues(doc, _leaf).GroupBy(info => info.Id))
                Check(pv, htLeafDescription, item.Key, item.Count(info => info.Value == _value), GetBound(item.Key, bounds), _value);
            return pv;
        }
    }

    internal class DynamicMinimumWithValueRule : DynamicValueCountRule
    {
        internal DynamicMinimumWithValueRule(XmlNode n) : base(n, RuleType.DynamicMinimumWithValue, false) { }
    }

    internal class DynamicMaximumWithValueRule : DynamicValueCountRule
    {
        internal DynamicMaximumWithValueRule(XmlNode n) : base(n, RuleType.DynamicMaximumWithValue, true) { }
    }
}
