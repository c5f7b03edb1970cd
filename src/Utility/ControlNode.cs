/*
 * A parsed control condition. It names a leaf, or a data source and item, to read values from, and
 * it holds how those values are tested against an expected Value. Mode, Operator and Compare are
 * stored uppercased, so the constant comparisons ignore case. IsControlCondition applies the test
 * to a list of read values: single mode checks only the first, and all mode combines every value
 * with AND or OR. CompareValue compares numerically when both sides parse as integers and
 * otherwise allows only equality tests.
 */
using System.Collections.Generic;
using CalraVia.Core.Exceptions;
using CalraVia.SVM.Localization;

namespace CalraVia.SVM.Utility {
    internal class ControlNode {
        #region Constants
        private const string Mode_Single = "SINGLE";
        private const string Mode_All = "ALL";
        private const string Operator_And = "AND";
        private const string Operator_Or = "OR";
        private const string Compare_Equal = "EQUALS";
        private const string Compare_NotEqual = "DIFFERS";
        private const string Compare_Greater = "MAJOR";
        private const string Compare_Less = "MINOR";
        private const string Compare_GreaterOrEqual = "MAJOREQUALS";
        private const string Compare_LessOrEqual = "MINOREQUALS";

        private string _mode;
        private string _operator;
        private string _compare;
        #endregion

        /// <summary>
        /// Defaults: item name "item" and SINGLE mode. Operator and Compare stay null until set.
        /// </summary>
        internal ControlNode() {
            Item = "item";
            Mode = Mode_Single;
        }

        internal string DataSource {
            get;
            set;
        }

        internal string Leaf {
            get;
            set;
        }

        internal string Item {
            get;
            set;
        }

        internal string Attribute {
            get;
            set;
        }

        internal string Mode {
            get {
                return (_mode);
            }
            // A null value stays null; anything else is stored uppercased, so "all" and "ALL"
            // behave the same.
            set {
                if (value == null) {
                    _mode = value;
                }
                else {
                    _mode = value.ToUpperInvariant();
                }
            }
        }

        internal string Operator {
            get {
                return (_operator);
            }
            set {
                if (value == null) {
                    _operator = value;
                }
                else {
                    _operator = value.ToUpperInvariant();
                }
            }
        }

        internal string Compare {
            get {
                return (_compare);
            }
            set {
                if (value == null) {
                    _compare = value;
                }
                else {
                    _compare = value.ToUpperInvariant();
                }
            }
        }

        internal string Value {
            get;
            set;
        }

        /// <summary>
        /// With DataSource "bus" and the default item this returns "bus/item". Without a data
        /// source, Leaf is returned.
        /// </summary>
        internal string GetItemLeaf() {
            if (string.IsNullOrEmpty(DataSource)) {
                return (Leaf);
            }
            return string.Format("{0}/{1}", DataSource, Item);
        }

        internal bool IsControlCondition(List<string> values) {
            // A null or empty list is never a match.
            if (values != null && values.Count > 0) {
                if (Mode.Equals(Mode_Single)) {
                    // In single mode any values after the first are ignored.
                    return (CompareValue(values[0]));
                }
                else {
                    foreach (string value in values)
                    {
                        // AND stops at the first failing value, and OR stops at the first passing
                        // one.
                        if (Operator.Equals(Operator_And))
                        {
                            if (!CompareValue(value))
                                return false;
                        }
                        else if (Operator.Equals(Operator_Or))
                        {
                            if (CompareValue(value))
                                return true;
                        }
                    }

                    // All values passed under AND. Under OR no value passed, and an operator that
                    // is neither AND nor OR also ends here with false. Example: ALL, AND, MAJOR,
                    // Value "5": ["6","9"] gives true and ["6","3"] gives false.
                    if (Operator.Equals(Operator_And))
                        return true;

                    return false;
                }
            }
            return (false);
        }

        private bool CompareValue(string actualValue) {
            int actualValueNum;
            bool actualValueIsNum = int.TryParse(actualValue, out actualValueNum);

            int valueNum;
            bool valueIsNum = int.TryParse(Value, out valueNum);

            // Numeric comparison needs both sides to parse as int, so "10" MAJOR "9" is true as
            // numbers.
            bool isNumeric = actualValueIsNum && valueIsNum;

            if (isNumeric) {
                switch (Compare.ToUpperInvariant()) {
                    case Compare_Equal:
                        return (actualValueNum == valueNum);
                    case Compare_NotEqual:
                        return (actualValueNum != valueNum);
                    case Compare_Greater:
                        return (actualValueNum > valueNum);
                    case Compare_GreaterOrEqual:
                        return (actualValueNum >= valueNum);
                    case Compare_Less:
                        return (actualValueNum < valueNum);
                    case Compare_LessOrEqual:
                        return (actualValueNum <= valueNum);
                    default:
                        throw new BTException(Localize.GetString("err.CompareOperatorNotValid", Compare));
                }
            }
            else {
                // Without numbers only EQUALS and DIFFERS are valid; MAJOR on "abc" raises a
                // BTException.
                switch (Compare.ToUpperInvariant()) {
                    case Compare_Equal:
                        // Null and empty count as the same value on both sides, so they are equal.
                        if (string.IsNullOrEmpty(actualValue) && string.IsNullOrEmpty(Value)) {
                            return (true);
                        }
                        if (string.IsNullOrEmpty(actualValue) && !string.IsNullOrEmpty(Value)) {
                            return (false);
                        }
                        // Ordinal, case-sensitive match. A non-empty actual value against a null
                        // Value is unequal.
                        return (actualValue.Equals(this.Value));
                    case Compare_NotEqual:
                        if (string.IsNullOrEmpty(actualValue) && string.IsNullOrEmpty(Value)) {
                            return (false);
                        }
                        if (string.IsNullOrEmpty(actualValue) && !string.IsNullOrEmpty(Value)) {
                            return (true);
                        }
                        // Mirrors the EQUALS branch, so DIFFERS is always its exact negation.
                        return (!actualValue.Equals(this.Value));
                    default:
                        throw new BTException(Localize.GetString("err.CompareOperatorNotValid", Compare));
                }
            }
        }
    }
}
