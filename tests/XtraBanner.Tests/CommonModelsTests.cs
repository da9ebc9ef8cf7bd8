using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using LordeTro.Shared.Domain;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models.Campaigns;
using LordeTro.XtraBanner.Common.Models.Config;
using LordeTro.XtraBanner.Common.Models.Directory;
using LordeTro.XtraBanner.Common.Models.PatternDetection;
using LordeTro.XtraBanner.Common.Models.Reporting;
using LordeTro.XtraBanner.Common.Models.Rules;
using LordeTro.XtraBanner.Common.Models.Security;
using Xunit;

namespace XtraBanner.Tests
{
    public class CommonModelsTests
    {
        private static Rule NewRule(RuleType type, string name, bool enabled = true, params BaseCondition[] conditions)
        {
            var rule = new Rule { Name = name, RuleType = type, Enabled = enabled };
            rule.ConditionsAndExceptions.AddRange(conditions);
            return rule;
        }

        [Fact]
        public void AgentSiteData_BuildsAgentViewOfSite()
        {
            var config = new SiteConfig(true);
            var dated = NewRule(RuleType.BannerRule, "dated");
            dated.StartDate = DateTime.Now.AddDays(-1);
            config.Rules.Add(dated);
            config.Rules.Add(NewRule(RuleType.BannerRule, "disabled", false));
            config.Rules.Add(NewRule(RuleType.BannerRule, "catch-all"));
            config.Rules.Add(NewRule(RuleType.BannerRule, "unreachable"));
            config.Rules.Add(NewRule(RuleType.SignatureRule, "signature"));
            config.ExcludedRecipients.Add(new ExcludedAddress { EmailAddress = "out@partner.example", IsExcluded = true });
            config.ExcludedRecipients.Add(new ExcludedAddress { EmailAddress = "back@partner.example", IsExcluded = false });
            config.DirectoryConfig.Mode = DirectoryType.Msol;
            config.SignatureServiceConfig.SignatureServiceEnabled = true;

            var data = new AgentSiteData("0001", config);

            Assert.Equal(new[] { "Do Not Enrich (Auto-generated)", "dated", "catch-all", "signature" }, data.Rules.Select(r => r.Name));
            var dne = data.Rules[0];
            Assert.Equal(new Guid("7A3CF8AA-BB54-4007-B3A1-89925DD71A66"), dne.RuleId);
            var excluded = Assert.Single(((RecipientCondition)Assert.Single(dne.ConditionsAndExceptions)).Recipients);
            Assert.Equal("out@partner.example", excluded.Address);
            Assert.Equal(UserType.Contact, excluded.Type);
            Assert.Equal(DirectoryType.Msol, data.DirectoryConfig.Mode);
            Assert.True(data.SignatureServiceEnabled);
            Assert.Same(config.DoNotEnrich, data.DoNotEnrich);
        }

        [Fact]
        public void AgentSiteData_WithoutEnabledRules_AddsNoExclusionRuleAndKeepsDirectoryNone()
        {
            var config = new SiteConfig(true);
            config.Rules.Add(NewRule(RuleType.BannerRule, "disabled", false));
            config.ExcludedRecipients.Add(new ExcludedAddress { EmailAddress = "out@partner.example", IsExcluded = true });
            config.DirectoryConfig.Mode = DirectoryType.ActiveDirectory;

            var data = new AgentSiteData("0001", config);

            Assert.Empty(data.Rules);
            Assert.Equal(DirectoryType.None, data.DirectoryConfig.Mode);
        }

