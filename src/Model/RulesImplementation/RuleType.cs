/*
 * Each rule class passes one of these values to its Rule base constructor; for example,
 * NetmaskRule passes NetMask and ConflictRule passes Conflict.
 */
namespace CalraVia.SVM.Model.RulesImplementation
{
    /// <summary>
    /// The kind of a rule; it selects the rule's default message key.
    /// </summary>
    internal enum RuleType
    {
        Unknown,
        Equality,
        Inequality,
        Inclusion,
        Exclusion,
        InRange,
        OutOfRange,
        ComplexInRange,
        ComplexOutOfRange,
        Minimum,
        Maximum,
        MinimumWithValue,
        MaximumWithValue,
        DynamicMinimumWithValue,
        DynamicMaximumWithValue,
        Dependency,
        Conflict,
        InverseDependency,
        InverseConflict,
        /// <summary>
        /// ValueDependecyRule and ValueConflictRule pass these two values, and they differ only in
        /// whether Check returns existValue or its negation.
        /// </summary>
        ValueDependency,
        ValueConflict,
        ExistOnValue,
        NotExistOnValue,
        /// <summary>
        /// DynamicValueConflictRule passes DynamicValueConflict along with the matching
        /// DynamicValueRuleType value, and that second value decides its comparison.
        /// </summary>
        DynamicValueDependency,
        DynamicValueConflict,
        DynamicValueDependencyForAddresses,
        ConditionedDynamicValueDependency,
        ConditionedDynamicValueConflict,
        NetMask,
        SubnetMaskCheck,
        AddressesOverlap,
        AddressesOverlapMultiProject,
        PasswordOpen,
        MacAddress
    }
}
