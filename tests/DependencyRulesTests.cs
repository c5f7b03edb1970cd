/*
 * Runs the presence, value and exist-on-value rules through RuleRunner, which builds each rule
 * from XML, checks that it can be applied and validates a project. The tests check how many
 * findings there are, the leaf, the item id, the absolute path of the node and the message of
 * each.
 */
using Xunit;

namespace CalraVia.SVM.Tests
{
    public class DependencyRulesTests
    {
        /// <summary>
        /// Item 1 has mode on and port 80, item 2 has mode on and no port, and item 3 has mode off
        /// and port 81. Item 3 therefore never meets a master value of "on".
        /// </summary>
        private const string Items = @"<project><devs>
  <item id=""1""><mode>on</mode><port>80</port></item>
  <item id=""2""><mode>on</mode></item>
  <item id=""3""><mode>off</mode><port>81</port></item>
</devs></project>";

        /// <summary>
        /// Both leaves use the same dataSource and the default item and id, so master and slave
        /// values of one item share the item's "id" attribute.
        /// </summary>
        private const string Leaves = @"<masterLeaf dataSource=""/project/devs"" leaf=""mode""/><slaveLeaf dataSource=""/project/devs"" leaf=""port""/>";

        [Theory]
        [InlineData("dependency", true, false, "/project/b is required by /project/a")]
        [InlineData("conflict", true, true, "/project/b is not allowed together with /project/a")]
        [InlineData("inversedependency", false, false, "/project/b is required when /project/a is missing")]
        [InlineData("inverseconflict", false, true, "/project/b is not allowed when /project/a is missing")]
        public void PresenceRuleReportsSlaveOnlyInItsCase(string rule, bool master, bool slave, string message)
        {
            // Tries all four documents: with and without a, and with and without b. Only the one
            // combination given by master and slave must give a finding; for dependency, that is a
            // present with b missing.
            foreach (bool m in new[] { true, false })
            foreach (bool s in new[] { true, false })
            {
                var pv = RuleRunner.Run($@"<{rule}><masterLeaf leaf=""/project/a""/><slaveLeaf leaf=""/project/b""/></{rule}>",
                    "<project>" + (m ? "<a/>" : "") + (s ? "<b>x</b>" : "") + "</project>");
                // Assert.Empty fails on null, so the rule's controls must let it apply to all four
                // documents.
                if (m != master || s != slave)
                {
                    Assert.Empty(pv);
                    continue;
                }
                var finding = Assert.Single(pv);
                Assert.Equal("/project/b", finding.Leaf);
                Assert.Null(finding.ItemId);
                // The path points at b only when b exists, traced as /project[1]/b[1]. When the
                // slave is missing, no node is found and the path is null.
                Assert.Equal(s ? "/project[1]/b[1]" : null, finding.AbsolutePath);
                Assert.Equal(message, finding.ItemValidityDescription);
            }
        }

        [Theory]
        [InlineData("valuedependency", "2", "/project/devs/item/port must be 80 when /project/devs/item/mode is on")]
        [InlineData("valueconflict", "1", "/project/devs/item/port must not be 80 when /project/devs/item/mode is on")]
        public void ValueRuleReportsMasterItemWithValue(string rule, string id, string message)
        {
            // For valuedependency, item 1 (port 80) passes and item 2 (mode on, no port) is
            // reported. For valueconflict, item 1 is reported because its port is 80.
            var pv = RuleRunner.Run($"<{rule}>{Leaves}<slaveLeafValue>80</slaveLeafValue><masterLeafValue>on</masterLeafValue></{rule}>", Items);

            var finding = Assert.Single(pv);
            Assert.Equal(id, finding.ItemId);
            // The finding points at the master's mode node, not at the port. item[{id}] works here
            // because the ids 1 and 2 match the items' positions.
            Assert.Equal($"/project[1]/devs[1]/item[{id}]/mode[1]", finding.AbsolutePath);
            Assert.Equal(message, finding.ItemValidityDescription);
        }

        [Theory]
        [InlineData("existonvalue", "2", "/project/devs/item/port is required when /project/devs/item/mode is on")]
        [InlineData("notexistonvalue", "1", "/project/devs/item/port is not allowed when /project/devs/item/mode is on")]
        public void ExistOnValueReportsMasterItemWithValue(string rule, string id, string message)
        {
            var pv = RuleRunner.Run($"<{rule}>{Leaves}<masterLeafValue>on</masterLeafValue></{rule}>", Items);

            var finding = Assert.Single(pv);
            Assert.Equal(id, finding.ItemId);
            Assert.Equal("/project/devs/item/port", finding.Leaf);
            Assert.Equal($"/project[1]/devs[1]/item[{id}]/mode[1]", finding.AbsolutePath);
            Assert.Equal(message, finding.ItemValidityDescription);
        }

        [Fact]
        public void ExistOnValueWithoutMasterIdLooksAtSlavesOfAnyId()
        {
            // The master is the absolute leaf /project/global, so its value has a null id. The
            // ports of every item are then slaves; ports 80 and 81 exist, so one finding is
            // reported with a null ItemId at the global node.
            var pv = RuleRunner.Run(@"<notexistonvalue><masterLeaf leaf=""/project/global""/><masterLeafValue>on</masterLeafValue>
  <slaveLeaf dataSource=""/project/devs"" leaf=""port""/></notexistonvalue>", Items.Replace("<devs>", "<global>on</global><devs>"));

            var finding = Assert.Single(pv);
            Assert.Null(finding.ItemId);
            Assert.Equal("/project[1]/global[1]", finding.AbsolutePath);
        }
    }
}
