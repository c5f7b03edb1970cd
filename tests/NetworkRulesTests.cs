/*
 * Runs the network rules: leaf-format checks for netmask, empty password and MAC address, address
 * checks against the item's mask, and a check for addresses shared across projects. Each test
 * builds its project inline and checks which items are reported and the message of the first
 * finding.
 */
using System.Linq;
using Xunit;

namespace CalraVia.SVM.Tests
{
    public class NetworkRulesTests
    {
        [Theory]
        [InlineData("netmask", "255.255.255.0", "255.0.255.0", "/project/ports/item/v: 255.0.255.0 is not a valid netmask")]
        [InlineData("pwdopen", "secret", "", "/project/ports/item/v: the password is empty")]
        [InlineData("macaddress", "00:1a:2B:3c:4D:5e", "00-1A-2B-3C-4D", "/project/ports/item/v: 00-1A-2B-3C-4D is not a valid MAC address")]
        public void LeafRuleReportsWrongValue(string rule, string good, string wrong, string message)
        {
            // Item 1 holds the good value and item 2 the wrong one: a mask with a hole, an empty
            // password, or dashes with only five groups. Only item 2 may be reported.
            var pv = RuleRunner.Run($@"<{rule}><leaf dataSource=""/project/ports"" leaf=""v""/></{rule}>",
                $@"<project><ports><item id=""1""><v>{good}</v></item><item id=""2""><v>{wrong}</v></item></ports></project>");

            var finding = Assert.Single(pv);
            Assert.Equal("2", finding.ItemId);
            Assert.Equal("/project[1]/ports[1]/item[2]/v[1]", finding.AbsolutePath);
            Assert.Equal(message, finding.ItemValidityDescription);
        }

        // The last two items of each project are skipped: a mask with a hole and no mask at all.
        [Theory]
        [InlineData("subnetmaskcheck", "192.168.1.10/255.255.255.0 192.168.1.255/255.255.255.0", "2",
            "/project/nets/item/ip: 192.168.1.255 is not a valid host address for netmask 255.255.255.0")]
        [InlineData("addressesoverlap", "192.168.1.10/255.255.255.0 192.168.2.1/255.255.0.0 10.0.0.1/255.255.255.0", "1,2",
            "/project/nets/item/ip: the subnet of 192.168.1.10 overlaps the subnet of 192.168.2.1")]
        public void AddressRuleReportsAddressAgainstItsMask(string rule, string addresses, string reportedIds, string firstMessage)
        {
            // Each "ip/mask" pair becomes an item whose id is its position plus one. The two items
            // appended last, one with a mask that has a hole and one with no mask, must not be
            // reported.
            var items = addresses.Split(' ').Select(a => a.Split('/')).ToList();
            items.Add(new[] { "192.255.0.255", "255.0.255.0" });
            items.Add(new[] { "192.168.1.0" });
            // A mask element is written only when the pair has one.
            var project = "<project><nets>" + string.Concat(items.Select((a, i) =>
                $"<item id=\"{i + 1}\"><ip>{a[0]}</ip>" + (a.Length > 1 ? $"<mask>{a[1]}</mask>" : "") + "</item>")) + "</nets></project>";

            var pv = RuleRunner.Run($@"<{rule}><addressLeaf dataSource=""/project/nets"" leaf=""ip""/>
  <netmaskLeaf dataSource=""/project/nets"" leaf=""mask""/></{rule}>", project);

            Assert.Equal(reportedIds, string.Join(",", pv.Select(f => f.ItemId)));
            Assert.Equal(firstMessage, pv[0].ItemValidityDescription);
        }

        [Fact]
        public void AddressOverlapMultiProjectReportsAddressOfTwoProjects()
        {
            var pv = RuleRunner.Run(@"<addressesoverlapmultiproject><addressLeaf dataSource=""/plant/projects"" leaf=""address""/></addressesoverlapmultiproject>",
                @"<plant><projects>
  <item id=""P1""><address>10.0.0.2</address><address>10.0.0.1</address><address>10.0.0.2</address></item>
  <item id=""P2""><address>10.0.0.3</address><address>10.0.0.1</address></item>
</projects></plant>");

            var finding = Assert.Single(pv);
            Assert.Equal("P1", finding.ItemId);
            Assert.Equal("/plant[1]/projects[1]/item[1]/address[2]", finding.AbsolutePath);
            Assert.Equal("Address 10.0.0.1 is used by project P1 and by project P2", finding.ItemValidityDescription);
        }
    }
}
