/*
 * Turns a rule name read from XML into the matching Rule subclass and hands it the rule's XmlNode
 * to parse. GetRule lower-cases the name with the invariant culture and switches over the private
 * lowercase tag constants, so "Equality" and "EQUALITY" both build an EqualityRule. Each returned
 * object goes through the Rule base constructor, which reads severity, message key, wrongLeaf and
 * controls from the same node before the subclass constructor body runs. A name that no case
 * matches ends in a BTException, never a null result, so a caller gets either a rule or an
 * exception.
 */
using System;
using System.Text;
using CalraVia.SVM.Model.RulesImplementation;
using CalraVia.SVM.Model.RulesImplementation.DependencyRules;
using CalraVia.SVM.Model.RulesImplementation.EqualityRules;
using CalraVia.SVM.Model.RulesImplementation.ExistOnValueRules;
using CalraVia.SVM.Model.RulesImplementation.NumerosityRules;
using CalraVia.SVM.Model.RulesImplementation.RangeRules;
using CalraVia.SVM.Model.RulesImplementation.ValueDependencyRules;
using CalraVia.SVM.Model.RulesImplementation.ValueDependencyRules.DynamicValueDependencyRules;
using CalraVia.Core.Exceptions;
using System.Xml;
using CalraVia.SVM.Model.RulesImplementation.CustomRules;
using CalraVia.SVM.Model.RulesImplementation.AddressOverlap;
using CalraVia.SVM.Model.RulesImplementation.PlantRules;
using CalraVia.SVM.Localization;
using CalraVia.SVM.Model.RulesImplementation.ValueDependencyRules.ConditionedDynamicValueDependencyRules;

namespace CalraVia.SVM.Factory
{
    /// <summary>
    /// Factory Pattern - Rules
    /// </summary>
    internal class RuleFactory
    {
        // Private Constants for Rules

        private const string _svmXMLRulesNetmask = "netmask";
        /// <summary>
        /// Each tag is compared with the lower-cased rule name, so every constant must be written
        /// entirely in lowercase or its case can never match; they are const because C# case labels
        /// must be compile-time constants, and two equal tags would not compile.
        /// </summary>
        private const string _svmXMLRulesEquality = "equality";
        private const string _svmXMLRulesInequality = "inequality";
        private const string _svmXMLRulesInclusion = "inclusion";
        private const string _svmXMLRulesExclusion = "exclusion";
        private const string _svmXMLRulesDynamicvalueconflict = "dynamicvalueconflict";
        private const string _svmXMLRulesDynamicvaluedependency = "dynamicvaluedependency";
        /// <summary>
        /// The dynamic min/max tags use underscores, as minimum_with_value does; only letter case
        /// is normalised, so the XML must spell the underscores exactly.
        /// </summary>
        private const string _svmXMLRulesDynamicminimumWithvalue = "dynamicminimum_with_value";
        private const string _svmXMLRulesDynamicmaximumWithvalue = "dynamicmaximum_with_value";
        private const string _svmXMLRulesMinimum = "minimum";
        private const string _svmXMLRulesMaximum = "maximum";
        private const string _svmXMLRulesMinimumWithvalue = "minimum_with_value";
        private const string _svmXMLRulesMaximumWithvalue = "maximum_with_value";
        private const string _svmXMLRulesDependency = "dependency";
        private const string _svmXMLRulesConflict = "conflict";
        private const string _svmXMLRulesInversedependency = "inversedependency";
        private const string _svmXMLRulesInverseconflict = "inverseconflict";
        private const string _svmXMLRulesValuedependency = "valuedependency";
        private const string _svmXMLRulesValueconflict = "valueconflict";
        private const string _svmXMLRulesExistonvalue = "existonvalue";
        private const string _svmXMLRulesNotexistonvalue = "notexistonvalue";
        private const string _svmXMLRulesInrange = "inrange";
        private const string _svmXMLRulesOutofrange = "outofrange";
        private const string _svmXMLRulesComplexinrange = "complexinrange";
        private const string _svmXMLRulesComplexoutofrange = "complexoutofrange";
        /// <summary>
        /// The tag text is dynamicopenaddressdependency although the constant is named for
        /// addresses; rule files must use the tag text, because that is what the switch compares.
        /// </summary>
        private const string _svmXMLRulesDynamicvaluedependencyForaddresses = "dynamicopenaddressdependency";
        private const string _svmXMLRulesSubnetmaskcheck = "subnetmaskcheck";
        private const string _svmXMLRulesAddressesoverlap = "addressesoverlap";
        /// <summary>
        /// The tag pwdopen is the one that yields PasswordOpenRule.
        /// </summary>
        private const string _svmXMLRulesPasswordopen = "pwdopen";
        private const string _svmXMLRulesMacaddress = "macaddress";
        private const string _svmXMLRulesAddressesoverlapmultiprj = "addressesoverlapmultiproject";
        /// <summary>
        /// The conditioned variants are separate exact tags and are not reached through the plain
        /// dynamicvaluedependency or dynamicvalueconflict cases.
        /// </summary>
        private const string _svmXMLRulesConditionedDynamicValueDependency = "conditioneddynamicvaluedependency";
        private const string _svmXMLRulesConditionedDynamicValueConflict = "conditioneddynamicvalueconflict";
        

