/*
 * Feeds XML rule nodes to RuleRunner against one fixed project document and checks whether a rule
 * applies, which message text it reports, and which errors malformed nodes raise. Run gives null
 * when the rule's controls keep it from applying, and otherwise the validity results, here a
 * single mismatch. Two tests set the static Localize resource managers and one sets the current
 * culture, and each restores them in finally so later tests start from the defaults.
 */
using System.Collections;
using System.Globalization;
using System.IO;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Resources;
using CalraVia.Core.Validation.ProjectsValidity;
using CalraVia.SVM.Localization;
using CalraVia.SVM.Model;
using Xunit;

namespace CalraVia.SVM.Tests
{
    /// <summary>
    /// What every rule rests on: its controls, its message lookup and the errors of its rule node.
    /// </summary>
    public class RuleSetupTests
    {
        /// <summary>
        /// The only bus names wlan0 while the only interface is eth0, so any applied rule built on
        /// Leaves reports exactly one item.
        /// </summary>
        private const string Project = @"<project><version>2.10</version><mode>auto</mode><count>5</count>
  <interfaces><item id=""1""><name>eth0</name></item></interfaces>
  <buses><item id=""a""><iface>wlan0</iface></item></buses>
</project>";

        private const string Leaves = @"<masterLeaf dataSource=""/project/interfaces"" leaf=""name""/>
  <slaveLeaf dataSource=""/project/buses"" leaf=""iface""/>";

        /// <summary>
        /// Attributes go into the opening tag and the controls after both leaves, so Rule("") is a
        /// dependency rule with no controls.
        /// </summary>
        private static string Rule(string inside, string attributes = "")
        {
            return $"<dynamicvaluedependency {attributes}>{Leaves}{inside}</dynamicvaluedependency>";
        }

        /// <summary>
        /// The version cases compare by components: 2.10 against 2.9 compares 10 with 9, so 2.10 is
        /// the greater, though as a decimal it would be the lesser. The last case pairs the first
        /// case's applying control with a negated equal on a missing leaf, and the rule is still
        /// not applied.
        /// </summary>
        [Theory]
        [InlineData(@"<control test=""exist"" leaf=""/project/mode""/>", true)]
        [InlineData(@"<control test=""exist"" leaf=""/project/mode"" not=""1""/>", false)]
        [InlineData(@"<controls><control test=""equal"" leaf=""/project/mode"" value=""manual""/></controls>", false)]
        [InlineData(@"<control test=""differ"" leaf=""/project/mode"" value=""manual""/>", true)]
        [InlineData(@"<control test=""minor"" leaf=""/project/count"" value=""5""/>", false)]
        [InlineData(@"<control test=""major"" leaf=""/project/count"" value=""4""/>", true)]
        [InlineData(@"<control test=""minor_ver"" leaf=""/project/version"" value=""2.9""/>", false)]
        [InlineData(@"<control test=""major_ver"" leaf=""/project/version"" value=""2.9""/>", true)]
        [InlineData(@"<control test=""exist"" leaf=""/project/mode""/><control test=""equal"" leaf=""/project/missing"" value=""x"" not=""1""/>", false)]
        public void ControlsDecideWhetherTheRuleIsApplied(string controls, bool applied)
        {
            var pv = RuleRunner.Run(Rule(controls), Project);

            // A non-null result is what counts as the rule having been applied.
            Assert.Equal(applied, pv != null);
        }

