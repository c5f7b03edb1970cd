/*
 * Runs every single-leaf value rule over three devices and checks which ids are reported, plus the
 * path and message of the first finding. Two more tests cover reading numbers when the process
 * culture is de-DE, and a bound that is not a number, which throws when the rule is built.
 */
using System.Globalization;
using System.Linq;
using CalraVia.Core.Exceptions;
using Xunit;

namespace CalraVia.SVM.Tests
{
    public class EqualityAndRangeRulesTests
    {
        /// <summary>
        /// item="device" overrides the default item name "item".
        /// </summary>
        private const string Leaf = @"<leaf dataSource=""/project/devices"" item=""device"" leaf=""port""/>";

        // a sits on a bound of the range rules, c is not a number.
        private const string Project = @"<project><devices>
  <device id=""a""><port>80</port></device><device id=""b""><port>8080</port></device><device id=""c""><port>auto</port></device>
</devices></project>";

        /// <summary>
        /// The rules that expect "b,c" also report c's "auto", and the others don't. Bounds are
        /// inclusive: for inrange 80-1024, a's 80 passes. For outofrange 8080-9000, b's 8080 on the
        /// lower bound is reported.
        /// </summary>
        [Theory]
        [InlineData("equality", "<value>80</value>", "b,c", "value 8080 must be 80")]
        [InlineData("inequality", "<value>8080</value>", "b", "value 8080 must differ from 8080")]
        [InlineData("inclusion", "<value>80</value><value>443</value>", "b,c", "value 8080 is not one of 80, 443")]
        [InlineData("exclusion", "<value>8080</value><value>21</value>", "b", "value 8080 is not allowed (8080, 21)")]
        [InlineData("inrange", "<min>80</min><max>1024</max>", "b,c", "value 8080 is outside the range 80-1024")]
        [InlineData("outofrange", "<min>8080</min><max>9000</max>", "b", "value 8080 must be outside the range 8080-9000")]
        [InlineData("complexinrange", @"<range min=""1"" max=""10""/><range min=""20"" max=""80""/>", "b,c", "value 8080 is in none of the ranges 1-10, 20-80")]
        [InlineData("complexoutofrange", @"<range min=""1"" max=""10""/><range min=""8080"" max=""9000""/>", "b", "value 8080 is in one of the ranges 1-10, 8080-9000")]
        public void RuleReportsTheWrongValues(string rule, string subnodes, string reportedIds, string message)
        {
            var pv = RuleRunner.Run(string.Format("<{0}>{1}{2}</{0}>", rule, Leaf, subnodes), Project);

            Assert.Equal(reportedIds, string.Join(",", pv.Select(item => item.ItemId)));
            // Every case reports b first, which is the second device: device[2].
            Assert.Equal("/project[1]/devices[1]/device[2]/port[1]", pv[0].AbsolutePath);
            Assert.Equal("/project/devices/device/port: " + message, pv[0].ItemValidityDescription);
        }

        [Fact]
        public void InRangeReadsNumbersInInvariantCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            // de-DE uses a comma as its decimal separator, so only b being reported shows that
            // "1.2" and the bounds 0.5 and 1.5 are not read in the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var pv = RuleRunner.Run("<inrange>" + Leaf + "<min>0.5</min><max>1.5</max></inrange>",
                    @"<project><devices><device id=""a""><port>1.2</port></device><device id=""b""><port>1,2</port></device></devices></project>");

                Assert.Equal("b", Assert.Single(pv).ItemId);
            }
            finally
            {
                // The culture is restored in finally so that later tests see the original culture,
                // even when an assertion fails.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ABoundThatIsNotANumberThrowsWhenBuilt()
        {
            // Only Build is called, with no project, so the bound "ten" must be rejected while the
            // factory builds the rule.
            Assert.Throws<BTException>(() => RuleRunner.Build("<inrange>" + Leaf + "<min>1</min><max>ten</max></inrange>"));
        }
    }
}
