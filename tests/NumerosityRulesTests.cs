/*
 * Runs the count rules, which count leaf nodes across all items and report one finding with no
 * item id, and the dynamic rules, which read a bound from another leaf per item and report the
 * item that breaks its own bound. A missing or non-whole bound throws BTException with a fixed
 * message.
 */
using CalraVia.Core.Exceptions;
using Xunit;

namespace CalraVia.SVM.Tests
{
    public class NumerosityRulesTests
    {
        // 5 ports, 3 of them "on": item 1 has 2, item 2 has 1.
        private const string Project = @"<project>
  <devices>
    <item id=""1""><port>on</port><port>on</port><port>off</port></item>
    <item id=""2""><port>on</port><port>off</port></item>
  </devices>
  <limits>
    <item id=""1""><min>3</min><max>2</max><bad>x</bad></item>
    <item id=""2""><min>1</min><max>0</max><bad>y</bad></item>
  </limits>
</project>";

        private const string Leaf = @"<leaf dataSource=""/project/devices"" leaf=""port""/>";

        private static string Rule(string name, string body)
        {
            return "<" + name + " severity=\"error\">" + Leaf + body + "</" + name + ">";
        }

        /// <summary>
        /// The bounds are inclusive: minimum 5 with 5 ports found passes, and 6 fails. The
        /// _with_value rules count only the 3 ports that are "on".
        /// </summary>
        [Theory]
        [InlineData("minimum", "<value>5</value>", null)]
        [InlineData("minimum", "<value>6</value>", "/project/devices/item/port: at least 6 expected, 5 found")]
        [InlineData("maximum", "<value>5</value>", null)]
        [InlineData("maximum", "<value>4</value>", "/project/devices/item/port: at most 4 expected, 5 found")]
        [InlineData("minimum_with_value", "<value>on</value><count>3</count>", null)]
        [InlineData("minimum_with_value", "<value>on</value><count>4</count>", "/project/devices/item/port: at least 4 with value on expected, 3 found")]
        [InlineData("maximum_with_value", "<value>on</value><count>3</count>", null)]
        [InlineData("maximum_with_value", "<value>on</value><count>2</count>", "/project/devices/item/port: at most 2 with value on expected, 3 found")]
        public void CountRulesReportOnceWhenTheCountBreaksTheBound(string name, string body, string expected)
        {
            var pv = RuleRunner.Run(Rule(name, body), Project);

            if (expected == null)
            {
                Assert.Empty(pv);
                return;
            }
            var finding = Assert.Single(pv);
            Assert.Null(finding.ItemId);
            Assert.Equal(expected, finding.ItemValidityDescription);
        }

        [Theory]
        [InlineData("dynamicminimum_with_value", "min", "1", "/project/devices/item/port: at least 3 with value on expected, 2 found")]
        [InlineData("dynamicmaximum_with_value", "max", "2", "/project/devices/item/port: at most 0 with value on expected, 1 found")]
        public void DynamicRulesReportTheItemThatBreaksItsOwnBound(string name, string bound, string itemId, string expected)
        {
            // With min, item 1 has 2 "on" against 3 and is reported, while item 2 has 1 against 1
            // and passes. With max, item 1 has 2 against 2 and passes, while item 2 has 1 against
            // 0 and is reported.
            var pv = RuleRunner.Run(Rule(name, @"<value>on</value><boundLeaf dataSource=""/project/limits"" leaf=""" + bound + @"""/>"), Project);

            var finding = Assert.Single(pv);
            Assert.Equal(itemId, finding.ItemId);
            Assert.Equal(expected, finding.ItemValidityDescription);
        }

        [Theory]
        [InlineData("none", "Unable to retrieve the bounds")]
        [InlineData("bad", "An integer value is required, found x")]
        public void DynamicRuleThrowsWhenTheBoundIsMissingOrNotWhole(string bound, string message)
        {
            // The "none" leaf is absent from limits, while "bad" holds x, the first item's value,
            // which is not a whole number.
            var ex = Assert.Throws<BTException>(() => RuleRunner.Run(Rule("dynamicmaximum_with_value",
                @"<value>on</value><boundLeaf dataSource=""/project/limits"" leaf=""" + bound + @"""/>"), Project));

            Assert.Equal(message, ex.Message);
        }

        [Fact]
        public void BadNumberInTheRuleFileThrows()
        {
            // -1 is rejected with the "integer value" message, so the rule file's counts must be
            // non-negative whole numbers, and this is checked at build time.
            var ex = Assert.Throws<BTException>(() => RuleRunner.Build(Rule("minimum", "<value>-1</value>")));

            Assert.Equal("An integer value is required, found -1", ex.Message);
        }
    }
}
