/*
 * Runs the dynamic rules, which use the values of a master leaf as the list that the slave values
 * are checked against. The tests cover plain rules, the open-address rule that checks the text
 * before '#', and conditioned rules limited by a control leaf.
 */
using Xunit;

namespace CalraVia.SVM.Tests
{
    public class DynamicValueRulesTests
    {
        /// <summary>
        /// The interfaces are eth0 and eth1. Bus a uses eth0, b uses wlan0, and c has no iface
        /// node, so c gives no iface value at all. Only c is disabled, and a and c have equal speed
        /// and peerSpeed.
        /// </summary>
        private const string Project = @"<project>
  <interfaces><item id=""1""><name>eth0</name></item><item id=""2""><name>eth1</name></item></interfaces>
  <buses>
    <item id=""a""><iface>eth0</iface><address>eth0#3</address><enabled>1</enabled><speed>100</speed><peerSpeed>100</peerSpeed></item>
    <item id=""b""><iface>wlan0</iface><address>eth7#1</address><enabled>1</enabled><speed>100</speed><peerSpeed>10</peerSpeed></item>
    <item id=""c""><address>can0</address><enabled>0</enabled><speed>5</speed><peerSpeed>5</peerSpeed></item>
  </buses>
</project>";

        [Theory]
        [InlineData("dynamicvaluedependency", "b", "/project[1]/buses[1]/item[2]/iface[1]", "/project/buses/item/iface: value wlan0 is not one of eth0, eth1")]
        [InlineData("dynamicvalueconflict", "a", "/project[1]/buses[1]/item[1]/iface[1]", "/project/buses/item/iface: value eth0 must not be one of eth0, eth1")]
        public void DynamicValueRulesCompareSlaveValuesWithMasterValues(string rule, string itemId, string path, string message)
        {
            // The message lists the master values joined by ", ". Dependency reports b's wlan0
            // because it is not in the list. Conflict reports a's eth0 because it is in the list.
            var pv = RuleRunner.Run($@"<{rule} severity=""error"">
  <masterLeaf dataSource=""/project/interfaces"" leaf=""name""/>
  <slaveLeaf dataSource=""/project/buses"" leaf=""iface""/>
</{rule}>", Project);

            var finding = Assert.Single(pv);
            Assert.Equal(itemId, finding.ItemId);
            Assert.Equal(path, finding.AbsolutePath);
            Assert.Equal(message, finding.ItemValidityDescription);
        }

        [Fact]
        public void OpenAddressDependencyChecksTheInterfaceBeforeTheHashOfEachAddress()
        {
            // a's eth0#3 gives eth0, which passes, and b's eth7#1 gives eth7, which is reported.
            // c's can0 has no '#' and brings no finding.
            var pv = RuleRunner.Run(@"<dynamicopenaddressdependency>
  <interfacesLeaf dataSource=""/project/interfaces"" leaf=""name""/>
  <addressesLeaf dataSource=""/project/buses"" leaf=""address""/>
</dynamicopenaddressdependency>", Project);

            var finding = Assert.Single(pv);
            Assert.Equal("b", finding.ItemId);
            Assert.Equal("/project/buses/item/address: value eth7 is not one of eth0, eth1", finding.ItemValidityDescription);
        }

        [Theory]
        [InlineData("conditioneddynamicvaluedependency", "b", "/project/buses/item/peerSpeed: value 10 must be 100")]
        [InlineData("conditioneddynamicvalueconflict", "a", "/project/buses/item/peerSpeed: value 100 must differ from 100")]
        public void ConditionedRulesCompareOnlyTheItemsThatMeetTheControlLeaf(string rule, string itemId, string message)
        {
            // The control leaf keeps items a and b, whose enabled is 1. c is left out; its speeds
            // are 5 and 5, so the conflict rule would report c as well if c were checked.
            // Dependency reports b (10 against 100), and conflict reports a (100 equals 100).
            var pv = RuleRunner.Run($@"<{rule}>
  <masterLeaf dataSource=""/project/buses"" leaf=""speed""/>
  <slaveLeaf dataSource=""/project/buses"" leaf=""peerSpeed""/>
  <controlLeaf dataSource=""/project/buses"" leaf=""enabled"" compare=""equals"" value=""1""/>
</{rule}>", Project);

            var finding = Assert.Single(pv);
            Assert.Equal(itemId, finding.ItemId);
            Assert.Equal(message, finding.ItemValidityDescription);
        }
    }
}