        [Fact]
        public void Site_SenderDomains_ParseAndMatchFqdns()
        {
            var site = new Site { Id = " ab.c-1 " };
            site.SenderDomainsString = "*.Example.com\r\nother.org\r\n*\r\nnot a domain\r\n";

            Assert.Equal("ABC-1", site.Id);
            Assert.Equal("*.example.com\r\nother.org", site.SenderDomainsString);
            Assert.True(site.IsFqdnInSite("example.com"));
            Assert.True(site.IsFqdnInSite("Mail.EXAMPLE.com"));
            Assert.False(site.IsFqdnInSite("badexample.com"));
            Assert.True(site.IsFqdnInSite("OTHER.org"));
            Assert.False(site.IsFqdnInSite("mail.other.org"));
            Assert.False(site.IsFqdnInSite(null));

            var defaultSite = new Site(true) { IsDefault = true };
            defaultSite.SenderDomainsString = "ignored.example";
            Assert.Empty(defaultSite.SenderDomains);
            Assert.Equal("(all other domains)", defaultSite.SenderDomainsString);
            Assert.True(defaultSite.IsFqdnInSite("anything.example"));
        }

        [Fact]
        public void Rule_DateValidity()
        {
            var now = DateTime.Now;
            Assert.True(new Rule().IsDateValidNow());
            Assert.True(new Rule { StartDate = now.AddDays(-1), EndDate = now.AddDays(1) }.IsDateValidNow());
            Assert.False(new Rule { StartDate = now.AddDays(1) }.IsDateValidNow());
            Assert.False(new Rule { StartDate = now.AddDays(-2), EndDate = now.AddDays(-1) }.IsDateValidNow());
        }

        [Fact]
        public void Rule_RecipientAndGroupReferences()
        {
            var senders = new SenderCondition();
            senders.Senders.Add(new Recipient { Address = "sales@corp.example", Type = UserType.Group });
            senders.Senders.Add(new Recipient { Address = "ceo@corp.example", Type = UserType.MailUser });
            var recipients = new RecipientCondition { IsException = true };
            recipients.Recipients.Add(new Recipient { Address = "*@partner.example", Type = UserType.WildCard });
            recipients.Recipients.Add(new Recipient { Address = "staff@corp.example", Type = UserType.Group });
            var rule = NewRule(RuleType.BannerRule, "r", true, senders, recipients);

            Assert.True(rule.HasWildcardDomains());
            Assert.True(rule.HasGroupReferences());
            Assert.Equal(new[] { "sales@corp.example" }, rule.GetReferencedGroups());
            Assert.Equal(1, rule.TotalConditions);
            Assert.Equal(1, rule.TotalExceptions);

            var plain = NewRule(RuleType.BannerRule, "p", true, recipients);
            Assert.False(plain.HasGroupReferences());
            Assert.False(new Rule().HasWildcardDomains());
        }

        [Fact]
        public void DirectoryItem_GroupMembership()
        {
            var group = new DirectoryItem { SmtpAddress = "Sales@corp.example", DisplayName = "Sales", RecipientType = RecipientType.MailUniversalSecurityGroup };
            var user = new DirectoryItem { SmtpAddress = "Ann@Corp.example", DisplayName = "Ann" };

            Assert.False(user.IsGroup);
            Assert.False(user.AddMember(group));
            Assert.True(group.AddMember(user));
            Assert.False(group.AddMember(new DirectoryItem { SmtpAddress = "ann@corp.example" }));
            Assert.True(group.IsMember("ANN@corp.example"));
            Assert.True(group.IsMatching("sales@CORP.example"));

            var copy = new DirectoryItem { SmtpAddress = "sales@corp.example", DisplayName = "Sales", RecipientType = RecipientType.MailUniversalSecurityGroup, MembersIds = new List<string> { "ann@corp.example" } };
            Assert.True(group.IsSame(copy));
            copy.MembersIds[0] = "bob@corp.example";
            Assert.False(group.IsSame(copy));
        }

        [Fact]
        public void CampaignSelection_PoweredByAndIdHierarchy()
        {
            var shown = new Campaign { Banners = { new TextBanner(AbsolutePosition.TopLeft, "t", "", "", null, true), new TextBanner(AbsolutePosition.BottomLeft, "b", "", "", null, false) } };
            var hidden = new Campaign { Banners = { new TextBanner(AbsolutePosition.TopLeft, "t", "", "", null, true) } };
            var empty = new Campaign();
            var rule = new Rule { Campaigns = { shown, hidden, empty } };

            Assert.Equal(new[] { shown }, rule.GetCampaignsWithoutPoweredBy());

            var bare = new Rule { Campaigns = null };
            var hierarchy = new[] { rule, null, bare }.GetIdHierarchy();
            Assert.Equal(new[] { shown.Id, hidden.Id, empty.Id }, hierarchy[rule.RuleId]);
            Assert.Empty(hierarchy[bare.RuleId]);
            Assert.Throws<ArgumentException>(() => new[] { rule, rule }.GetIdHierarchy());
        }