        /// <summary>
        /// Return a rule of type RuleType
        /// </summary>
        /// <param name="ruleName">rule name</param>
        /// <param name="n">rule xml node</param>
        /// <returns></returns>
        internal Rule GetRule(String ruleName, XmlNode n)
        {
            // ToLowerInvariant avoids culture-specific casing: under a Turkish culture, for
            // example, "INRANGE" would lower to a dotless-i form that matches no tag. A null
            // ruleName throws NullReferenceException here, before any case is tried.
            switch (ruleName.ToLowerInvariant())
            {
                // Equality Rules
                case _svmXMLRulesEquality:  // Equality
                    {
                        // Every branch passes the same node unchanged. Through the Rule base
                        // constructor, a null node raises a BTException, a missing severity
                        // attribute defaults to Warning, and an unparsable severity raises a
                        // BTException.
                        return new EqualityRule(n);
                    }
                case _svmXMLRulesInequality:    // Inequality
                    {
                        return new InequalityRule(n);
                    }
                // Range Rules
                case _svmXMLRulesInclusion: // Inclusion
                    {
                        // Inclusion and exclusion are listed under one Range Rules heading, and
                        // inrange, outofrange and their complex forms under a second one further
                        // down; the order of the cases has no effect on matching.
                        return new InclusionRule(n);
                    }
                case _svmXMLRulesExclusion: // Exclusion
                    {
                        return new ExclusionRule(n);
                    }
                // Numerosity Rules
                case _svmXMLRulesMinimum:   // Minimum
                    {
                        return new MinimumRule(n);
                    }
                case _svmXMLRulesMaximum:   // Maximum
                    {
                        return new MaximumRule(n);
                    }
                // The _with_value forms are distinct tags, so minimum_with_value never falls into
                // the minimum case; matching is on the whole string.
                case _svmXMLRulesMinimumWithvalue:  // Minimum With Value
                    {
                        return new MinimumWithValueRule(n);
                    }
                case _svmXMLRulesMaximumWithvalue:  // Maximum With Value
                    {
                        return new MaximumWithValueRule(n);
                    }
                // Dependency Rules
                case _svmXMLRulesDependency: // Dependency
                    {
                        return new DependencyRule(n);
                    }
                case _svmXMLRulesConflict:   // Conflict
                    {
                        return new ConflictRule(n);
                    }
                // The inverse forms are their own tags and build their own classes; they are not
                // the plain dependency or conflict rules with a flag set.
                case _svmXMLRulesInversedependency: // Inverse Dependency
                    {
                        return new InverseDependencyRule(n);
                    }
                case _svmXMLRulesInverseconflict:   // Inverse Conflict
                    {
                        return new InverseConflictRule(n);
                    }
                // Value Dependency Rules
                case _svmXMLRulesValuedependency:   // ValueDependency
                    {
                        // Matching the valuedependency tag returns ValueDependecyRule.
                        return new ValueDependecyRule(n);
                    }
                case _svmXMLRulesValueconflict: // ValueConflict
                    {
                        return new ValueConflictRule(n);
                    }
                // Exist On Value Rules
                case _svmXMLRulesExistonvalue:  // ExistOnValue
                    {
                        return new ExistOnValueRule(n);
                    }
                case _svmXMLRulesNotexistonvalue:   // NotExistOnValue
                    {
                        return new NotExistOnValueRule(n);
                    }
                // Range Rules
                case _svmXMLRulesInrange:   // InRange
                    {
                        return new InRangeRule(n);
                    }
                case _svmXMLRulesOutofrange:    // OutOfRange
                    {
                        return new OutOfRangeRule(n);
                    }
                case _svmXMLRulesComplexinrange:    // ComplexInRange
                    {
                        return new ComplexInRangeRule(n);
                    }
                case _svmXMLRulesComplexoutofrange: // ComplexOutOfRange
                    {
                        return new ComplexOutOfRangeRule(n);
                    }
                // The netmask tag builds NetmaskRule; the separate subnetmaskcheck tag further
                // down builds SubnetMaskCheckRule.
                case _svmXMLRulesNetmask:   // Netmask
                    {
                        return new NetmaskRule(n);
                    }

                case _svmXMLRulesDynamicvalueconflict:   // DynamicValueConflictRule
                    {
                        return new DynamicValueConflictRule(n); 
                    }
                case _svmXMLRulesDynamicvaluedependency:   // DynamicValueDependencyRule
                    {
                        return new DynamicValueDependencyRule(n);
                    }

                // This case and the next return without a braced block; in the other cases the
                // braces only scope the block and change nothing about control flow.
                case _svmXMLRulesDynamicmaximumWithvalue: //// DynamicMaximumWithValue


                    return new DynamicMaximumWithValueRule(n);

                case _svmXMLRulesDynamicminimumWithvalue: //// DynamicMinimumWithVaue

                    return new DynamicMinimumWithValueRule(n);

                case _svmXMLRulesDynamicvaluedependencyForaddresses:   // DynamicValueDependencyRuleForAddresses
                    {
                        return new DynamicValueDependencyForAddressesRule(n);
                    }

                case _svmXMLRulesSubnetmaskcheck: // Subnetmask check
                    return new SubnetMaskCheckRule(n);


                // addressesoverlap and addressesoverlapmultiproject are separate exact tags, so
                // the shorter one is not treated as a prefix of the longer.
                case _svmXMLRulesAddressesoverlap:
                {
                    return new AddressOverlapRule(n);
                }

                case _svmXMLRulesPasswordopen:
                {
                    return new PasswordOpenRule(n);
                }

                case _svmXMLRulesMacaddress:
                {
                    return new MacAddressRule(n);
                }

                case _svmXMLRulesAddressesoverlapmultiprj:
                {
                    return new AddressOverlapMultiProject(n);
                }

                case _svmXMLRulesConditionedDynamicValueDependency:
                {
                    return new ConditionedDynamicValueDependencyRule(n);
                }

                case _svmXMLRulesConditionedDynamicValueConflict:
                {
                    return new ConditionedDynamicValueConflictRule(n);
                }

                // The message is the localized err.NameNotValid text with the original, un-lowered
                // ruleName as argument {0}, so the error shows the name as the XML spelled it.
                default:
                    {
                        // Throw an exception for an unknown rule
                        throw new BTException(Localize.GetString("err.NameNotValid", ruleName));
                    }
            }
        }
    }
}
