/*
 * Turns the control elements of a rule node into a RuleControls collection. Controls are taken
 * from direct control children or, when there are none, from control elements inside a controls
 * wrapper. Each control needs test and leaf attributes. The test name picks the control class, and
 * every test except exist also needs a value attribute. The optional not attribute is passed on as
 * a string.
 */
using System.Xml;
using CalraVia.Core.Exceptions;
using CalraVia.SVM.Model.Controls;

namespace CalraVia.SVM.Parser
{
    internal static class ControlParser
    {
        private const string _controlTagName = "control";
        private const string _controlsTagName = "controls";
        private const string _notAttributeName = "not";
        private const string _valueAttributeName = "value";
        private const string _leafAttributeName = "leaf";
        private const string _testAttributeName = "test";

        // Specific testing tags
        private const string _existRuleName = "exist";
        private const string _equalRuleName = "equal";
        private const string _differRuleName = "differ";
        private const string _minorRuleName = "minor";
        private const string _majorRuleName = "major";
        private const string _minorVerRuleName = "minor_ver";
        private const string _majorVerRuleName = "major_ver";

        /// <summary>
        /// Returns an empty collection rather than null when there is no node or no control, so
        /// callers can always iterate the result.
        /// </summary>
        internal static RuleControls ParseControls(XmlNode ruleNode)
        {
            var rulecontrols = new RuleControls();

            if (ruleNode == null)
                return rulecontrols;
            var l = ruleNode.SelectNodes(_controlTagName);
            // The wrapper form is tried only when no direct control child exists; if both forms
            // are present, the wrapped controls are ignored.
            if (l == null || l.Count == 0)
                l = ruleNode.SelectNodes(string.Format("{0}/{1}", _controlsTagName, _controlTagName));
            if (l == null || l.Count == 0)
                return rulecontrols;
            foreach (XmlNode n in l)
            {
                // Nodes without attributes are skipped instead of rejected.
                if (n != null && n.Attributes != null)
                {
                    var testAttr = n.Attributes[_testAttributeName];
                    if (testAttr == null)
                        throw new BTException(string.Format("The attribute {0} is mandatory for every rule", _testAttributeName));
                    var test = testAttr.Value;
                    var leafAttr = n.Attributes[_leafAttributeName];
                    if (leafAttr == null)
                        throw new BTException(string.Format("The attribute {0} is mandatory for every rule", _leafAttributeName));
                    var leaf = leafAttr.Value;
                    var valueAttr = n.Attributes[_valueAttributeName];
                    // Value is optional here and becomes mandatory per test below; exist is the
                    // one test that never needs it.
                    var value = (valueAttr == null ? null : valueAttr.Value);

                    var notAttr = n.Attributes[_notAttributeName];
                    // A missing not attribute becomes "0". The string is handed to the control
                    // unparsed.
                    var not = (notAttr == null ? "0" : notAttr.Value);

                    BaseControl c = null;
                    // A test name that matches no case leaves c null, and that control is silently
                    // dropped.
                    switch (test.ToLowerInvariant())
                    {
                        case _existRuleName:
                            c = new ExistControl(leaf, not);
                            break;
                        case _equalRuleName:
                            // A comparing test without a value is rejected with the test name as
                            // written in the document.
                            if (value == null)
                                throw new BTException(string.Format("The attribute {0} is mandatory for {1} rule", _valueAttributeName, test));
                            c = new EqualControl(leaf, value, not);
                            break;
                        case _differRuleName:
                            if (value == null)
                                throw new BTException(string.Format("The attribute {0} is mandatory for {1} rule", _valueAttributeName, test));
                            c = new DifferControl(leaf, value, not);
                            break;
                        case _minorRuleName:
                            if (value == null)
                                throw new BTException(string.Format("The attribute {0} is mandatory for {1} rule", _valueAttributeName, test));
                            c = new MinorControl(leaf, value, not);
                            break;
                        case _majorRuleName:
                            if (value == null)
                                throw new BTException(string.Format("The attribute {0} is mandatory for {1} rule", _valueAttributeName, test));
                            c = new MajorControl(leaf, value, not);
                            break;
                        case _minorVerRuleName:
                            if (value == null)
                                throw new BTException(string.Format("The attribute {0} is mandatory for {1} rule", _valueAttributeName, test));
                            c = new MinorVerControl(leaf, value, not);
                            break;
                        case _majorVerRuleName:
                            if (value == null)
                                throw new BTException(string.Format("The attribute {0} is mandatory for {1} rule", _valueAttributeName, test));
                            c = new MajorVerControl(leaf, value, not);
                            break;
                    }
                    // Controls are added in document order.
                    if (c != null)
                        rulecontrols.AddControl(c);
                }
            }
            return rulecontrols;
        }
    }
}