        [Fact]
        public void Campaign_GetHtml_PlacesBannersAndOptOutLink()
        {
            var campaign = new Campaign
            {
                Name = "Spring",
                Banners =
                {
                    new ImageBanner(AbsolutePosition.BottomRight, "abc123.png", @"C:\art\spring.png", "https://shop.example/spring", true),
                    new TextBanner(AbsolutePosition.TopCenter, "Sale", "Line <1>", "", null, false),
                    new TextBanner(AbsolutePosition.SideLeft, "Side", "", "", null, true)
                }
            };
            var dne = new DoNotEnrichConfig { Mode = DoNotEnrichType.MailTo, DestinationEmailAddress = "optout@corp.example", LinkText = "Stop" };
            const string body = "<html><body class=x><p>Hi</p><span class=\"end-of-body\"></span><blockquote>old</blockquote></body></html>";

            var html = campaign.GetHtml(body, campaign.Id, false, dne, "ceo@corp.example", "0001");

            var top = html.IndexOf("Sale", StringComparison.Ordinal);
            Assert.True(html.IndexOf("<body class=x>", StringComparison.Ordinal) < top && top < html.IndexOf("<p>Hi</p>", StringComparison.Ordinal));
            Assert.Contains("Line &lt;1&gt;</div><div style=\"font-size:8pt; color:#808080\">Powered by XtraBanner</div>", html);
            Assert.Contains("<td style=\"width:98%; padding:0 10px; vertical-align:top\"><p>Hi</p></td>", html);
            var image = html.IndexOf("src=\"cid:abc123.png\"", StringComparison.Ordinal);
            Assert.True(html.IndexOf("<p>Hi</p>", StringComparison.Ordinal) < image && image < html.IndexOf("<span class=\"end-of-body\">", StringComparison.Ordinal));
            Assert.Contains("https://shop.example/spring?utm_source=XtraBanner&amp;utm_medium=email&amp;utm_campaign=XtraBanner-" + campaign.Id.ToString("N"), html);
            Assert.Contains("<a href=\"mailto:optout@corp.example?subject=%5BRemoval%20Code%3A%20DNE420001%5D\">Stop</a>", html);
            Assert.EndsWith("<blockquote>old</blockquote></body></html>", html);

            var preview = campaign.GetHtml("<p>x</p>", Guid.Empty, true, null, null, null);
            Assert.Contains("src=\"C:\\art\\spring.png\"", preview);
            Assert.DoesNotContain("utm_", preview);
        }

        [Fact]
        public void SecurityDefaults()
        {
            var site = new SiteSecurityConfiguration(true);
            Assert.Equal(new[] { "Administrators", "Campaign Managers", "Signature Managers", "Campaign Viewers", "Signature Viewers" }, site.Groups.Select(g => g.Name));
            Assert.Equal(Enum.GetValues(typeof(SitePermission)).Cast<int>().Select(v => (SitePermission)v), site.Groups[0].Permissions);
            Assert.Equal(MemberType.BuiltInGroup, Assert.Single(site.Groups[0].Members).Type);
            Assert.All(site.Groups.Skip(1), g => Assert.Empty(g.Members));
            Assert.All(site.Groups, g => Assert.Contains(SitePermission.Connect, g.Permissions));

            var global = new GlobalSecurityConfiguration(true);
            Assert.Equal(Enum.GetValues(typeof(GlobalPermission)).Cast<int>().Select(v => (GlobalPermission)v), global.Groups[0].Permissions);
            Assert.Equal(new List<GlobalPermission> { GlobalPermission.Connect }, global.Groups[1].Permissions);
            var agents = global.Groups[2];
            Assert.Equal("Exchange Transport Agents", agents.Name);
            Assert.Equal(new List<GlobalPermission> { GlobalPermission.Connect, GlobalPermission.GetAgentData, GlobalPermission.GetAgentDataAllSites }, agents.Permissions);
            Assert.Empty(agents.Members);

            Assert.Empty(new SiteSecurityConfiguration().Groups);
            Assert.Empty(new GlobalConfig().Security.Groups);
            Assert.Equal("Connect to Configuration Point", GlobalPermission.Connect.FriendlyName());
        }