        [Fact]
        public void MessagesComeFromTheDeviceTypeThenTheCallerThenTheDefaults()
        {
            var rule = Rule("", @"messageKey=""Bus.Wrong""");
            // Entries are key=value lines, and {0} receives the bus value wlan0.
            Localize.CallerResourceManager = new TxtResourceManager(new StringReader("Bus.Wrong=caller {0}\nSVM.Messages.DynamicValueDependency=caller default"));
            Localize.DeviceTypeResourceManagers = new Hashtable { { new DeviceTypeIdentifier("arm"), new TxtResourceManager(new StringReader("Bus.Wrong=arm {0}")) } };
            try
            {
                Localize.SetCurrentDeviceRM("arm");
                Assert.Equal("arm wlan0", Assert.Single(RuleRunner.Run(rule, Project)).ItemValidityDescription);
                // The device type's manager hides the caller's entirely.
                Assert.Equal("/project/buses/item/iface: value wlan0 is not one of eth0", Assert.Single(RuleRunner.Run(Rule(""), Project)).ItemValidityDescription);

                Localize.ResetCurrentDeviceRM();
                Assert.Equal("caller wlan0", Assert.Single(RuleRunner.Run(rule, Project)).ItemValidityDescription);

                Localize.CallerResourceManager = null;
                // With no manager holding the key, the key itself comes back as the text.
                Assert.Equal("Bus.Wrong", Assert.Single(RuleRunner.Run(rule, Project)).ItemValidityDescription);
            }
            finally
            {
                // Localize holds these statically, so leaving them set would change the messages
                // other tests see.
                Localize.ResetCurrentDeviceRM();
                Localize.CallerResourceManager = null;
                Localize.DeviceTypeResourceManagers = null;
            }
        }

        [Fact]
        public void NamesInAnyCaseAreReadAlikeUnderATurkishCulture()
        {
            // There "I" lowers to a dotless i and "i" uppers to a dotted I.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("tr-TR");
            try
            {
                var rule = @"<DYNAMICVALUEDEPENDENCY severity=""WARNING"">
  <masterLeaf dataSource=""/project/interfaces"" leaf=""name"" idType=""ATTRIBUTE""/>
  <slaveLeaf dataSource=""/project/buses"" leaf=""iface""/>{0}
</DYNAMICVALUEDEPENDENCY>";
                Assert.Equal(Severity.Warning, Assert.Single(RuleRunner.Run(string.Format(rule, ""), Project)).Severity);
                Assert.Null(RuleRunner.Run(string.Format(rule, @"<control test=""EXIST"" leaf=""/project/missing""/>"), Project));

                // Lower-case names are checked as well, since under this culture upper-casing i
                // gives a dotted I.
                Assert.Single(RuleRunner.Run(@"<conditioneddynamicvalueconflict>
  <masterLeaf dataSource=""/project/buses"" leaf=""iface""/>
  <slaveLeaf dataSource=""/project/buses"" leaf=""iface""/>
  <controlLeaf dataSource=""/project/buses"" leaf=""iface"" mode=""single"" compare=""differs"" value=""eth0""/>
</conditioneddynamicvalueconflict>", Project));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Theory]
        [InlineData("<nosuchrule/>", "The rule name nosuchrule is not valid")]
        [InlineData(@"<dynamicvaluedependency severity=""fatal""/>", "The severity fatal is not valid")]
        [InlineData(@"<dynamicvaluedependency><masterLeaf leaf=""/project/mode""/></dynamicvaluedependency>", "The subnode slaveLeaf is mandatory for DynamicValueDependency rule")]
        [InlineData(@"<dynamicvaluedependency><masterLeaf leaf=""/project/mode"" idType=""column""/></dynamicvaluedependency>", "The additional info type column is not valid")]
        [InlineData(@"<dynamicvaluedependency><control leaf=""/project/mode""/></dynamicvaluedependency>", "The attribute test is mandatory for every rule")]
        public void BadRuleNodesThrowWhenTheRuleIsBuilt(string ruleXml, string message)
        {
            // These errors come from building the rule alone, before any project is read.
            var e = Assert.Throws<BTException>(() => RuleRunner.Build(ruleXml));

            Assert.Equal(message, e.Message);
        }

        [Fact]
        public void AMessageWithMorePlaceholdersThanArgumentsThrows()
        {
            var rule = Rule("", @"messageKey=""SVM.Messages.AddressesOverlap""");
            Localize.CallerResourceManager = new TxtResourceManager(new StringReader("SVM.Messages.AddressesOverlap={3}"));
            try
            {
                var e = Assert.Throws<BTException>(() => RuleRunner.Run(rule, Project));
                // The text {3} needs a fourth argument, and the error lists those on offer,
                // starting with the bus value wlan0.
                Assert.Contains("Available placeholders are wlan0,", e.Message);
            }
            finally
            {
                Localize.CallerResourceManager = null;
            }
        }
    }
}
