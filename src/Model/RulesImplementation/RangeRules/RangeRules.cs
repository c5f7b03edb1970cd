using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation.ProjectsValidity;
using CalraVia.SVM.Parser;
using CalraVia.SVM.Utility;

namespace CalraVia.SVM.Model.RulesImplementation.RangeRules
{
    /// <summary>
    /// Reports each value of the leaf that is not among the "value" subnodes (inclusion) or is
    /// among them (exclusion); the message arguments are the description, the value found and the
    /// values joined with ", ".
    /// </summary>
    internal abstract class InclusionRuleBase : Rule
    {
        private readonly NodesIdentifier _leaf;
        private readonly List<string> _values;
        private readonly bool _reportIncluded;

        protected InclusionRuleBase(XmlNode n, RuleType type, bool reportIncluded) : base(n, type)
        {
            _leaf = RuleParser.ParseNodeIdentifier(GetMandatorySubnode(n, "leaf"));
            GetMandatorySubnode(n, "value");
            _values = n.SelectNodes("value").Cast<XmlNode>().Select(v => v.InnerText).ToList();
            _reportIncluded = reportIncluded;
        }

        internal override ProjectValidity Validate(XmlDocument doc, Hashtable htLeafDescription)
        {
            return ReportWrongValues(doc, htLeafDescription, _leaf, v => _values.Contains(v) == _reportIncluded, string.Join(", ", _values));
        }
    }

    internal class InclusionRule : InclusionRuleBase
    {
        internal InclusionRule(XmlNode n) : base(n, RuleType.Inclusion, false) { }
    }

    internal class ExclusionRule : InclusionRuleBase
    {
        internal ExclusionRule(XmlNode n) : base(n, RuleType.Exclusion, true) { }
    }

    /// <summary>
    /// Reports each value of the leaf within none of the ranges (in range) or within one (out of
    /// range). A value is within [min, max] when it is a number, read in invariant culture, with
    /// min &lt;= v &lt;= max. The simple rules read the "min" and "max" subnodes, giving min and max
    /// as message arguments; the complex ones read one or more range min="" max="" subnodes, giving
    /// the ranges as "1-10, 20-30".
    /// </summary>
    internal abstract class RangeRuleBase : Rule
    {
        private readonly NodesIdentifier _leaf;
        private readonly bool _reportWithin;
        private readonly List<decimal[]> _ranges = new List<decimal[]>();
        private readonly string[] _args;

        protected RangeRuleBase(XmlNode n, RuleType type, bool complex, bool reportWithin) : base(n, type)
        {
            _leaf = RuleParser.ParseNodeIdentifier(GetMandatorySubnode(n, "leaf"));
            _reportWithin = reportWithin;
            if (!complex)
            {
                _args = new[] { GetMandatorySubnode(n, "min").InnerText, GetMandatorySubnode(n, "max").InnerText };
                _ranges.Add(new[] { ParseBound(_args[0], type), ParseBound(_args[1], type) });
                return;
            }
            GetMandatorySubnode(n, "range");
            var texts = new List<string>();
            foreach (XmlNode range in n.SelectNodes("range"))
            {
                string min = range.Attributes["min"]?.Value, max = range.Attributes["max"]?.Value;
                _ranges.Add(new[] { ParseBound(min, type), ParseBound(max, type) });
                texts.Add(min + "-" + max);
            }
            _args = new[] { string.Join(", ", texts) };
        }

        internal override ProjectValidity Validate(XmlDocument doc, Hashtable htLeafDescription)
        {
            return ReportWrongValues(doc, htLeafDescription, _leaf, v => IsWithin(v) == _reportWithin, _args);
        }

        private bool IsWithin(string value)
        {
            decimal v;
            return TryParseNumber(value, out v) && _ranges.Exists(r => r[0] <= v && v <= r[1]);
        }

        private static decimal ParseBound(string text, RuleType type)
        {
            decimal bound;
            if (!TryParseNumber(text, out bound))
                throw new BTException(string.Format("The bound '{0}' of the {1} rule is not a number", text, type));
            return bound;
        }

        private static bool TryParseNumber(string text, out decimal number)
        {
            return decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }
    }

    internal class InRangeRule : RangeRuleBase
    {
        internal InRangeRule(XmlNode n) : base(n, RuleType.InRange, complex: false, reportWithin: false) { }
    }

    internal class OutOfRangeRule : RangeRuleBase
    {
        internal OutOfRangeRule(XmlNode n) : base(n, RuleType.OutOfRange, complex: false, reportWithin: true) { }
    }

    internal class ComplexInRangeRule : RangeRuleBase
    {
        internal ComplexInRangeRule(XmlNode n) : base(n, RuleType.ComplexInRange, complex: true, reportWithin: false) { }
    }

    internal class ComplexOutOfRangeRule : RangeRuleBase
    {
        internal ComplexOutOfRangeRule(XmlNode n) : base(n, RuleType.ComplexOutOfRange, complex: true, reportWithin: true) { }
    }
}