        [Fact]
        public void PatternRules_SiteRulesWinThenOrderByPriority()
        {
            PatternDetectionRule P(string pattern, short priority, bool html) =>
                new PatternDetectionRule(pattern, pattern, priority, true, true, html, !html, false, true);

            var merged = new HashSet<PatternDetectionRule>(new[] { P("site-3", 3, true), P("site-1", 1, true) }, new PatternDetectionRuleComparer());
            merged.UnionWith(new[] { P("global-3", 3, true), P("global-2", 2, true), P("global-3-rtf", 3, false) });

            Assert.Equal(new[] { "site-1", "global-2", "site-3", "global-3-rtf" }, merged.OrderBy(r => r.Priority).Select(r => r.Pattern));
            Assert.Equal(1, merged.First().Version);
        }

        [Fact]
        public void MessageRecords_OverflowCountsMissedUntilCleared()
        {
            var records = new MessageRecordCollection(2);
            var events = new List<string>();
            records.SetOverflowEvents((s, e) => events.Add("start"), (s, e) => events.Add("exit " + e.Missed), true);

            for (var i = 0; i < 4; i++)
                records.Add("0001", "m" + i, DateTime.Now, "a@corp.example", "b@partner.example", Guid.Empty, SkipReason.NoRuleMatch);

            Assert.Equal(new[] { "m0", "m1" }, records.GetMessageCollection().Select(r => r.MessageId));
            records.Clear();
            Assert.Equal(new[] { "start", "exit 2" }, events);
            Assert.Equal(0, records.Count());
        }

        [Fact]
        public void AgentSiteData_RoundTripsOverTheWire()
        {
            var config = new SiteConfig(true);
            var rule = NewRule(RuleType.SignatureRule, "sig", true, new RemovableSubjectKeywordCondition { Keywords = { "[ext]" } });
            rule.Campaigns.Add(new Campaign { CampaignType = CampaignType.Signature, Banners = { new SignatureBanner(Guid.NewGuid(), "<b>sig</b>", AbsolutePosition.BottomLeft), new ImageBanner(AbsolutePosition.TopLeft, "f.png", null, null, false) } });
            config.Rules.Add(rule);

            var serializer = new DataContractSerializer(typeof(AgentSiteData));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, new AgentSiteData("0001", config));
            stream.Position = 0;
            var copy = (AgentSiteData)serializer.ReadObject(stream);

            var campaign = Assert.Single(Assert.Single(copy.Rules).Campaigns);
            Assert.Equal(CampaignType.Signature, campaign.CampaignType);
            Assert.IsType<SignatureBanner>(campaign.Banners[0]);
            Assert.Equal("f.png", Assert.IsType<ImageBanner>(campaign.Banners[1]).FileName);
            Assert.Equal("[ext]", Assert.Single(Assert.IsType<RemovableSubjectKeywordCondition>(Assert.Single(copy.Rules[0].ConditionsAndExceptions)).Keywords));
        }

        [Fact]
        public void AgentSiteData_WithRulesButNoExcludedRecipients_KeepsTheSiteDirectoryMode()
        {
            var config = new SiteConfig(true);
            config.Rules.Add(NewRule(RuleType.BannerRule, "catch-all"));
            config.DirectoryConfig.Mode = DirectoryType.ActiveDirectory;

            var data = new AgentSiteData("0001", config);

            Assert.Equal(new[] { "catch-all" }, data.Rules.Select(r => r.Name));
            Assert.Equal(DirectoryType.ActiveDirectory, data.DirectoryConfig.Mode);
        }
    }
}
