using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using LordeTro.Signatures.Common.Classes;
using LordeTro.Signatures.Common.Models;
using LordeTro.XtraBanner.Agent;
using LordeTro.XtraBanner.Agent.Classes;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models.Campaigns;
using LordeTro.XtraBanner.Common.Models.Config;
using LordeTro.XtraBanner.Common.Models.Directory;
using LordeTro.XtraBanner.Common.Models.PatternDetection;
using LordeTro.XtraBanner.Common.Models.Rules;
using Microsoft.Exchange.Data.Mime;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Email;
using Microsoft.Exchange.Data.Transport.Routing;
using Xunit;

namespace XtraBanner.Tests
{
    /// <summary>
    /// The transport agent's jobs, each message run through the agent's own event handlers by the
    /// categorizer stand-in. The configuration point's data is handed to the agent the way its update
    /// paths store a download (AgentConfig's agent data, the data-source cache, the pattern rules),
    /// since the service hands out no rules while the licence stand-in refuses.
    /// </summary>
    public class AgentTests
    {
        private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        private const string ImageName = "0a1b2c3d4e5f60718293a4b5c6d7e8f9.png";
        private static readonly Guid BannerCampaign = Guid.NewGuid();
        private static readonly Guid SignatureCampaign = Guid.NewGuid();
        private static readonly SmtpServer Server = new SmtpServer("EXCH01", new[] { "contoso.example" }, new AddressBook());
        private static readonly RoutingAgent Agent = CreateAgent();

        private static RoutingAgent CreateAgent()
        {
            var agent = new XtraBannerAgentFactory().CreateAgent(Server);

            var contoso = new SiteConfig(true);
            contoso.DoNotEnrich.Mode = DoNotEnrichType.MailTo;
            contoso.DoNotEnrich.DestinationEmailAddress = "donotenrich@contoso.example";
            contoso.ExcludedRecipients.Add(new ExcludedAddress { EmailAddress = "optout@fabrikam.example", IsExcluded = true });
            var signature = new Campaign { Id = SignatureCampaign, CampaignType = CampaignType.Signature };
            signature.Banners.Add(new SignatureBanner(Guid.NewGuid(), "<p>[[DisplayName]], Contoso Ltd.</p>", AbsolutePosition.BottomLeft));
            contoso.Rules.Add(NewRule(RuleType.SignatureRule, signature, new SenderCondition { Senders = { new Recipient { Address = "contoso.example", Type = UserType.Domain } } }));
            var banner = new Campaign { Id = BannerCampaign, Name = "Spring sale" };
            banner.Banners.Add(new ImageBanner(AbsolutePosition.BottomLeft, ImageName, null, "https://www.contoso.example/spring", true));
            banner.Banners.Add(new TextBanner(AbsolutePosition.BottomCenter, "Spring sale", "20% off", null, null, true));
            contoso.Rules.Add(NewRule(RuleType.BannerRule, banner));
            var vendor = new SiteConfig(true);
            vendor.Rules.Add(NewRule(RuleType.BannerRule, new Campaign { Banners = { new TextBanner(AbsolutePosition.TopLeft, "Vendor news", null, null, null, true) } }));

            var data = new AgentData();
            foreach (var site in new[] { ("CONTOSO", SiteStatus.Enrich, contoso), ("VENDOR", SiteStatus.Enrich, vendor),
                         ("IGNORED", SiteStatus.Ignore, new SiteConfig(true)), ("DENIED", SiteStatus.DenyWithNDR, new SiteConfig(true)) })
            {
                data.Sites.Add(new Site { Id = site.Item1, Status = site.Item2, SenderDomainsString = site.Item1.ToLower() + ".example" });
                data.SitesData.Add(new AgentSiteData(site.Item1, site.Item3) { LastUpdate = DateTime.UtcNow });
            }
            // As AgentConfig.Sites stores a download from the configuration point.
            var config = AgentConfig.Instance;
            typeof(AgentConfig).GetField("_agentData", Hidden).SetValue(config, data);
            typeof(AgentConfig).GetField("_lastDataUpdate", Hidden).SetValue(config, DateTime.UtcNow);
            typeof(AgentConfig).GetMethod("UpdateDestDneAddresses", Hidden).Invoke(config, null);
            // As AgentConfig.GetImageFile leaves a downloaded image in the agent's cache.
            var imageFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Fabrikam Software", "AgentCache", "CONTOSO");
            Directory.CreateDirectory(imageFolder);
            File.WriteAllBytes(Path.Combine(imageFolder, ImageName), Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC"));
            // As ConfigurationPointProxy.GetDataSourceContents stores the site's data source.
            var cache = new DataSourceCache();
            cache.DataSource["alice@contoso.example"] = new DataSourceUserAttributes
            {
                ["DisplayName"] = new PlaceHolderDictionaryValue { PlaceHolderOrder = 1, PlaceHolderValue = "displayName", PlaceHolderDefaultValue = "Alice Adams" }
            };
            cache.DataSource["bert@contoso.example"] = new DataSourceUserAttributes
            {
                ["DisplayName"] = new PlaceHolderDictionaryValue { PlaceHolderOrder = 1, PlaceHolderValue = "displayName", PlaceHolderDefaultValue = "Bert Brown" },
                ["Title"] = new PlaceHolderDictionaryValue { PlaceHolderOrder = 2, PlaceHolderValue = "title", PlaceHolderDefaultValue = "Buyer" }
            };
            cache.InMemoryDataSourceProvider = new InMemoryDataSourceProvider(cache.DataSource);
            typeof(XtraBannerAgent).GetField("DataSourceCache", Hidden).SetValue(null, cache);
            // As PatternDetectionRuleHandler.LoadActiveRules stores the site's pattern rules.
            var handler = PatternDetectionRuleHandler.Instance;
            typeof(PatternDetectionRuleHandler).GetField("_htmlReplyRules", Hidden).SetValue(handler, new List<PatternDetectionRule>
            {
                new PatternDetectionRule("<div id=\"divRplyFwdMsg\"", "Outlook reply header", 1, true, false, true, false, false, true)
            });
            typeof(PatternDetectionRuleHandler).GetProperty("IsDataLoaded", Hidden).SetValue(handler, true);
            return agent;
        }

        private static Rule NewRule(RuleType type, Campaign campaign, params BaseCondition[] conditions)
        {
            var rule = new Rule { RuleType = type, Enabled = true, Name = type.ToString() };
            rule.Campaigns.Add(campaign);
            rule.ConditionsAndExceptions.AddRange(conditions);
            return rule;
        }

        private static IList<MailItem> Send(string from, string to, string subject, string contentType, string body, string headers = "")
        {
            var mime = $"From: {from}\r\nTo: {to}\r\nSubject: {subject}\r\nMessage-ID: <{Guid.NewGuid():N}@test>\r\n{headers}" +
                       $"MIME-Version: 1.0\r\nContent-Type: {contentType}\r\n\r\n{body}\r\n";
            var recipients = to.Split(',').Select(r => new RoutingAddress(r.Trim()));
            var mailItem = new MailItem(new MemoryStream(Encoding.UTF8.GetBytes(mime)), new RoutingAddress(from), recipients);
            return new RoutingPipeline(Server, Agent).Process(mailItem);
        }

        private static string BodyOf(MailItem item)
        {
            using (var reader = new StreamReader(item.Message.Body.GetContentReadStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void PlainTextMessage_GetsSignatureOnly()
        {
            var item = Send("alice@contoso.example", "bob@fabrikam.example", "Lunch", "text/plain; charset=utf-8", "Shall we have lunch?").Single();

            var text = BodyOf(item);
            Assert.Equal(BodyFormat.Text, item.Message.Body.BodyFormat);
            Assert.Contains("Shall we have lunch?", text);
            Assert.Contains("Alice Adams, Contoso Ltd.", text);
            Assert.DoesNotContain("Spring sale", text);
        }

        [Fact]
        public void Signature_ConcurrentSendersEachGetTheirOwnPlaceholders()
        {
            var construct = typeof(XtraBannerAgent).GetMethod("ConstructSignatureCampaign", Hidden);
            Func<string, string> sign = sender => (string)construct.Invoke(null, new object[] { "<p>[[DisplayName]] [[Title]]</p>", sender });
            var expected = new[] { "alice@contoso.example", "bert@contoso.example" }.ToDictionary(s => s, sign);

            var results = new ConcurrentBag<bool>();
            Parallel.For(0, 2000, new ParallelOptions { MaxDegreeOfParallelism = 8 }, i =>
            {
                var sender = i % 2 == 0 ? "alice@contoso.example" : "bert@contoso.example";
                try { results.Add(sign(sender) == expected[sender]); }
                catch (TargetInvocationException) { results.Add(false); }
            });

            Assert.Contains("Bert Brown", expected["bert@contoso.example"]);
            Assert.DoesNotContain(false, results);
        }

        [Fact]
        public void HtmlMessage_GetsSignatureAndBannerWithItsImage()
        {
            var item = Send("alice@contoso.example", "bob@fabrikam.example", "Figures", "text/html; charset=utf-8",
                "<html><body><p>Hello Bob</p></body></html>").Single();

            var html = BodyOf(item);
            Assert.Contains("Alice Adams", html);
            Assert.Contains("Spring sale", html);
            var image = item.Message.Attachments.Single(a => a.FileName == "Banner1.png");
            Assert.Contains("cid:" + image.MimePart.Headers.FindFirst(HeaderId.ContentId).Value.Trim('<', '>'), html);
            Assert.Null(item.Message.MimeDocument.RootPart.Headers.FindFirst("X-LORDETRO-APPLYRULE"));
        }

        [Fact]
        public void RtfMessage_GetsSignatureAndBannerBackInRtf()
        {
            var item = Send("alice@contoso.example", "bob@fabrikam.example", "Contract", "text/rtf",
                @"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\f0 Hello Bob,\par the contract is ready.\par}").Single();

            var rtf = BodyOf(item);
            Assert.Equal(BodyFormat.Rtf, item.Message.Body.BodyFormat);
            Assert.StartsWith(@"{\rtf1", rtf);
            Assert.Contains("the contract is ready.", rtf);
            Assert.Contains("Alice Adams", rtf);
            Assert.Contains("Spring sale", rtf);
        }

        [Fact]
        public void Reply_PatternRuleFindsInsertionPointAboveQuotedText()
        {
            var item = Send("alice@contoso.example", "bob@fabrikam.example", "RE: Dates", "text/html; charset=utf-8",
                "<html><body><p>The 12th works.</p><div id=\"divRplyFwdMsg\"><b>From:</b> Bob</div><p>Can you take it on the 12th?</p></body></html>",
                "In-Reply-To: <orig@fabrikam.example>\r\n").Single();

            var html = BodyOf(item);
            var quote = html.IndexOf("divRplyFwdMsg", StringComparison.Ordinal);
            Assert.InRange(html.IndexOf("Alice Adams", StringComparison.Ordinal), 0, quote);
            Assert.InRange(html.IndexOf("Spring sale", StringComparison.Ordinal), 0, quote);
        }

        [Fact]
        public void ExcludedRecipient_IsForkedOffAndGetsNoBanner()
        {
            var items = Send("alice@contoso.example", "bob@fabrikam.example, optout@fabrikam.example", "Kick-off", "text/html; charset=utf-8",
                "<html><body><p>Kick-off on Monday.</p></body></html>");

            Assert.Equal(2, items.Count);
            var excluded = items.Single(i => i.Recipients.Single().Address.ToString() == "optout@fabrikam.example");
            var other = items.Single(i => i.Recipients.Single().Address.ToString() == "bob@fabrikam.example");
            Assert.DoesNotContain("Spring sale", BodyOf(excluded));
            Assert.Contains("Spring sale", BodyOf(other));
        }

        [Fact]
        public void DoNotEnrichRemovalMail_DropsTheRemovalMailbox()
        {
            var items = Send("optout@fabrikam.example", "donotenrich@contoso.example", "[Removal Code: DNE42CONTOSO]",
                "text/plain; charset=utf-8", "Please do not enrich emails sent to me.");

            Assert.Empty(items);
        }

        [Fact]
        public void IgnoredSite_MessageLeavesUnchanged()
        {
            const string body = "<html><body><p>All green.</p></body></html>";
            var item = Send("ian@ignored.example", "bob@fabrikam.example", "Status", "text/html; charset=utf-8", body).Single();

            Assert.Equal(body, BodyOf(item).Trim());
            Assert.Contains(StatsCache.Instance.GetMessageCollection(), r => r.SiteId == "IGNORED" && r.SkipReason == SkipReason.SitePolicy);
        }

        [Fact]
        public void DeniedSite_SenderGetsNonDeliveryReport()
        {
            var ndr = Send("dan@denied.example", "bob@fabrikam.example", "Offer", "text/plain; charset=utf-8", "Our offer.").Single();

            Assert.Equal("dan@denied.example", ndr.Recipients.Single().Address.ToString());
            Assert.Equal("Undeliverable: Offer", ndr.Message.Subject);
            using (var reader = new StreamReader(ndr.GetMimeReadStream()))
            {
                Assert.Contains("551 5.7.1 Unable to relay, rejected by XtraBanner site policy", reader.ReadToEnd());
            }
        }

        [Fact]
        public void Stats_ReachTheStatsCache()
        {
            Send("alice@contoso.example", "stats@fabrikam.example", "Stats", "text/html; charset=utf-8", "<html><body><p>Hi</p></body></html>");

            var records = StatsCache.Instance.GetMessageCollection().Where(r => r.Recipient == "stats@fabrikam.example").ToList();
            Assert.Contains(records, r => r.SiteId == "CONTOSO" && r.CampaignId == BannerCampaign && r.SkipReason == SkipReason.None);
            Assert.Contains(records, r => r.SiteId == "CONTOSO" && r.CampaignId == SignatureCampaign && r.SkipReason == SkipReason.None);
        }

        [Fact]
        public void StatisticsDomainSender_IsRoutedThroughStatisticsAddressSpace()
        {
            var item = Send("carol@vendor.example", "bob@fabrikam.example", "News", "text/html; charset=utf-8", "<html><body><p>News</p></body></html>").Single();

            Assert.Equal("ROUTEBYSENDER", item.Recipients.Single().RoutingOverride?.Domain);
            Assert.Contains("Vendor news", BodyOf(item));
        }

        [Fact]
        public void StatisticsDomainSender_KeepsAnAccentedAttachmentName()
        {
            var item = Send("carol@vendor.example", "bob@fabrikam.example", "Menu", "multipart/mixed; boundary=\"b1\"",
                "--b1\r\nContent-Type: text/html; charset=utf-8\r\n\r\n<html><body><p>Menu</p></body></html>\r\n" +
                "--b1\r\nContent-Type: application/pdf\r\nContent-Disposition: attachment; filename*=utf-8''Men%C3%BC.pdf\r\n\r\nx\r\n--b1--").Single();

            Assert.Equal("ROUTEBYSENDER", item.Recipients.Single().RoutingOverride?.Domain);
            Assert.Equal("Men\u00fc.pdf", item.Message.Attachments.Single().FileName);
        }

        [Fact]
        public void MessageWithoutBody_LeavesUnchanged()
        {
            var item = Send("alice@contoso.example", "bob@fabrikam.example", "(no text)", "multipart/mixed; boundary=\"b1\"",
                "--b1\r\nContent-Type: application/octet-stream; name=\"figures.csv\"\r\nContent-Disposition: attachment; filename=\"figures.csv\"\r\n\r\nq1,100\r\n--b1--").Single();

            Assert.Equal(BodyFormat.None, item.Message.Body.BodyFormat);
            Assert.Equal("figures.csv", item.Message.Attachments.Single().FileName);
            Assert.Null(item.Message.MimeDocument.RootPart.Headers.FindFirst("X-LORDETRO-APPLYRULE"));
        }
    }
}
