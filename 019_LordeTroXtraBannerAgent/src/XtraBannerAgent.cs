/*
 * Runs as an Exchange routing agent that adds signature and banner campaigns to outgoing mail over
 * three transport events. The submitted handler applies site policy (drop, deny with NDR, ignore)
 * and handles do-not-enrich removal requests. It then evaluates signature and banner rules for the
 * message and for each recipient, forks off recipients that match only in part, and leaves its
 * decisions in custom headers. The resolved handler reroutes tagged mail from configured sender
 * domains through a statistics address space. The routed handler reads the rule and site headers
 * back, converts text or RTF to HTML, marks the end of the body, and inserts campaign HTML and
 * inline images. Its finally block strips the custom headers again, while static caches and a
 * shared placeholder lock are used by every instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Exchange.Data.ContentTypes.Tnef;
using Microsoft.Exchange.Data.Mime;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Email;
using Microsoft.Exchange.Data.Transport.Routing;
using Microsoft.Exchange.Data.Transport.Smtp;
using LordeTro.Shared.Infrastructure;
using LordeTro.XtraBanner.Agent.Classes;
using ConfigSite = LordeTro.XtraBanner.Common.Models.Config.Site;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models.Config;
using LordeTro.XtraBanner.Common.Models.Directory;
using LordeTro.XtraBanner.Common.Models.PatternDetection;
using CampaignBase = LordeTro.XtraBanner.Common.Models.Campaigns.BaseBanner;
using SignatureCampaignBanner = LordeTro.XtraBanner.Common.Models.Campaigns.SignatureBanner;
using BannerCampaignBanner = LordeTro.XtraBanner.Common.Models.Campaigns.ImageBanner;
using Rule = LordeTro.XtraBanner.Common.Models.Rules.Rule;

namespace LordeTro.XtraBanner.Agent
{
    // ReSharper disable once InconsistentNaming
    public sealed class XtraBannerAgent : RoutingAgent
    {
        /// <summary>
        /// Holds the id of each signature rule already evaluated; SkipRule compares these values so
        /// a message that already carries a rule's id, such as a copy produced by Fork, does not
        /// have that rule evaluated a second time.
        /// </summary>
        private const string CustomHeaderInspectedSignature = "X-LORDETRO-INSPECTED-SIGNATURE";
        /// <summary>
        /// Kept apart from the signature header, so a rule id marked by the signature loop never
        /// makes the banner loop skip a rule, and the reverse.
        /// </summary>
        private const string CustomHeaderInspectedBanner = "X-LORDETRO-INSPECTED-BANNER";
        /// <summary>
        /// Added once per matched rule by the submitted handler; the resolved handler reroutes only
        /// messages that carry it, and the routed handler turns each value back into a rule of the
        /// site by comparing it with RuleId.
        /// </summary>
        private const string CustomHeaderRuleToApply = "X-LORDETRO-APPLYRULE";
        /// <summary>
        /// Added next to each rule header; the routed handler looks up the site configuration by
        /// this value and leaves the body unchanged when the header is absent.
        /// </summary>
        private const string CustomHeaderSiteId = "X-LORDETRO-SITEID";
        /// <summary>
        /// Values are Base64 text written by AddCustomTextHeader when CheckSubjectBlockKeywords
        /// finds a keyword; RemoveSubjectBlockKeywords later decodes them, deletes each keyword
        /// from the subject and drops the matching header.
        /// </summary>
        private const string CustomHeaderRemovableSubjectKeywords = "X-LORDETRO-RKW";
        /// <summary>
        /// Not added by this class; the routed handler removes it in both branches of its finally
        /// block.
        /// </summary>
        private const string CustomHeaderSiteAuth = "X-LORDETRO-AUTH";
        /// <summary>
        /// Empty span that MarkEndOfBody inserts into the HTML body at the index reported by
        /// pattern detection.
        /// </summary>
        private const string CustomMarkEndOfBodyTag = "<span class=end-of-body></span>";
	    /// <summary>
	    /// Set to the Base64 form of "Html" after the routed handler converts a text or RTF body;
	    /// GetMessageConvertedBodyFormat reads it so MarkEndOfBody and the last step of the routed
	    /// handler know the body was converted.
	    /// </summary>
	    private const string CustomHeaderMessageConvertedFormat = "X-LORDETRO-CONVERTED-FORMAT";

        // ReSharper disable once InconsistentNaming
        private static readonly SmtpResponse SiteRejectedResponse = new SmtpResponse("551", "5.7.1",
            "Unable to relay, rejected by XtraBanner site policy");
        private static readonly SmtpResponse AuthRejectedSpf = new SmtpResponse("550", "5.7.1", 
            "SPF unauthorized mail is prohibited by XtraBanner");
        private static readonly SmtpResponse AuthRejectedResponse = new SmtpResponse("504", "5.7.4", 
            "XtraBanner authentication failed for this site");
        /// <summary>
        /// Server passed to the constructor; IsOutgoingMessage uses its accepted domains, and the
        /// rule checks hand it on. When it is null, direction cannot be decided and mail counts as
        /// outgoing.
        /// </summary>
        private readonly SmtpServer _server;
        /// <summary>
        /// Static, so the functional-beta warning goes to the event log once for all instances of
        /// the agent type, not once per instance.
        /// </summary>
        private static bool _betaStatusWarning;
        /// <summary>
        /// Matches "&lt;img" up to the first following "&gt;"; [\w\W] matches any character
        /// including line breaks, so a tag split over lines is still matched. Used to strip images
        /// when the body was plain text.
        /// </summary>
        private static readonly Regex RgxImageTag = new Regex("<img([\\w\\W]+?)>", RegexOptions.Multiline);
        /// <summary>
        /// Matches a whole anchor with its text: for &lt;a href="x"&gt;site&lt;/a&gt; the lazy
        /// group runs to the first "&lt;/a&gt;" ("&gt;*" may match nothing), so the link and the
        /// word "site" are both removed.
        /// </summary>
        private static readonly Regex RgxHyperlinkTag = new Regex("<a ([\\w\\W]+?)>*</a>", RegexOptions.Multiline);

        internal static Dictionary<string, string> ImagePaths = new Dictionary<string, string>();
        /// <summary>
        /// Static per-address data shared by all instances; this class only reads it. Both handlers
        /// look up the sender's lowercased SMTP address, and ConstructSignatureCampaign takes that
        /// address's placeholder values from it.
        /// </summary>
        internal static DataSourceCache DataSourceCache;
        /// <summary>
        /// Guards the single PlaceHolderModifer instance, whose state is set and read in several
        /// steps by ConstructSignatureCampaign.
        /// </summary>
        private static readonly object PlaceHolderModiferLock = new object();
        /// <summary>
        /// Constructor
        /// </summary>
        public XtraBannerAgent(SmtpServer server)
        {
            _server = server;
            // Beta status is checked on each construction; an expired beta returns before any
            // handler is attached, so that instance never sees a message.
            var betaStatus = Globals.GetBetaStatus();
            if (betaStatus == BetaStatus.FunctionalBeta)
            {
                // Only the first instance to see a functional beta logs it; later instances skip
                // the event log entry.
                if (!_betaStatusWarning)
                {
                    Logger.Instance.WriteToEventViewer(betaStatus.GetMessage(), EventSeverity.Error, 1);
                    _betaStatusWarning = true;
                }
            }
            else if (betaStatus == BetaStatus.ExpiredBeta)
            {
                Logger.Instance.WriteToEventViewer(betaStatus.GetMessage(), EventSeverity.Critical, 1);
                return;
            }
            // Exchange raises these events in the order submitted, resolved, routed for each
            // message, so the headers written on submit are present when the other two handlers
            // run.
            OnSubmittedMessage += BannerTransportAgent_OnSubmittedMessage;
            OnResolvedMessage += BannerTransportAgent_OnResolvedMessage;
            OnRoutedMessage += BannerTransportAgent_OnRoutedMessage;
            Logger.Instance.WriteToLogFile("Agent instance created.");
        }

        /// <summary>
        /// Reroutes a message only when it is handled, outgoing, tagged with a rule id by the
        /// submitted handler, and its sender domain appears in AllowedStatisticsDomains. Every
        /// recipient is then sent through the StatisticsAddressSpace routing domain, and attachment
        /// names that look like misread UTF-8 are repaired.
        /// </summary>
        private void BannerTransportAgent_OnResolvedMessage(ResolvedMessageEventSource source, QueuedMessageEventArgs e)
        {
            var eMailItem = e.MailItem;
            var betaStatus = Globals.GetBetaStatus();
            // Expiry is checked again at every event, so an instance built before the beta expired
            // stops acting once it has expired.
            if (betaStatus == BetaStatus.ExpiredBeta)
            {
                Logger.Instance.WriteToEventViewer(betaStatus.GetMessage(), EventSeverity.Error, 1);
                return;
            }

            GlobalFunctions.WriteToLogFileDebug(nameof(OnResolvedMessage), eMailItem.Message.Subject,
                $"message from '{eMailItem.Sender()}' is being resolved on XTRABANNER Transport Agent.");

            try
            {

				var foundResolvedDomain = false;

                // Signed or encrypted, opaque, system and non-IPM messages are left alone, the
                // same filter the other two handlers apply.
                if (!IsHandledMessage(eMailItem))
                {
                    GlobalFunctions.WriteToLogFileDebug(nameof(OnResolvedMessage), eMailItem.Message.Subject,
                        "message was of an unhandled type, it will not be changed.");
                    return;
                }
                if (!IsOutgoingMessage(eMailItem))
                {
                    return;
                }
                
                // Messages that matched no rule on submit carry no rule header and keep their
                // normal routing.
                if (eMailItem.Message.MimeDocument.RootPart.Headers.FindFirst(CustomHeaderRuleToApply) == null)
                {
                    GlobalFunctions.WriteToLogFileDebug(nameof(OnResolvedMessage), eMailItem.Message.Subject,
                        "custom header 'X-LORDETRO-APPLYRULE' was not found. Skip processing.");
                    return;
                }
                
                // Both settings must be non-empty; if either is missing, no message is rerouted.
                var statisticsAddressSpace = GlobalFunctions.GetConfigParam("StatisticsAddressSpace");
                if (string.IsNullOrEmpty(statisticsAddressSpace))
                {
                    GlobalFunctions.WriteToLogFileDebug(nameof(OnResolvedMessage), eMailItem.Message.Subject,
                        "No Statistics Address Space was configured.");
                    return;
                }

                var allowedStatisticsDomains = GlobalFunctions.GetConfigParam("AllowedStatisticsDomains");
                if (string.IsNullOrEmpty(allowedStatisticsDomains))
                {
                    GlobalFunctions.WriteToLogFileDebug(nameof(OnResolvedMessage), eMailItem.Message.Subject,
                        "No Allowed Statistics Domains were configured.");
                    return;
                }
                GlobalFunctions.WriteToLogFileDebug(nameof(OnResolvedMessage), eMailItem.Message.Subject,
                    $"Read list of approved statistics domains: {allowedStatisticsDomains}.");

                // The list is split on ';' with no trimming; each entry is compared with the
                // sender domain after lowercasing both, so "A.example" matches "a.example" but an
                // entry " b.example" with a leading space never matches.
                var allowedStatisticsDomainsArray = allowedStatisticsDomains.Split(';');
                foreach (var domainName in allowedStatisticsDomainsArray)
                {
                    GlobalFunctions.WriteToLogFileDebug(nameof(OnResolvedMessage), eMailItem.Message.Subject,
                        $"Testing if sender domain {eMailItem.Sender().DomainPart} requires statistics rerouting.");
                    if (string.CompareOrdinal(eMailItem.Sender().DomainPart.ToLower(), domainName.ToLower()) != 0)
                    {
                        GlobalFunctions.WriteToLogFileDebug(nameof(OnResolvedMessage), eMailItem.Message.Subject,
                            $"Sender domain {eMailItem.Sender().DomainPart} did not match domain {domainName}, message did not require statistics rerouting.");
                    }
                    else
                    {
                        GlobalFunctions.WriteToLogFileDebug(nameof(OnResolvedMessage), eMailItem.Message.Subject,
                            $"Sender domain {eMailItem.Sender().DomainPart} did match domain {domainName}, message did require statistics rerouting.");
						foundResolvedDomain = true;
                        // One routing domain is built from the configured address space, and the
                        // override is set on each recipient, so the whole message leaves through
                        // the connector for that space.
                        var statsDomain = new RoutingDomain(statisticsAddressSpace);
                        foreach (var rcpt in eMailItem.Recipients)
                        {
                            rcpt.SetRoutingOverride(statsDomain);
                        }
                        GlobalFunctions.WriteToLogFileDebug(nameof(OnResolvedMessage), eMailItem.Message.Subject,
                            $"Routed message through the {statisticsAddressSpace} connector for the domain {domainName}.");
					}
				}
				// Only rerouted messages have their attachment names examined.
				if (foundResolvedDomain)
				{
					GlobalFunctions.WriteToLogFileDebug(nameof(OnResolvedMessage), eMailItem.Message.Subject,
						"Converting file names to UTF-8 for better compatibility '");
					foreach (var attachment in eMailItem.Message.Attachments)
					{
						var fileNameBeforeConversion = attachment.FileName;
						// The name's bytes in the system default code page are read as UTF-8; for
						// example "cafÃ©", which is the UTF-8 bytes of "café" shown in code page
						// 1252, decodes to "café", and encoding "café" back gives "cafÃ©" again,
						// so it is replaced.
						var encodedValue = Encoding.Default.GetBytes(attachment.FileName);
						var decodedValue = Encoding.UTF8.GetString(encodedValue);
						// Only a name whose bytes are UTF-8 read as the default code page is converted: a name decoded right does not come back from its UTF-8 form.
						if (string.CompareOrdinal(decodedValue, fileNameBeforeConversion) != 0
							&& string.CompareOrdinal(Encoding.Default.GetString(Encoding.UTF8.GetBytes(decodedValue)), fileNameBeforeConversion) == 0)
						{
							GlobalFunctions.WriteToLogFileDebug(nameof(OnResolvedMessage), eMailItem.Message.Subject,
								"File name before UTF-8 conversion '" + fileNameBeforeConversion + "'");
							// Setting FileName renames the attachment in the message itself; names
							// that fail either comparison keep their original value.
							attachment.FileName = decodedValue;
							GlobalFunctions.WriteToLogFileDebug(nameof(OnResolvedMessage), eMailItem.Message.Subject,
								"File name after UTF-8 conversion '" + attachment.FileName);
						}
					}
				}

			}
			catch (Exception ex) when (!Debugger.IsAttached)
            {
                // While no debugger is attached, exceptions are logged and swallowed so the
                // message moves on unchanged; with a debugger attached they propagate.
                Logger.Instance.WriteException(ex, $"OnResolvedMessage [{eMailItem.Message.Subject}]{ex.StackTrace}");
			}
		}

		/// <summary>
		/// Applies site policy and picks the rules for each message, in this order: beta check,
		/// empty-sender mail, do-not-enrich removal, direction, sender-site status, message type,
		/// site rules, background data loads, the signature rule loop, an HTML/RTF gate, and the
		/// banner rule loop. The results are left as headers for the routed handler, and statistics
		/// are recorded for each skip reason.
		/// </summary>
		private void BannerTransportAgent_OnSubmittedMessage(SubmittedMessageEventSource source, QueuedMessageEventArgs e)
        {
            try
            {
                var betaStatus = Globals.GetBetaStatus();
                if (betaStatus == BetaStatus.ExpiredBeta)
                {
                    Logger.Instance.WriteToEventViewer(betaStatus.GetMessage(), EventSeverity.Error, 1);
                    return;
                }

                GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                    $"message from '{e.MailItem.Sender()}' submitted to XTRABANNER Transport Agent.");
                // A "<>" sender marks bounce and notification mail. System messages that came in
                // by SMTP are left untouched; for other such mail, any recipient whose domain has
                // no site, or whose site drops or denies, is removed without a DSN.
                if (e.MailItem.Sender().ToString() == "<>")
                {
                    if (e.MailItem.Message.IsSystemMessage
                        && e.MailItem.InboundDeliveryMethod == DeliveryMethod.Smtp)
                    {
                        GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                            "message is a locally-originated system message, ignoring.");
                        return;
                    }
                    GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                        $"message with empty sender. Sender.SmtpAddress='{e.MailItem.Message.Sender.SmtpAddress}', MapiMessageClass='{e.MailItem.Message.MapiMessageClass}', OriginalAuthenticator='{e.MailItem.OriginalAuthenticator}', OriginatingDomain='{e.MailItem.OriginatingDomain}', IsSystem='{e.MailItem.Message.IsSystemMessage}'");
                    // Iterates over a copy of the recipients, so removing one inside the loop does
                    // not disturb the enumeration.
                    foreach (var recipient in e.MailItem.Recipients.ToList())
                    {
                        // With no sender domain to go by, the recipient's domain chooses the site.
                        var site = GetSiteBySenderDomain(recipient.Address.DomainPart);
                        if (site == null || site.Status == SiteStatus.DenyWithNDR || site.Status == SiteStatus.DropSilently)
                        {
                            GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                                $"suspicious message to '{recipient.Address}' was dropped.", EventSeverity.Warning);
                            e.MailItem.Recipients.Remove(recipient);
                        }
                    }
                    GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                        "message is a remote-originated system message, ignoring.");
                    return;
                }

                // Runs before the direction check, so removal requests sent to a do-not-enrich
                // address are handled even for incoming mail. It may remove that recipient.
                HandleDneRemovalMessage(e.MailItem);


                // For incoming mail only the default site's status matters. Deny and drop remove
                // every recipient, and the handler then returns because rules are never evaluated
                // for incoming mail.
                if (!IsOutgoingMessage(e.MailItem))
                {
                    var defaultSite =
                        AgentConfig.Instance.Sites.FirstOrDefault(
                            s => s.IsDefault);
                    if (defaultSite != null)
                    {
                        if (defaultSite.Status == SiteStatus.DenyWithNDR ||
                            defaultSite.Status == SiteStatus.DropSilently)
                        {
                            // Example: DenyWithNDR on a non-system message gives true, and each
                            // recipient is removed with a failure DSN carrying 551 5.7.1;
                            // DropSilently, or a system message, removes recipients with no DSN.
                            var dsn = !e.MailItem.Message.IsSystemMessage && defaultSite.Status == SiteStatus.DenyWithNDR;
                            GlobalFunctions.WriteToLogFileDebug($"{nameof(OnSubmittedMessage)}",
                                e.MailItem.Message.Subject,
                                $"Default site '{defaultSite.Id}' status set to '{defaultSite.Status}', dropping all recipients {(dsn ? "with NDR" : "silently")}.");
                            foreach (var recipient in e.MailItem.Recipients.ToList())
                            {
                                if (dsn)
                                {
                                    e.MailItem.Recipients.Remove(recipient, DsnType.Failure, SiteRejectedResponse);
                                }
                                else
                                {
                                    e.MailItem.Recipients.Remove(recipient);
                                }
                            }
                        }
                    }
                    return;
                }

                // The do-not-enrich step above may have removed the only recipient.
                if (!e.MailItem.Recipients.Any())
                {
                    GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                        "no recipients in this message, quit processing");
                    return;
                }
                // The first site whose IsFqdnInSite accepts the sender domain is used; without one
                // the message goes on unchanged and nothing is recorded.
                var senderSite = GetSiteBySenderDomain(e.MailItem.Sender().DomainPart);
                if (senderSite == null)
                {
                    GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                        $"cannot identify site for sender '{e.MailItem.Sender()}', quit processing", EventSeverity.Warning);
                    return;
                }

                GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                    $"message from '{e.MailItem.Sender()}' correlates with site '{senderSite.Id}'.");

                // Ignore delivers the message unchanged but still records a SitePolicy statistic.
                if (senderSite.Status == SiteStatus.Ignore)
                {
                    GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                        "Site status set to 'Ignore', skipping.");
                    AddMessageRecords(senderSite.Id, e.MailItem, SkipReason.SitePolicy);
                    return;
                }
                if (senderSite.Status == SiteStatus.DropSilently)
                {
                    GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                        "Site status set to 'DropSilently', dropping all recipients.");
                    foreach (var recipient in e.MailItem.Recipients.ToList())
                    {
                        e.MailItem.Recipients.Remove(recipient);
                    }
                    
                    AddMessageRecords(senderSite.Id, e.MailItem, SkipReason.SitePolicy);

                    return;
                }
                // System messages are removed without a DSN; any other message gets a failure DSN
                // with the site-policy response for each recipient.
                if (senderSite.Status == SiteStatus.DenyWithNDR)
                {
                    GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                        "Site status set to 'DenyWithNDR', denying all recipients with NDR.");
                    foreach (var recipient in e.MailItem.Recipients.ToList())
                    {
                        if (e.MailItem.Message.IsSystemMessage)
                        {
                            e.MailItem.Recipients.Remove(recipient);
                        }
                        else
                        {
                            e.MailItem.Recipients.Remove(recipient, DsnType.Failure, SiteRejectedResponse);
                        }
                    }

                    AddMessageRecords(senderSite.Id, e.MailItem, SkipReason.SitePolicy);

                    return;
                }

                // Placed after the site-status checks, so drop and deny policy also applies to
                // signed, encrypted and non-IPM messages.
                if (!IsHandledMessage(e.MailItem))
                {
                    GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                        "message was of an unhandled type, it will not be changed.");
                    AddMessageRecords(senderSite.Id, e.MailItem, SkipReason.UnhandledType);
                    return;
                }

                if (!e.MailItem.Recipients.Any())
                {
                    GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                        "no recipients in this message, quit processing");
                    return;
                }

                // Per-site rules and settings; null means the site exists but has no usable data.
                var siteConfig = AgentConfig.Instance.GetSiteData(senderSite.Id);
                if (siteConfig == null)
                {
                    GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                        $"Invalid configuration for site '{senderSite.Id}', skipping message.");
                    return;
                }

                if (siteConfig.Rules == null || !siteConfig.Rules.Any())
                {
                    GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                        $"No enabled rules were found for this site, skip processing.");
                    AddMessageRecords(senderSite.Id, e.MailItem, SkipReason.NoRules);
                    return;
                }
                // When the signature service is on and the shared data source is empty, a
                // background thread asks for the site's data and this message does not wait. A
                // message checked before the load completes can therefore take the
                // NoMatchInDataSource path below.
                if (siteConfig.SignatureServiceEnabled)
                {
                    if (DataSourceCache?.DataSource == null || DataSourceCache.DataSource.Count == 0)
                    {
                        //loading data from config point in a thread
                        var ThreadStart = new ThreadStart(
                            () =>
                            {
                                ConfigurationPointProxy.Instance.GetDataSourceContents(senderSite.Id);
                            });
                        new Thread(ThreadStart).Start();
                    }
                }

                // A thread is started for every submitted message; the IsDataLoaded test inside it
                // decides whether rules are loaded. MarkEndOfBody later matches the body against
                // these rules.
                var ThreadStartForPatternDetection = new ThreadStart(
                            () =>
                            {
                                if(!PatternDetectionRuleHandler.Instance.IsDataLoaded)
                                {
                                    PatternDetectionRuleHandler.Instance.LoadActiveRules(senderSite.Id);
                                }
                            });
                new Thread(ThreadStartForPatternDetection).Start();



                GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                    $"evaluating rules for message with {e.MailItem.Recipients.Count} recipient(s).");
                // Set when any rule is tagged, whether or not a fork happened; it only decides
                // whether NoRuleMatch is recorded at the end.
                var messageForked = false;
                var messageHeaders = e.MailItem.Message.MimeDocument.RootPart.Headers;

                // Only the inspected values the message carried before this pass decide which
                // rules SkipRule bypasses.
                var headerValues = messageHeaders.FindAll(CustomHeaderInspectedSignature).Select(h => h.Value);

				var CanLoadData = true;
				// This runs whether or not the signature service is enabled. If the sender's
				// lowercased address is not in the data source, NoMatchInDataSource is recorded
				// and the signature loop stops at its first rule, while banner rules below still
				// run.
				if(DataSourceCache?.DataSource == null || DataSourceCache.DataSource.Count <= 0 ||
					  !DataSourceCache.DataSource.ContainsKey(e.MailItem.Message.Sender.SmtpAddress.ToLower()))
				{
					GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
						$"Could not find address: {e.MailItem.Message.Sender.SmtpAddress.ToLower()} in data source.", EventSeverity.Error);
					AddMessageRecords(siteConfig.SiteId, e.MailItem, SkipReason.NoMatchInDataSource);
					CanLoadData = false;
				}
				// Rules are taken in the order of siteConfig.Rules, and every signature rule that
				// matches is tagged, not only the first.
				foreach (var signatureRule in siteConfig.Rules.Where(b => b.RuleType == RuleType.SignatureRule))
                {
					if (!CanLoadData)
						break;
					if (SkipRule(headerValues, $"{signatureRule.RuleId}"))
                    {
                        GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                            $"signature rule '{signatureRule.Name}' was already checked before forking, skipping.");
                        continue;
                    }

                    GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                        $"processing signature rule: [{signatureRule.Priority}] {signatureRule.Name}");
                    // Despite its name, this holds the last header; InsertBefore puts the new
                    // header just ahead of it, so [.., X, Y] becomes [.., X, new, Y].
                    var firstHeader = messageHeaders.LastChild;
                    // The rule is marked as inspected before the enabled and date checks, so a
                    // disabled or out-of-date rule is also skipped on a later pass.
                    messageHeaders.InsertBefore(new TextHeader(CustomHeaderInspectedSignature, $"{signatureRule.RuleId}"),
                        firstHeader);

                    if (!signatureRule.Enabled)
                    {
                        GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                            "signature rule is not enabled");
                        continue;
                    }
                    if (!signatureRule.IsDateValidNow())
                    {
                        GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                            "signature rule dates do not apply");
                        continue;
                    }
                    // First stage: every condition except RecipientCondition is checked once for
                    // the message. Only if it passes does the second stage test the recipient
                    // conditions for each recipient in turn.
                    if (!EvaluateRule(signatureRule, e.MailItem, null, RuleEvaluation.CheckMessageConditions, siteConfig))
                    {
                        GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                            $"signature rule '{signatureRule.Name}' does not match, moving to next signature rule.");
                        continue;
                    }
                    GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                        $"found a partial match for signature rule: '{signatureRule.Name}', continuing to recipients evaluation.");

                    var matchingRecipients = new List<EnvelopeRecipient>();
                    foreach (var recipient in e.MailItem.Recipients)
                    {
                        if (EvaluateRule(signatureRule, e.MailItem, recipient, RuleEvaluation.CheckRecipientConditions, siteConfig))
                        {
                            GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                                $"found a perfect match: {signatureRule.Name}");
                            matchingRecipients.Add(recipient);
                        }
                    }

                    if (!matchingRecipients.Any())
                    {
                        GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                            $"signature rule '{signatureRule.Name}' does not match, moving to next signature rule.");
                        continue;
                    }

                    // Example: with 5 recipients and 2 matching, Fork is called with those 2; with
                    // 5 of 5 matching no copy is made. In both cases the rule and site headers are
                    // then added to the message this handler holds.
                    if (matchingRecipients.Count < e.MailItem.Recipients.Count)
                    {
                        GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                            $"forking message for {matchingRecipients.Count} recipient(s).");
                        source.Fork(matchingRecipients);
                    }
                    else
                    {
                        GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                            $"same signature rule for all {matchingRecipients.Count} recipient(s), no forking needed.");
                    }
                    firstHeader = messageHeaders.LastChild;
                    messageHeaders.InsertBefore(new TextHeader(CustomHeaderRuleToApply, $"{signatureRule.RuleId}"), firstHeader);
                    messageHeaders.InsertBefore(new TextHeader(CustomHeaderSiteId, senderSite.Id), firstHeader);
                    messageForked = true;
                }

                // Plain-text messages stop here, before banner rules, and record NotHtmlFormat;
                // signature rules tagged above still apply to them in the routed handler.
                if (e.MailItem.Message.Body.BodyFormat != BodyFormat.Html &&
                    e.MailItem.Message.Body.BodyFormat != BodyFormat.Rtf)
                {
                    GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                        "message is not in HTML format, skip processing.");
                    AddMessageRecords(senderSite.Id, e.MailItem, SkipReason.NotHtmlFormat);
                    return;
                }

                // The banner loop reads its own inspected header and starts from the values
                // present before its rules are marked.
                headerValues = messageHeaders.FindAll(CustomHeaderInspectedBanner).Select(h => h.Value);
                // Mirrors the signature loop, but the break after tagging means at most one banner
                // rule, the first that matches, is tagged per pass.
                foreach (var bannerRule in siteConfig.Rules.Where(b => b.RuleType == RuleType.BannerRule))
                {
                    if (SkipRule(headerValues, $"{bannerRule.RuleId}"))
                    {
                        GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                            $"banner rule '{bannerRule.Name}' was already checked before forking, skipping.");
                        continue;
                    }

                    GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                        $"processing rule: [{bannerRule.Priority}] {bannerRule.Name}");
                    var firstHeader = messageHeaders.LastChild;
                    messageHeaders.InsertBefore(new TextHeader(CustomHeaderInspectedBanner, $"{bannerRule.RuleId}"),
                        firstHeader);

                    if (!bannerRule.Enabled)
                    {
                        GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                            "banner rule is not enabled");
                        continue;
                    }
                    if (!bannerRule.IsDateValidNow())
                    {
                        GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                            "banner rule dates do not apply");
                        continue;
                    }
                    if (!EvaluateRule(bannerRule, e.MailItem, null, RuleEvaluation.CheckMessageConditions, siteConfig))
                    {
                        GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                            $"banner rule '{bannerRule.Name}' does not match, moving to next banner rule.");
                        continue;
                    }
                    GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                        $"found a partial match for banner rule: '{bannerRule.Name}', continuing to recipients evaluation.");

                    var matchingRecipients = new List<EnvelopeRecipient>();
                    foreach (var recipient in e.MailItem.Recipients)
                    {
                        if (EvaluateRule(bannerRule, e.MailItem, recipient, RuleEvaluation.CheckRecipientConditions, siteConfig))
                        {
                            GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                                $"found a perfect match: {bannerRule.Name}");
                            matchingRecipients.Add(recipient);
                        }
                    }

                    if (!matchingRecipients.Any())
                    {
                        GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                            $"banner rule '{bannerRule.Name}' does not match, moving to next banner rule.");
                        continue;
                    }

                    if (matchingRecipients.Count < e.MailItem.Recipients.Count)
                    {
                        GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                            $"forking message for {matchingRecipients.Count} recipient(s).");
                        source.Fork(matchingRecipients);
                    }
                    else
                    {
                        GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                            $"same banner rule for all {matchingRecipients.Count} recipient(s), no forking needed.");
                    }
                    firstHeader = messageHeaders.LastChild;
                    messageHeaders.InsertBefore(new TextHeader(CustomHeaderRuleToApply, $"{bannerRule.RuleId}"), firstHeader);
                    messageHeaders.InsertBefore(new TextHeader(CustomHeaderSiteId, senderSite.Id), firstHeader);
                    messageForked = true;
                    break;
                }
                // NoRuleMatch is recorded only when neither loop tagged a rule.
                if (!messageForked)
                {
                    GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), e.MailItem.Message.Subject,
                        "message does not match any signature or banner rules.");
                    AddMessageRecords(senderSite.Id, e.MailItem, SkipReason.NoRuleMatch);
                }
            }
            catch (Exception ex) when (!Debugger.IsAttached)
            {
                Logger.Instance.WriteException(ex, $"OnSubmittedMessage [{e.MailItem.Message.Subject}]{ex.StackTrace}");
            }
        }

        /// <summary>
        /// Applies the edits chosen on submit. It checks type and direction, strips flagged subject
        /// keywords, resolves the site and rules from the headers, and converts text or RTF to
        /// HTML. It then marks the end of the body, applies signatures and then banners, converts
        /// back when the converted-format header says Html, and cleans headers in finally.
        /// </summary>
        private void BannerTransportAgent_OnRoutedMessage(RoutedMessageEventSource source, QueuedMessageEventArgs e)
        {
            // Chooses the finally branch: true only for unhandled or incoming mail, where just the
            // auth header is removed. Every other exit, including the early returns and
            // exceptions, removes all custom headers and normalizes the message.
            var doCleanup = false;
            try
            {
                var betaStatus = Globals.GetBetaStatus();
                if (betaStatus == BetaStatus.ExpiredBeta)
                {
                    Logger.Instance.WriteToEventViewer(betaStatus.GetMessage(), EventSeverity.Error, 1);
                    return;
                }

                GlobalFunctions.WriteToLogFileDebug(nameof(OnRoutedMessage), e.MailItem.Message.Subject,
                    "message routed to XTRABANNER Transport Agent.");
                if (!IsHandledMessage(e.MailItem))
                {
                    GlobalFunctions.WriteToLogFileDebug(nameof(OnRoutedMessage), e.MailItem.Message.Subject,
                        "message was of an unhandled type, it will not be changed.");
                    doCleanup = true;
                    return;
                }

                if (!IsOutgoingMessage(e.MailItem))
                {
                    doCleanup = true;
                    return;
                }

                // Runs before the site-id check, so keywords flagged during rule evaluation are
                // stripped even when no rule ended up tagged.
                RemoveSubjectBlockKeywords(e.MailItem);

                var siteIdHeader = e.MailItem.Message.MimeDocument.RootPart.Headers.FindFirst(CustomHeaderSiteId);
                if (siteIdHeader == null)
                {
                    GlobalFunctions.WriteToLogFileDebug(nameof(OnRoutedMessage), e.MailItem.Message.Subject,
                        "custom header 'X-LORDETRO-SITEID' was not found. Skip processing.");
                    return;
                }

                // Both the site data and the site entry must exist for the id in the header.
                var siteConfig = AgentConfig.Instance.GetSiteData(siteIdHeader.Value);
                var site = AgentConfig.Instance.Sites.Find(s => siteIdHeader.Value == s.Id);
                if (siteConfig == null || site == null)
                {
                    GlobalFunctions.WriteToLogFileDebug(nameof(OnRoutedMessage), e.MailItem.Message.Subject,
                        $"found site ID={siteIdHeader.Value} in custom header, but the're no such site. Skip processing.",
                        EventSeverity.Error);
                    return;
                }

                var ruleHeaders = e.MailItem.Message.MimeDocument.RootPart.Headers.FindAll(CustomHeaderRuleToApply);
                if (ruleHeaders == null)
                {
                    GlobalFunctions.WriteToLogFileDebug(nameof(OnRoutedMessage), e.MailItem.Message.Subject,
                        "custom headers 'X-LORDETRO-APPLYRULE' were not found. Skip processing.");
                    return;
                }

                // Each header value is compared with each rule's RuleId as a string; values naming
                // no rule of this site are dropped.
                var foundRules = ruleHeaders.Select(customheader =>
                    siteConfig.Rules.Find(rule =>
                        customheader.Value == rule.RuleId.ToString())).Where(foundRule => foundRule != null).ToList();

                if (!foundRules.Any())
                {
                    GlobalFunctions.WriteToLogFileDebug(nameof(OnRoutedMessage), e.MailItem.Message.Subject,
                        "found rule in custom headers, but there are no such rules. Skip processing.",
                        EventSeverity.Error);
                    return;
                }

                var originalBody = e.MailItem.Message.Body;
                // Same data-source test as on submit; a miss records NoMatchInDataSource and skips
                // signatures, while banners still run.
                var CanLoadData = true;
				if (DataSourceCache?.DataSource == null || DataSourceCache.DataSource.Count <= 0 ||
					  !DataSourceCache.DataSource.ContainsKey(e.MailItem.Message.Sender.SmtpAddress.ToLower()))
				{
					GlobalFunctions.WriteToLogFileDebug(nameof(OnRoutedMessage), e.MailItem.Message.Subject,
						$"Could not find address: {e.MailItem.Message.Sender.SmtpAddress.ToLower()} in data source.");
					AddMessageRecords(siteConfig.SiteId, e.MailItem, SkipReason.NoMatchInDataSource);
					CanLoadData = false;
				}

				// Text and RTF bodies become HTML before any edit. If conversion fails, a
				// statistic is recorded and the method returns, and finally still strips the
				// headers. On success the converted-format header is added.
				if (e.MailItem.Message.Body.BodyFormat == BodyFormat.Text || e.MailItem.Message.Body.BodyFormat == BodyFormat.Rtf)
                {
                    if (!MessageConverter.ConvertToHtml(e.MailItem.Message))
                    {
                        GlobalFunctions.WriteToLogFileDebug(nameof(OnRoutedMessage), e.MailItem.Message.Subject,
                            "Could not convert email to HTML.");
                        AddMessageRecords(siteConfig.SiteId, e.MailItem, SkipReason.FormatConversionFailed);
                        return;
                    }
                    AddCustomTextHeader(CustomHeaderMessageConvertedFormat, BodyFormat.Html.ToString(), e.MailItem.Message);
                }

                // Inserts the end-of-body span before any campaign HTML is added to the body.
                MarkEndOfBody(e.MailItem);

                // Signatures are applied before banners, and only when the sender has an entry in
                // the data source.
                if (CanLoadData)
                {
                    var signatureRules = foundRules.Where(x => x.RuleType == RuleType.SignatureRule).ToList();
                    if (signatureRules.Any())
                        HandleSignatures(e, signatureRules, nameof(OnRoutedMessage), siteConfig, originalBody);
                }

                var bannerRules = foundRules.Where(x => x.RuleType == RuleType.BannerRule).ToList();
                if (bannerRules.Any())
                {
                    HandleBanners(e, bannerRules, nameof(OnRoutedMessage), siteConfig, originalBody);
                }


                GlobalFunctions.WriteToLogFileDebug(nameof(OnRoutedMessage), e.MailItem.Message.Subject,
                    $"Message original format is {e.MailItem.Message.Body.BodyFormat}");
                // When the body is not reported as HTML but the converted-format header says Html,
                // the body is converted back to its earlier format; a failed conversion back is
                // not logged.
                if (e.MailItem.Message.Body.BodyFormat != BodyFormat.Html)
                {
                    var convertedBodyFormat = GetMessageConvertedBodyFormat(e.MailItem);
                    if (GetMessageConvertedBodyFormat(e.MailItem) == BodyFormat.Html)
                    {
                        GlobalFunctions.WriteToLogFileDebug(nameof(OnRoutedMessage), e.MailItem.Message.Subject,
                                    $"Message converted body format is {convertedBodyFormat}");
                        if (MessageConverter.ConvertFromHtml(e.MailItem.Message))
                            GlobalFunctions.WriteToLogFileDebug(nameof(OnRoutedMessage), e.MailItem.Message.Subject,
                                    $"Message converted back to its original format successfully");

                    }
                }
            }
            catch (Exception ex) when (!Debugger.IsAttached)
            {
                Logger.Instance.WriteException(ex, $"OnRoutedMessage [{e.MailItem.Message.Subject}]");
            }
            finally
            {
                if (doCleanup)
                {
                    try
                    {
                        GlobalFunctions.WriteToLogFileDebug(nameof(OnRoutedMessage), e.MailItem.Message.Subject,
                            "removing AUTH custom headers");
                        // Unhandled or incoming mail was never tagged by this agent, so only the
                        // auth header is removed and the message is not normalized.
                        e.MailItem.Message.MimeDocument.RootPart.Headers.RemoveAll(CustomHeaderSiteAuth);
                    }
                    catch (Exception ex) when (!Debugger.IsAttached)
                    {
                        Logger.Instance.WriteException(ex, $"OnRoutedMessage [{e.MailItem.Message.Subject}]");
                    }
                }
                else
                {
                    try
                    {
                        GlobalFunctions.WriteToLogFileDebug(nameof(OnRoutedMessage), e.MailItem.Message.Subject,
                            "removing unused custom headers");
                        // All custom headers are removed whether processing succeeded or stopped
                        // early, so none of them leave the server on outgoing mail.
                        e.MailItem.Message.MimeDocument.RootPart.Headers.RemoveAll(CustomHeaderInspectedSignature);
                        e.MailItem.Message.MimeDocument.RootPart.Headers.RemoveAll(CustomHeaderInspectedBanner);
                        e.MailItem.Message.MimeDocument.RootPart.Headers.RemoveAll(CustomHeaderRuleToApply);
                        e.MailItem.Message.MimeDocument.RootPart.Headers.RemoveAll(CustomHeaderSiteId);
                        e.MailItem.Message.MimeDocument.RootPart.Headers.RemoveAll(CustomHeaderSiteAuth);
                        e.MailItem.Message.MimeDocument.RootPart.Headers.RemoveAll(CustomHeaderMessageConvertedFormat);
                        GlobalFunctions.WriteToLogFileDebug(nameof(OnRoutedMessage), e.MailItem.Message.Subject,
                            "normalizing email message");
                        // Normalize is called after the removals so the message's MIME form
                        // reflects the edited header list.
                        e.MailItem.Message.Normalize();
                    }
                    catch (Exception ex) when (!Debugger.IsAttached)
                    {
                        Logger.Instance.WriteException(ex, $"OnRoutedMessage [{e.MailItem.Message.Subject}]");
                    }
                }
            }
        }

        /// <summary>
        /// Applies the first campaign of each signature rule. For each rule it checks the campaign
        /// and caches its images, maps each unique image hash to a name SignatureN plus extension,
        /// attaches the images, and rewrites the body with the campaign HTML and placeholder
        /// values.
        /// </summary>
        private static void HandleSignatures(QueuedMessageEventArgs e, List<Rule> signatureRules, string methodName,
            AgentSiteData siteConfig, Body messageBody)
        {
            GlobalFunctions.WriteToLogFileDebug(methodName, e.MailItem.Message.Subject,
                    $"processing signature banners '{messageBody.BodyFormat}', skip processing.");

            // If the encoding cannot be found or the content is null or empty, CannotDecodeBody is
            // recorded for every recipient and nothing is changed.
            var messageEncoding = GetMessageEncoding(e.MailItem);
            if (messageEncoding == null)
            {
                GlobalFunctions.WriteToLogFileDebug(methodName, e.MailItem.Message.Subject, "mail could not be decoded");
                AddMessageRecords(siteConfig.SiteId, e.MailItem, SkipReason.CannotDecodeBody);
                return;
            }
            var messageContent = GetMessageContent(e.MailItem, messageEncoding);
            if (string.IsNullOrEmpty(messageContent))
            {
                GlobalFunctions.WriteToLogFileDebug(methodName, e.MailItem.Message.Subject, "mail content could not be decoded");
                AddMessageRecords(siteConfig.SiteId, e.MailItem, SkipReason.CannotDecodeBody);
                return;
            }

            foreach (var signatureRule in signatureRules)
            {
                GlobalFunctions.WriteToLogFileDebug(methodName, e.MailItem.Message.Subject,
                    $"applying signature rule '{signatureRule.Name}' for {e.MailItem.Recipients.Count} recipients.");
                // Only Campaigns[0] is used for signatures, with no weighting. An empty list or a
                // null first entry returns from the whole method, so later signature rules are not
                // applied.
                if (!signatureRule.Campaigns.Any() || signatureRule.Campaigns[0] == null)
                {
                    GlobalFunctions.WriteToLogFileDebug(methodName, e.MailItem.Message.Subject,
                        $"perfect match was found: '{signatureRule.Name}', but the signature rule didn't contain any campaigns.");
                    AddMessageRecords(siteConfig.SiteId, e.MailItem, signatureRule.RuleId, SkipReason.None);
                    return;
                }
                var campaign = signatureRule.Campaigns[0];
                if (campaign.Banners == null || !campaign.Banners.Any())
                {
                    GlobalFunctions.WriteToLogFileDebug(methodName, e.MailItem.Message.Subject,
                        $"perfect match was found: '{signatureRule.Name}', but campaign contains no signature banners. No processing is required.");
                    AddMessageRecords(siteConfig.SiteId, e.MailItem, signatureRule.RuleId, SkipReason.None);
                    return;
                }

                GlobalFunctions.WriteToLogFileDebug(methodName, e.MailItem.Message.Subject,
                    $"selected campaign is '{campaign.Name}'.");

                // A single image that cannot be cached stops the method with MissingImage, before
                // anything is attached.
                if (!DownloadMissingImagesToCache(campaign, siteConfig.SiteId))
                {
                    GlobalFunctions.WriteToLogFileDebug(methodName, e.MailItem.Message.Subject,
                        $"missing image in campaign '{campaign.Name}', skip processing", EventSeverity.Error);
                    AddMessageRecords(siteConfig.SiteId, e.MailItem, SkipReason.MissingImage);
                    return;
                }


                GlobalFunctions.WriteToLogFileDebug(methodName, e.MailItem.Message.Subject, "Extracting signature banners");
                IEnumerable<SignatureCampaignBanner> banners = campaign.Banners.OfType<SignatureCampaignBanner>();

                var newSignaturesFileNameMap = new Dictionary<string, string>();
                

                if (messageBody.BodyFormat == BodyFormat.Html ||
                    messageBody.BodyFormat == BodyFormat.Rtf)
                {
                    // Unique hashes across all banners in first-seen order, numbered from 1. For
                    // example, banners with [a.png, b.jpg] and [a.png] give a.png→Signature1.png
                    // and b.jpg→Signature2.jpg.
                    var uniqueImageFileNames = banners.SelectMany(signatureBanner => signatureBanner.SignatureImageHashes).Distinct().ToList();

                    var attachmentNumber = 0;
                    foreach (var bannerFileName in uniqueImageFileNames)
                    {
                        attachmentNumber++;
                        var currentBanner = banners.FirstOrDefault(b => b.SignatureImageHashes.Contains(bannerFileName));
                        if (currentBanner != null)
                        {
                            var imageFileHash = currentBanner.SignatureImageHashes.FirstOrDefault(h => h == bannerFileName);
                            if (!string.IsNullOrEmpty(imageFileHash))
                            {
                                var newBannerName = $"Signature{attachmentNumber}{Path.GetExtension(imageFileHash)}";
                                newSignaturesFileNameMap.Add(bannerFileName, newBannerName);
                                continue;
                            }
                        }
                        var newSignatureName = $"{bannerFileName}";
                        newSignaturesFileNameMap.Add(bannerFileName, newSignatureName);
                    }
                    var tempTokenStr = DateTime.UtcNow.Ticks.ToString("X16");
                    tempTokenStr = $"@{tempTokenStr.Insert(8, ".")}";
                    // Replaces each map value with the name actually used for the attachment, the
                    // Content-ID for MIME or the TNEF file name. EditMessageBody then writes those
                    // names into the cid: links.
                    CreateAttachmentLocator(e, siteConfig, uniqueImageFileNames, newSignaturesFileNameMap, tempTokenStr);
                    GlobalFunctions.WriteToLogFileDebug(methodName, e.MailItem.Message.Subject,
                        "signature attached successfully!");
                    AddMessageRecords(siteConfig.SiteId, e.MailItem, campaign.Id, SkipReason.None);
                }

                // Called for every body format; when the format is not HTML or RTF the map stays
                // empty, so no cid: link is rewritten.
                EditMessageBody(e.MailItem, campaign, newSignaturesFileNameMap, messageContent, messageEncoding, siteConfig.DoNotEnrich, siteConfig.SiteId);
                GlobalFunctions.WriteToLogFileDebug(methodName, e.MailItem.Message.Subject,
                    "signature attached successfully!");
                AddMessageRecords(siteConfig.SiteId, e.MailItem, campaign.Id, SkipReason.None);
            }
        }

        /// <summary>
        /// Applies one campaign per banner rule, chosen by rotation weight. It names each unique
        /// image file BannerN plus extension, attaches the images with a shared Content-ID suffix,
        /// and rewrites the body. Returns on the first rule that cannot be applied.
        /// </summary>
        private static void HandleBanners(QueuedMessageEventArgs e, List<Rule> bannerRules, string methodName,
            AgentSiteData siteConfig, Body messageBody)
        {
            // Tested on the body passed in by the routed handler; a text-format body records
            // NotHtmlFormat and gets no banner.
            if (messageBody.BodyFormat != BodyFormat.Html &&
                messageBody.BodyFormat != BodyFormat.Rtf)
            {
                GlobalFunctions.WriteToLogFileDebug(methodName, e.MailItem.Message.Subject,
                    $"message body format is '{messageBody.BodyFormat}', skip processing.");
                AddMessageRecords(siteConfig.SiteId, e.MailItem, SkipReason.NotHtmlFormat);
                return;
            }

            var messageEncoding = GetMessageEncoding(e.MailItem);
            if (messageEncoding == null)
            {
                GlobalFunctions.WriteToLogFileDebug(methodName, e.MailItem.Message.Subject,
                    "mail could not be decoded");
                AddMessageRecords(siteConfig.SiteId, e.MailItem, SkipReason.CannotDecodeBody);
                return;
            }
            var messageContent = GetMessageContent(e.MailItem, messageEncoding);
            // Only null content stops here; an empty string goes on to the campaign step.
            if (messageContent == null)
            {
                GlobalFunctions.WriteToLogFileDebug(methodName, e.MailItem.Message.Subject,
                    "mail content could not be decoded");
                AddMessageRecords(siteConfig.SiteId, e.MailItem, SkipReason.CannotDecodeBody);
                return;
            }

            foreach (var bannerRule in bannerRules)
            {
                GlobalFunctions.WriteToLogFileDebug(methodName, e.MailItem.Message.Subject,
                    $"applying banner rule '{bannerRule.Name}' for {e.MailItem.Recipients.Count} recipients.");
                // Returns null when the list is null or no campaign has a positive weight; that
                // ends the method with a record against the rule.
                var campaign = ChooseCampaignByWeight(bannerRule.Campaigns);
                if (campaign == null)
                {
                    GlobalFunctions.WriteToLogFileDebug(methodName, e.MailItem.Message.Subject,
                        $"perfect match was found: '{bannerRule.Name}', but no campaign was selected by rotation algorithm.");
                    AddMessageRecords(siteConfig.SiteId, e.MailItem, bannerRule.RuleId, SkipReason.None);
                    return;
                }

                if (campaign.Banners == null || campaign.Banners.Count < 1)
                {
                    GlobalFunctions.WriteToLogFileDebug(methodName, e.MailItem.Message.Subject,
                        $"perfect match was found: '{bannerRule.Name}', but campaign contains no image or text banners. No processing is required.");
                    AddMessageRecords(siteConfig.SiteId, e.MailItem, bannerRule.RuleId, SkipReason.None);
                    return;
                }

                GlobalFunctions.WriteToLogFileDebug(methodName, e.MailItem.Message.Subject,
                    $"selected campaign is '{campaign.Name}'.");

                

                if (!DownloadMissingImagesToCache(campaign, siteConfig.SiteId))
                {
                    GlobalFunctions.WriteToLogFileDebug(methodName, e.MailItem.Message.Subject,
                        $"missing image in campaign '{campaign.Name}', skip processing", EventSeverity.Error);
                    AddMessageRecords(siteConfig.SiteId, e.MailItem, SkipReason.MissingImage);
                    return;
                }


                IEnumerable<BannerCampaignBanner> banners = campaign.Banners.OfType<BannerCampaignBanner>();

                // Image banners only, unique file names in first-seen order; for example
                // ["x.png","y.gif","x.png"] maps x.png→Banner1.png and y.gif→Banner2.gif.
                var uniqueImageFileNames =
                    banners.Select(imageBanner => imageBanner.FileName).Distinct().ToList();

                var newImageFileNameMap = new Dictionary<string, string>();

                var attachmentNumber = 0;
                foreach (var bannerFileName in uniqueImageFileNames)
                {
                    attachmentNumber++;
                    var currentBanner = banners.FirstOrDefault(b => b.FileName == bannerFileName);
                    if (currentBanner != null)
                    {
                        var newBannerName = $"Banner{attachmentNumber}{Path.GetExtension(currentBanner.FileName)}";
                        newImageFileNameMap.Add(bannerFileName, newBannerName);
                    }
                    else
                    {
                        var newBannerName = $"{bannerFileName}";
                        newImageFileNameMap.Add(bannerFileName, newBannerName);
                    }
                }
                // Same token format as for signatures, so each pass gets its own Content-ID
                // suffix.
                var tempTokenStr = DateTime.UtcNow.Ticks.ToString("X16");
                tempTokenStr = $"@{tempTokenStr.Insert(8, ".")}";
                CreateAttachmentLocator(e, siteConfig, uniqueImageFileNames, newImageFileNameMap, tempTokenStr);
                EditMessageBody(e.MailItem, campaign, newImageFileNameMap, messageContent, messageEncoding, siteConfig.DoNotEnrich, siteConfig.SiteId);
                GlobalFunctions.WriteToLogFileDebug(methodName, e.MailItem.Message.Subject,
                    "banner(s) attached successfully!");
                AddMessageRecords(siteConfig.SiteId, e.MailItem, campaign.Id, SkipReason.None);
            }
        }

        /// <summary>
        /// True when any header value equals the rule id exactly (ordinal, case-sensitive); an
        /// empty sequence gives false.
        /// </summary>
        private static bool SkipRule(IEnumerable<string> customHeaderValues, string transportRuleId)
        {
            return customHeaderValues.Any(headerValue => transportRuleId == headerValue);
        }

        /// <summary>
        /// Every image banner's FileName and every hash of every signature banner must be returned
        /// by GetImageFile; the first null stops the check with false. Banners of any other type
        /// are not checked, and a campaign with no banners gives true.
        /// </summary>
        private static bool DownloadMissingImagesToCache(LordeTro.XtraBanner.Common.Models.Campaigns.Campaign campaign, string siteId)
        {
            foreach (CampaignBase campaignBanner in campaign.Banners)
            {
                if (campaignBanner is BannerCampaignBanner)
                {
                    BannerCampaignBanner banner = (campaignBanner as BannerCampaignBanner);
                    string bannerFileName = banner.FileName;
                    if (AgentConfig.Instance.GetImageFile(bannerFileName, banner.AbsolutePosition, siteId) == null)
                    {
                        Logger.Instance.WriteToLogFile($"DownloadMissingImagesToCache: problem caching file {bannerFileName}", EventSeverity.Error);
                        return false;
                    }
                }
                if (campaignBanner is SignatureCampaignBanner)
                {
                    SignatureCampaignBanner bannerObj = (campaignBanner as SignatureCampaignBanner);
                    foreach (string signatureBannerFileName in bannerObj.SignatureImageHashes)
                    {
                        if (AgentConfig.Instance.GetImageFile(signatureBannerFileName, bannerObj.AbsolutePosition, siteId) == null)
                        {
                            Logger.Instance.WriteToLogFile($"DownloadMissingImagesToCache: problem caching file {signatureBannerFileName}", EventSeverity.Error);
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Null messages, messages with any security type, opaque messages and system messages are
        /// rejected. A message with no MAPI class is accepted, as is any class starting with "IPM";
        /// for example "IPM.Note" passes, while "REPORT.IPM.Note.NDR" fails.
        /// </summary>
        private static bool IsHandledMessage(MailItem eMailItem)
        {
            if (eMailItem.Message == null)
            {
                return false;
            }
            if (eMailItem.Message.MessageSecurityType != MessageSecurityType.None)
            {
                GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), eMailItem.Message.Subject,
                    "message is security enabled, it will not be changed.");
                return false;
            }
            if (eMailItem.Message.IsOpaqueMessage)
            {
                GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), eMailItem.Message.Subject,
                    "message is opaque, it will not be changed.");
                return false;
            }
            if (eMailItem.Message.IsSystemMessage)
            {
                GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), eMailItem.Message.Subject,
                    "message is a system message, it will not be changed.");
                return false;
            }
            if (string.IsNullOrEmpty(eMailItem.Message.MapiMessageClass))
            {
                return true;
            }
            if (eMailItem.Message.MapiMessageClass.StartsWith("IPM"))
            {
                return true;
            }
            GlobalFunctions.WriteToLogFileDebug(nameof(OnSubmittedMessage), eMailItem.Message.Subject,
                $"message is of type '{eMailItem.Message.MapiMessageClass}', it will not be changed.");
            return false;
        }

        /// <summary>
        /// Outgoing when the sender domain belongs to a non-default site. Otherwise, when a server
        /// is known, outgoing only for an accepted domain, so a foreign sender counts as incoming.
        /// With no server the message is assumed outgoing.
        /// </summary>
        private bool IsOutgoingMessage(MailItem eMailItem)
        {
            if (AgentConfig.Instance.Sites.Any(s => !s.IsDefault && s.IsFqdnInSite(eMailItem.Sender().DomainPart)))
            {
                GlobalFunctions.WriteToLogFileDebug(nameof(IsOutgoingMessage), eMailItem.Message.Subject,
                    "message is an outgoing email (from a non-default site), continuing processing.");
                return true;
            }
            if (_server != null)
            {
                var domain = eMailItem.Sender().DomainPart;
                if (_server.AcceptedDomains.Find(domain) != null)
                {
                    GlobalFunctions.WriteToLogFileDebug(nameof(IsOutgoingMessage), eMailItem.Message.Subject,
                        "message is an outgoing email (from accepted domain), continuing processing.");
                    return true;
                }
                GlobalFunctions.WriteToLogFileDebug(nameof(IsOutgoingMessage), eMailItem.Message.Subject,
                    "message is an incoming email, it will not be changed.");
                return false;
            }
            GlobalFunctions.WriteToLogFileDebug(nameof(IsOutgoingMessage), eMailItem.Message.Subject,
                "message is an outgoing email (could not determine directionality), continuing processing.");
            return true;
        }

        /// <summary>
        /// Exceptions are tested first: any match rejects the rule. Every non-exception condition
        /// must then match, since matched must equal total. With zero conditions the result is 0 ==
        /// 0, true; so in the recipient stage a rule without a RecipientCondition matches every
        /// recipient. Any exception here is logged and gives false.
        /// </summary>
        private bool EvaluateRule(Rule bannerRuleToEvaluate, MailItem eMailItem, EnvelopeRecipient recipient, RuleEvaluation ruleEvaluation, AgentSiteData siteConfig)
        {
            try
            {
                IEnumerable<LordeTro.XtraBanner.Common.Models.Rules.BaseCondition> conditions;
                switch (ruleEvaluation)
                {
                    case RuleEvaluation.CheckMessageConditions:
                        // Message stage: everything except recipient conditions. The recipient
                        // stage below takes only recipient conditions, so each condition is
                        // evaluated in exactly one stage.
                        conditions = bannerRuleToEvaluate.ConditionsAndExceptions
                            .Where(e => !(e is LordeTro.XtraBanner.Common.Models.Rules.RecipientCondition));
                        break;
                    case RuleEvaluation.CheckRecipientConditions:
                        conditions = bannerRuleToEvaluate.ConditionsAndExceptions
                            .Where(e => e is LordeTro.XtraBanner.Common.Models.Rules.RecipientCondition);
                        break;
                    default:
                        conditions = bannerRuleToEvaluate.ConditionsAndExceptions;
                        break;
                }
                // Sorting on a bool puts removable-keyword exceptions first. Any stops at the
                // first match, so those exceptions are always evaluated, and add their keyword
                // headers, before another exception could end the check.
                if (conditions.Where(e => e.IsException)
                        .OrderByDescending(e => e is LordeTro.XtraBanner.Common.Models.Rules.RemovableSubjectKeywordCondition).Any(excep => EvaluateConditionOrException(excep, eMailItem, recipient, siteConfig)))
                {
                    return false;
                }

                GlobalFunctions.WriteToLogFileDebug(nameof(EvaluateRule), eMailItem.Message.Subject,
                    "no exception matches found.");

                // The non-exception conditions are evaluated in full with no early exit, so
                // conditions with side effects, such as removable keywords, run even after another
                // condition has failed.
                var allConditionsCount = conditions.Count(e => !e.IsException);
                var matchedConditionsCount = conditions
                    .Where(e => !e.IsException)
                    .Count(cond => EvaluateConditionOrException(cond, eMailItem, recipient, siteConfig));

                GlobalFunctions.WriteToLogFileDebug(nameof(EvaluateRule), eMailItem.Message.Subject,
                    $"{matchedConditionsCount} of {allConditionsCount} condition matches found.");

                return matchedConditionsCount == allConditionsCount;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, $"{nameof(EvaluateRule)} [{bannerRuleToEvaluate.Priority}: {bannerRuleToEvaluate.Name}]");
                return false;
            }

        }

        /// <summary>
        /// Picks the check by the condition's runtime type and returns true on a match; the same
        /// test serves conditions and exceptions, and the caller decides what a match means. An
        /// unknown type logs a warning and counts as no match.
        /// </summary>
        private bool EvaluateConditionOrException(LordeTro.XtraBanner.Common.Models.Rules.BaseCondition condition, MailItem eMailItem, EnvelopeRecipient recipient, AgentSiteData siteConfig)
        {
            var conditionOrException = condition.IsException ? "exception" : "condition";
            GlobalFunctions.WriteToLogFileDebug(nameof(EvaluateConditionOrException), eMailItem.Message.Subject,
                "processing " + conditionOrException + ": " + string.Format(condition.TextFormat, condition.DataElementName));
            if (condition is LordeTro.XtraBanner.Common.Models.Rules.SenderCondition)
            {
                if (GlobalFunctions.CheckSenders(((LordeTro.XtraBanner.Common.Models.Rules.SenderCondition)condition).Senders, eMailItem.Message, _server, siteConfig))
                {
                    GlobalFunctions.WriteToLogFileDebug(nameof(EvaluateConditionOrException), eMailItem.Message.Subject,
                        "senders " + conditionOrException + " match found.");
                    return true;
                }
            }
            else if (condition is LordeTro.XtraBanner.Common.Models.Rules.SubjectKeywordCondition)
            {
                if (GlobalFunctions.CheckSubjectKeywords(((LordeTro.XtraBanner.Common.Models.Rules.SubjectKeywordCondition)condition).Keywords, eMailItem.Message.Subject))
                {
                    GlobalFunctions.WriteToLogFileDebug(nameof(EvaluateConditionOrException), eMailItem.Message.Subject,
                        "keywords " + conditionOrException + " match found.");
                    return true;
                }
            }
            else if (condition is LordeTro.XtraBanner.Common.Models.Rules.RemovableSubjectKeywordCondition)
            {
                // Besides answering, this writes a keyword header for each keyword found, which
                // the routed handler later uses to edit the subject.
                if (CheckSubjectBlockKeywords(((LordeTro.XtraBanner.Common.Models.Rules.RemovableSubjectKeywordCondition)condition).Keywords, eMailItem))
                {
                    GlobalFunctions.WriteToLogFileDebug(nameof(EvaluateConditionOrException), eMailItem.Message.Subject,
                        "block Keywords " + conditionOrException + " match found.");
                    return true;
                }
            }
            else if (condition is LordeTro.XtraBanner.Common.Models.Rules.RecipientCondition)
            {
                if (GlobalFunctions.CheckTargetRecipients(((LordeTro.XtraBanner.Common.Models.Rules.RecipientCondition)condition).Recipients, eMailItem.Message.Subject, recipient,
                    eMailItem.Message, _server, siteConfig))
                {
                    GlobalFunctions.WriteToLogFileDebug(nameof(EvaluateConditionOrException), eMailItem.Message.Subject,
                        "recipients " + conditionOrException + " match found.");
                    return true;
                }
            }
            else if (condition is LordeTro.XtraBanner.Common.Models.Rules.MessageTypeCondition)
            {
                // Compares the type worked out from the message with the configured types by enum
                // equality; the same pattern is used for response type and format below.
                IEnumerable<LordeTro.XtraBanner.Common.EMessageType> messageTypes = ((LordeTro.XtraBanner.Common.Models.Rules.MessageTypeCondition)condition).MessageTypes.Select(x => x.Type);
                var messageType = eMailItem.Message.GetMessageType();
                GlobalFunctions.WriteToLogFileDebug(nameof(EvaluateConditionOrException), eMailItem.Message.Subject,
                        $"Detected MessageType: {messageType.ToString()}");
                GlobalFunctions.WriteToLogFileDebug(nameof(EvaluateConditionOrException), eMailItem.Message.Subject,
                        $"Compared with MessageTypes: {messageTypes.ToString()}");
                if (messageTypes.Contains(messageType))
                {
                    GlobalFunctions.WriteToLogFileDebug(nameof(EvaluateConditionOrException), eMailItem.Message.Subject,
                        $"MessageTypes: {messageTypes.ToString()} match found.");
                    return true;
                }
            }
            else if (condition is LordeTro.XtraBanner.Common.Models.Rules.ResponseTypeCondition)
            {
                IEnumerable<LordeTro.XtraBanner.Common.EResponseType> responseTypes = ((LordeTro.XtraBanner.Common.Models.Rules.ResponseTypeCondition)condition).ResponseTypes.Select(x => x.Type);
                var responseType = eMailItem.Message.GetResponseType();
                GlobalFunctions.WriteToLogFileDebug(nameof(EvaluateConditionOrException), eMailItem.Message.Subject,
                        $"Detected ResponseType: {responseType.ToString()}");
                GlobalFunctions.WriteToLogFileDebug(nameof(EvaluateConditionOrException), eMailItem.Message.Subject,
                        $"Compared with ResponseTypes: {responseTypes.ToString()}");
                if (responseTypes.Contains(responseType))
                {
                    GlobalFunctions.WriteToLogFileDebug(nameof(EvaluateConditionOrException), eMailItem.Message.Subject,
                        $"ResponseTypes: {responseTypes.ToString()} match found.");
                    return true;
                }
            }
            else if (condition is LordeTro.XtraBanner.Common.Models.Rules.MessageFormatCondition)
            {
                IEnumerable<LordeTro.XtraBanner.Common.EMessageFormat> messageFormats = ((LordeTro.XtraBanner.Common.Models.Rules.MessageFormatCondition)condition).MessageFormats.Select(x => x.Format);
                var messageFormat = eMailItem.Message.GetMessageFormat();
                GlobalFunctions.WriteToLogFileDebug(nameof(EvaluateConditionOrException), eMailItem.Message.Subject,
                        $"Detected MessageFormat: {messageFormat.ToString()}");
                GlobalFunctions.WriteToLogFileDebug(nameof(EvaluateConditionOrException), eMailItem.Message.Subject,
                        $"Compared with MessageFormats: {messageFormats.ToString()}");
                if (messageFormats.Contains(messageFormat))
                {
                    GlobalFunctions.WriteToLogFileDebug(nameof(EvaluateConditionOrException), eMailItem.Message.Subject,
                        $"MessageFormats: {messageFormats.ToString()} match found.");
                    return true;
                }
            }
            else
            {
                GlobalFunctions.WriteToLogFileDebug(nameof(EvaluateConditionOrException), eMailItem.Message.Subject,
                    "unknown condition or exception type encountered.", EventSeverity.Warning);
            }
            return false;
        }

        /// <summary>
        /// Attaches a cached image read from the site's folder under CommonApplicationData and
        /// returns the name to use in cid: links. MIME attachments get Content-ID
        /// attachmentName+suffix. TNEF messages get a file name, and its 1-based TNEF index is
        /// added to attachmentLocations. On an exception, whatever name was set so far is returned,
        /// or an empty string.
        /// </summary>
        private static string AddMessageAttachmentAndMapTnef(MailItem eMailItem, string fileName, string attachmentName,
            string attachmentSuffix, ref Dictionary<int, string> attachmentLocations, string siteId)
        {
            var result = string.Empty;
            try
            {
                GlobalFunctions.WriteToLogFileDebug(nameof(AddMessageAttachmentAndMapTnef), eMailItem.Message.Subject,
                    "adding attachment to message: " + fileName + " / " + attachmentName);
                var appDataFolder =
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                var fileToRead = Path.Combine(appDataFolder, "Fabrikam Software",
                    "AgentCache", siteId, fileName);
                var extension = (Path.GetExtension(attachmentName) ?? string.Empty).ToLower();
                var message = eMailItem.Message;
                if (message.TnefPart != null)
                {
                    var newAttachmentName = Path.GetFileNameWithoutExtension(attachmentName);
                    var fileNumber = Path.GetFileNameWithoutExtension(fileName);
                    // File names shorter than 4 characters, without extension, become "0".
                    // Example: attachmentName "Banner1.png" with fileName "ab12cd34.png" gives
                    // "Banner1-ab12cd34.png"; with fileName "a.png" it gives "Banner1-0.png".
                    fileNumber = fileNumber == null ||
                                 fileNumber.Length < 4
                        ? "0"
                        : fileNumber.ToLower();

                    result = newAttachmentName + @"-" + fileNumber + extension;
                    GlobalFunctions.WriteToLogFileDebug(nameof(AddMessageAttachmentAndMapTnef), eMailItem.Message.Subject,
                        "attachment will be inside TNEF part, file name: " + result);
                }
                else
                {
                    result = attachmentName;
                    GlobalFunctions.WriteToLogFileDebug(nameof(AddMessageAttachmentAndMapTnef), eMailItem.Message.Subject,
                        "attachment will be regular MIME part, file name: " + result);
                }

                var mimeType = "application/octet-stream";
                // The extension comes from attachmentName, lowercased; any extension not listed
                // gets application/octet-stream.
                switch (extension)
                {
                    case ".png":
                        mimeType = "image/png";
                        break;
                    case ".jpg":
                    case ".jpeg":
                        mimeType = "image/jpeg";
                        break;
                    case ".gif":
                        mimeType = "image/gif";
                        break;
                    case ".bmp":
                        mimeType = "image/bmp";
                        break;
                }
                var attachment = message.Attachments.Add(result, mimeType);
                var data = File.ReadAllBytes(fileToRead);
                var stream = attachment.GetContentWriteStream();
                stream.Write(data, 0, data.Length);
                stream.Flush();
                stream.Close();

                // A MIME part exists when the attachment was added as MIME; then the returned name
                // is attachmentName plus suffix and becomes its Content-ID. Otherwise, in a TNEF
                // message, the TNEF file name is searched for to record its index.
                if (attachment.MimePart != null)
                {
                    result = attachmentName + attachmentSuffix;
                    AddMimeContentId(attachment, result);
                }
                else if (message.TnefPart != null)
                {
                    MapTnefContentId(eMailItem, result, ref attachmentLocations);
                }
                GlobalFunctions.WriteToLogFileDebug(nameof(AddMessageAttachmentAndMapTnef), message.Subject,
                    "added attachment to message: " + result);
            }
            catch (Exception ex) when (!Debugger.IsAttached)
            {
                Logger.Instance.WriteException(ex, $"AddMessageAttachmentAndMapTnef [{eMailItem.Message.Subject}]");
            }
            return result;
        }

        private static void AddMimeContentId(Attachment bannerAttachment, string cidUniqueName)
        {
            var contentDisposition = bannerAttachment.MimePart.Headers.FindFirst(HeaderId.ContentDisposition);
            if (contentDisposition == null)
            {
                contentDisposition = Header.Create(HeaderId.ContentDisposition);
                contentDisposition.Value = "inline";
                bannerAttachment.MimePart.Headers.AppendChild(contentDisposition);
            }
            else
            {
                contentDisposition.Value = "inline";
            }

            var contentIdHeader = bannerAttachment.MimePart.Headers.FindFirst(HeaderId.ContentId);
            if (contentIdHeader == null)
            {
                contentIdHeader = Header.Create(HeaderId.ContentId);
                contentIdHeader.Value = "<" + cidUniqueName + ">";
                bannerAttachment.MimePart.Headers.AppendChild(contentIdHeader);
            }
            else
            {
                contentIdHeader.Value = "<" + cidUniqueName + ">";
            }
        }

        /// <summary>
        /// Scans TNEF attributes to find the 1-based position of the attachment whose
        /// AttachFilename equals the name, ignoring case, and records position→name. Each
        /// AttachRenderData attribute counts one attachment, so a title seen before any render data
        /// is ignored. The scan stops once a match is found.
        /// </summary>
        private static void MapTnefContentId(MailItem eMailItem, string cidUniqueName,
            ref Dictionary<int, string> attachmentLocations)
        {
            var message = eMailItem.Message;
            var tnefPart = message.TnefPart;
            if (tnefPart == null)
            {
                GlobalFunctions.WriteToLogFileDebug(nameof(MapTnefContentId), eMailItem.Message.Subject,
                    "no TNEF part in message, continue processing.");
                return;
            }
            using (var tnefReader = new TnefReader(tnefPart.GetContentReadStream(), 0, TnefComplianceMode.Loose))
            {
                var attachmentCount = 0;
                var targetIndex = 0;

                try
                {
                    while (targetIndex == 0 && tnefReader.ReadNextAttribute())
                    {
                        GlobalFunctions.WriteToLogFileDebug(nameof(MapTnefContentId), message.Subject,
                            $"TNEF AttributeTag: {tnefReader.AttributeTag}");
                        if (tnefReader.AttributeLevel == TnefAttributeLevel.Attachment)
                        {
                            if (tnefReader.AttributeTag == TnefAttributeTag.AttachRenderData)
                            {
                                attachmentCount++;
                            }
                            if (tnefReader.AttributeTag == TnefAttributeTag.AttachTitle && attachmentCount > 0)
                            {
                                while (tnefReader.PropertyReader.ReadNextProperty())
                                {
                                    if (tnefReader.PropertyReader.PropertyTag.Id != TnefPropertyId.AttachFilename)
                                        continue;

                                    var propertyValue = tnefReader.PropertyReader.ReadValueAsString();
                                    if (cidUniqueName.ToLower() == propertyValue.ToLower())
                                    {
                                        targetIndex = attachmentCount;
                                        GlobalFunctions.WriteToLogFileDebug(nameof(MapTnefContentId), message.Subject, $"Found attachment: {propertyValue}");
                                        attachmentLocations?.Add(targetIndex, cidUniqueName);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (targetIndex > 0)
                    {
                        GlobalFunctions.WriteToLogFileDebug(nameof(MapTnefContentId), eMailItem.Message.Subject,
                            $"ContentID was found for {cidUniqueName} at index {targetIndex}.");
                    }
                    else
                    {
                        GlobalFunctions.WriteToLogFileDebug(nameof(MapTnefContentId), eMailItem.Message.Subject,
                            $"ContentID was not found for {cidUniqueName}", EventSeverity.Warning);
                    }
                }
                catch (Exception ex) when (!Debugger.IsAttached)
                {
                    Logger.Instance.WriteException(ex, $"{nameof(MapTnefContentId)}: unknown error, skip processing [{eMailItem.Message.Subject}]");
                }
                finally
                {
                    tnefReader.Close();
                }
            }
        }

        /// <summary>
        /// Copies the TNEF stream attribute by attribute into a new one. For attachments whose
        /// 1-based index is in the map, it also writes the Content-ID, the hidden flag and the
        /// flags property. It copies message MAPI properties and adds one extra named property when
        /// the flag is false, which the caller sets only for messages that had no attachments
        /// before the images were added.
        /// </summary>
        private static void AddTnefContentId(MailItem eMailItem, IDictionary<int, string> attachmentLocations, bool hideAttachmentIcon)
        {
            var message = eMailItem.Message;
            var tnefPart = message.TnefPart;
            if (tnefPart == null)
            {
                GlobalFunctions.WriteToLogFileDebug(nameof(AddTnefContentId), eMailItem.Message.Subject,
                    "no TNEF part in message, continue processing.");
                return;
            }
            var tnefReader = new TnefReader(tnefPart.GetContentReadStream(), 0, TnefComplianceMode.Loose);
            // The writer reuses the reader's attachment key, and NoStandardAttributes means only
            // attributes copied from the reader are written.
            var attachmentKey = tnefReader.AttachmentKey; // unique key, used to correlate TNEF parts
            using (
                var tnefWriter = new TnefWriter(tnefPart.GetContentWriteStream(ContentTransferEncoding.Binary), attachmentKey, 0,
                    TnefWriterFlags.NoStandardAttributes))
            {
                var attachmentCount = 0;

                try
                {
                    while (tnefReader.ReadNextAttribute())
                    {
                        GlobalFunctions.WriteToLogFileDebug(nameof(AddTnefContentId), message.Subject,
                            $"TNEF AttributeTag: {tnefReader.AttributeTag}");
                        if (tnefReader.AttributeLevel == TnefAttributeLevel.Attachment)
                        {
                            // Counted the same way as in MapTnefContentId, so the indexes recorded
                            // there name the same attachments here.
                            if (tnefReader.AttributeTag == TnefAttributeTag.AttachRenderData)
                            {
                                attachmentCount++;
                            }
                            if (attachmentLocations.ContainsKey(attachmentCount) &&
                                tnefReader.AttributeTag == TnefAttributeTag.Attachment)
                            {
                                GlobalFunctions.WriteToLogFileDebug(nameof(AddTnefContentId), message.Subject, "Handling attachment");
                                tnefWriter.StartAttribute(tnefReader.AttributeTag, tnefReader.AttributeLevel);
                                tnefWriter.WriteAllProperties(tnefReader.PropertyReader);

                                // Write the attachment content ID
                                tnefWriter.StartProperty(new TnefPropertyTag(
                                    TnefPropertyId.AttachContentId,
                                    TnefPropertyType.String8));
                                tnefWriter.WritePropertyValue(attachmentLocations[attachmentCount]);
                                int pidTagHidden = 0x7FFE000B; // PidTagAttachmentHidden
                                int pidTagFlags = 0x37140003; // PidTagAttachFlags
                                tnefWriter.StartProperty(new TnefPropertyTag(pidTagHidden));
                                tnefWriter.WritePropertyValue(true);
                                tnefWriter.StartProperty(new TnefPropertyTag(pidTagFlags));
                                tnefWriter.WritePropertyValue(4);
                                GlobalFunctions.WriteToLogFileDebug(nameof(AddTnefContentId), eMailItem.Message.Subject,
                                    $"ContentID was added successfully for {attachmentLocations[attachmentCount]} at index {attachmentCount}.");
                            }
                            else
                            {
                                tnefWriter.WriteAttribute(tnefReader);
                            }
                        }
                        else // Message Attribute
                        {
                            // Message-level MAPI properties are copied in full before the optional
                            // extra property, so existing properties are kept.
                            if (tnefReader.AttributeTag == TnefAttributeTag.MapiProperties)
                            {
                                GlobalFunctions.WriteToLogFileDebug(nameof(AddTnefContentId), message.Subject,
                                    "Writing MAPI properties");
                                tnefWriter.StartAttribute(TnefAttributeTag.MapiProperties,
                                    TnefAttributeLevel.Message);
                                tnefWriter.WriteAllProperties(tnefReader.PropertyReader);

                                if (!hideAttachmentIcon)
                                {
                                    int pidTagSmartNoAttach = unchecked((int)0x8514000B);
                                    int pidLidSmartNoAttach = 0x8514;
                                    Guid attachmentGuid = new Guid("00062008-0000-0000-C000-000000000046");

                                    // Set PidLidSmartNoAttach to hide the attachment icon
                                    tnefWriter.StartProperty(new TnefPropertyTag(pidTagSmartNoAttach), attachmentGuid, pidLidSmartNoAttach);
                                    tnefWriter.WritePropertyValue(true);
                                }
                            }
                            else
                            {
                                tnefWriter.WriteAttribute(tnefReader);
                            }
                        }
                    }
                }
                catch (Exception ex) when (!Debugger.IsAttached)
                {
                    Logger.Instance.WriteException(ex, $"{nameof(AddTnefContentId)} unknown error, skip processing [{eMailItem.Message.Subject}]");
                }
                finally
                {
                    tnefWriter.Close();
                    tnefReader.Close();
                }
            }
        }

        /// <summary>
        /// Delegates to the message's GetMessageEncoding extension; callers treat null as a body
        /// that cannot be decoded.
        /// </summary>
        private static Encoding GetMessageEncoding(MailItem eMailItem)
        {
            return eMailItem.Message.GetMessageEncoding();
        }

        /// <summary>
        /// Delegates to the message's GetMessageContent extension; callers treat null, and in
        /// HandleSignatures also empty, as undecodable.
        /// </summary>
        private static string GetMessageContent(MailItem eMailItem, Encoding encoding)
        {
            return eMailItem.Message.GetMessageContent();
        }

        /// <summary>
        /// Fills the signature placeholders with the sender's data when the lowercased address has
        /// an entry in the data source; otherwise, or when the modifier does not connect, the HTML
        /// is returned unchanged. Callers reach it only after the routed handler found the address
        /// in the data source.
        /// </summary>
        private static string ConstructSignatureCampaign(string html, string senderAddress)
        {
            var emailAddress = senderAddress.ToLower();
            if (!string.IsNullOrEmpty(emailAddress) && XtraBannerAgent.DataSourceCache.DataSource.ContainsKey(emailAddress))
            {
                // The modifier is one instance for all transport threads: its placeholders are set and used under one lock.
                lock (PlaceHolderModiferLock)
                {
                    LordeTro.Signatures.Common.Classes.PlaceHolderModifer.Instance.ConfiguredPlaceHolders = XtraBannerAgent.DataSourceCache.DataSource[emailAddress];
                    LordeTro.Signatures.Common.Classes.PlaceHolderModifer.Instance.DataSourceProvider = XtraBannerAgent.DataSourceCache.InMemoryDataSourceProvider;
                    LordeTro.Signatures.Common.Classes.PlaceHolderModifer.Instance.ConnectToDataSource(emailAddress, emailAddress);

                    if (LordeTro.Signatures.Common.Classes.PlaceHolderModifer.Instance.IsDataSourceConnected)
                    {
                        html = LordeTro.Signatures.Common.Classes.PlaceHolderModifer.Instance.ModifySignatureBody(emailAddress, html);
                    }
                }
            }
            return html;
        }


        /// <summary>
        /// Builds the new body from the campaign's HTML over the original content. For signature
        /// campaigns it fills placeholders, then points cid: links at the new attachment names.
        /// Text-format bodies lose images and links, and RTF bodies get one style adjusted. The
        /// result is converted HTML to HTML into the body, and any exception is logged and the
        /// method stops.
        /// </summary>
        private static void EditMessageBody(MailItem eMailItem, LordeTro.XtraBanner.Common.Models.Campaigns.Campaign campaign,
            Dictionary<string, string> attachmentNameMap, string originalHtml, Encoding encoding, DoNotEnrichConfig dneConfig, string siteId)
        {
            try
            {
                GlobalFunctions.WriteToLogFileDebug(nameof(EditMessageBody), eMailItem.Message.Subject,
                    $"editing message body HTML to add {campaign.CampaignType}");
                var html = campaign.GetHtml(originalHtml, campaign.Id, false, dneConfig, eMailItem.Message.Sender.SmtpAddress, siteId);

                if(campaign.CampaignType == LordeTro.XtraBanner.Common.CampaignType.Signature)
                {
                    html = ConstructSignatureCampaign(html, eMailItem.Message.Sender.SmtpAddress);
                }

                html = attachmentNameMap.Keys.Aggregate(html,
                    (current, attachmentName) =>
                        current.Replace("cid:" + attachmentName, "cid:" + attachmentNameMap[attachmentName]));

                if (eMailItem.Message.Body.BodyFormat == BodyFormat.Text)
                {
                    html = RgxImageTag.Replace(html, "");
                    html = RgxHyperlinkTag.Replace(html, "");
                }

                if (eMailItem.Message.Body.BodyFormat == BodyFormat.Rtf)
                {
                    // Only this exact style string is changed, removing its "width:98%; " part;
                    // any other spelling of it is left alone.
                    html = html.Replace("width:98%; padding:0 10px; vertical-align:top", "padding:0 10px; vertical-align:top");
                }
                
                GlobalFunctions.WriteToLogFileDebug(nameof(EditMessageBody), eMailItem.Message.Subject,
                    "starting HTML to HTML conversion...");
                var converter = new Microsoft.Exchange.Data.TextConverters.HtmlToHtml
                {
                    InputEncoding = encoding,
                    HeaderFooterFormat = Microsoft.Exchange.Data.TextConverters.HeaderFooterFormat.Html,
                };
                using (var stream = eMailItem.Message.Body.GetContentWriteStream())
                {
                    using (TextReader reader = new StringReader(html))
                    {
                        // The output uses the input encoding, so the rewritten body keeps the
                        // charset the message already had.
                        converter.OutputEncoding = converter.InputEncoding;
                        converter.Convert(reader, stream);
                        reader.Close();
                    }
                    stream.Close();
                }
                GlobalFunctions.WriteToLogFileDebug(nameof(EditMessageBody), eMailItem.Message.Subject,
                    $"message body edited, {campaign.CampaignType} added successfully.");
            }
            catch (Exception ex) when (!Debugger.IsAttached)
            {
                Logger.Instance.WriteException(ex, $"{nameof(EditMessageBody)} unknown error, skip processing [{eMailItem.Message.Subject}]");
            }
        }

        /// <summary>
        /// Weighted random choice among campaigns with RotationWeight &gt; 0; a single one is
        /// returned directly. Example: weights 1 and 3 sum to 4, and a draw of 2.5 is not below 1,
        /// so it drops to 1.5, which is below 3 and picks the second. Each campaign's chance
        /// matches its share of the sum.
        /// </summary>
        private static LordeTro.XtraBanner.Common.Models.Campaigns.Campaign ChooseCampaignByWeight(IEnumerable<LordeTro.XtraBanner.Common.Models.Campaigns.Campaign> campaigns)
        {
            if (campaigns == null)
            {
                return null;
            }
            IList<LordeTro.XtraBanner.Common.Models.Campaigns.Campaign> campaignsWithWeight =
                campaigns.Where(c => c.RotationWeight > 0).ToList();

            if (!campaignsWithWeight.Any())
            {
                return null;
            }
            if (campaignsWithWeight.Count == 1)
            {
                return campaignsWithWeight.First();
            }

            var sumOfWeights = campaignsWithWeight.Sum(c => c.RotationWeight);

            // The seed is the low 16 bits of the tick count, so there are 65536 possible seeds,
            // and calls within the same tick make the same choice.
            var r = new Random(((int)DateTime.UtcNow.Ticks) & 0x0000FFFF);
            var randomWeight = r.NextDouble() * sumOfWeights;

            foreach (var campaign in campaignsWithWeight)
            {
                if (randomWeight < campaign.RotationWeight)
                {
                    return campaign;
                }
                randomWeight -= campaign.RotationWeight;
            }
            return campaignsWithWeight.First();
        }

        /// <summary>
        /// For each keyword header, removes every occurrence of the decoded keyword from Subject.
        /// Thread-Topic is changed too, but only when it equalled the subject beforehand. The
        /// handled header is then removed. Example: "Offer [x] today" with keyword "[x]" becomes
        /// "Offer  today", keeping both spaces.
        /// </summary>
        private static void RemoveSubjectBlockKeywords(MailItem eMailItem)
        {
            if (eMailItem == null)
            {
                return;
            }
            try
            {
                var customHeaderRemovableKeyword = GetCustomTextHeaderValues(CustomHeaderRemovableSubjectKeywords, eMailItem.Message);

                foreach (var value in customHeaderRemovableKeyword)
                {
					GlobalFunctions.WriteToLogFileDebug(nameof(CheckSubjectBlockKeywords),
					eMailItem.Message.Subject,
					$"{value} was found. Removing subject block word.");

					var subjectHeader = eMailItem.Message.MimeDocument.RootPart.Headers.FindFirst("Subject");
					var threadTopicHeader = eMailItem.Message.MimeDocument.RootPart.Headers.FindFirst("Thread-Topic");
					if (subjectHeader != null)
					{
						string Value = subjectHeader.Value.Replace(value, String.Empty);
						if (threadTopicHeader != null && threadTopicHeader.Value == subjectHeader.Value)
						{
							subjectHeader.Value = Value;
							threadTopicHeader.Value = Value;
						}
						else
						{
							subjectHeader.Value = Value;
						}
					}
					// Normalized after every keyword so the next header lookup sees the changed
					// subject.
					eMailItem.Message.Normalize();
                    GlobalFunctions.WriteToLogFileDebug(nameof(CheckSubjectBlockKeywords),
                        eMailItem.Message.Subject,
                        $"{value} was found in subject. Removing subject block word header '{CustomHeaderRemovableSubjectKeywords}'.");
                    RemoveCustomTextHeader(CustomHeaderRemovableSubjectKeywords, value, eMailItem);
                }
            }
            catch (Exception ex) when (!Debugger.IsAttached)
            {
                Logger.Instance.WriteException(ex, $"{nameof(RemoveSubjectBlockKeywords)}");
            }
        }

        /// <summary>
        /// Returns the Base64-decoded value of every header with the given name, in header order.
        /// The result is an empty list, never null, when the name is empty, the message is null or
        /// decoding throws.
        /// </summary>
        internal static IEnumerable<string> GetCustomTextHeaderValues(string customerHeaderName, EmailMessage message)
        {
            var values = new List<string>();
            if (string.IsNullOrEmpty(customerHeaderName) || message == null)
            {
                GlobalFunctions.WriteToLogFileDebug(nameof(GetCustomTextHeaderValues), "",
                   $"Custom Text Header not found. Name: {customerHeaderName} ", EventSeverity.Error);
                return values;
            }
            try
            {
                var headers = message.MimeDocument.RootPart.Headers.FindAll(customerHeaderName);
                values.AddRange(headers.Select(header => GlobalFunctions.Base64ToText(header.Value)));

                GlobalFunctions.WriteToLogFileDebug(nameof(GetCustomTextHeaderValues), message.Subject,
                    $"Custom Text Header found. Name: {customerHeaderName}, Values: {string.Join(",", values.ToArray())} ");

                return values;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, $"{nameof(GetCustomTextHeaderValues)}");
                return values;
            }
        }


        /// <summary>
        /// Adds a new header just before the last one, with the value stored as Base64 so any text
        /// fits an ASCII header; repeated calls add repeated headers. The message is normalized
        /// afterwards.
        /// </summary>
        internal static void AddCustomTextHeader(string customerHeaderName, string customHeaderValue, EmailMessage message)
        {
            if (string.IsNullOrEmpty(customerHeaderName) || message == null)
            {
                return;
            }
            try
            {
                var headers = message.MimeDocument.RootPart.Headers;
                var firstHeader = headers.LastChild;
                var textHeader = new AsciiTextHeader(customerHeaderName, GlobalFunctions.TextToBase64(customHeaderValue));
                headers.InsertBefore(textHeader, firstHeader);

                message.Normalize();
                GlobalFunctions.WriteToLogFileDebug(nameof(AddCustomTextHeader), message.Subject,
                        $"Custom Text Header added. Name: {customerHeaderName} Value: {customHeaderValue}");
            }
            catch (Exception ex) when (!Debugger.IsAttached)
            {
                Logger.Instance.WriteException(ex, $"{nameof(AddCustomTextHeader)}");
            }
        }

        /// <summary>
        /// Removes every header of that name whose decoded value equals the given value exactly;
        /// other values stay.
        /// </summary>
        private static void RemoveCustomTextHeader(string customerHeaderName, string customHeaderValue, MailItem eMailItem)
        {
            if (string.IsNullOrEmpty(customerHeaderName) || eMailItem == null)
            {
                return;
            }
            try
            {
                var headers = eMailItem.Message.MimeDocument.RootPart.Headers.FindAll(customerHeaderName);

                foreach (var header in headers)
                {
                    if (customHeaderValue == GlobalFunctions.Base64ToText(header.Value))
                    {
                        header.RemoveFromParent();
                    }
                }
                eMailItem.Message.Normalize();
            }
            catch (Exception ex) when (!Debugger.IsAttached)
            {
                Logger.Instance.WriteException(ex, $"{nameof(RemoveCustomTextHeader)}");
            }
        }

        /// <summary>
        /// Lowercases subject and keyword, so "SALE" is found in "Big sale". Every keyword is
        /// checked with no early exit, and each match adds its own header. A null subject throws
        /// and gives false.
        /// </summary>
        private static bool CheckSubjectBlockKeywords(IEnumerable<string> values, MailItem eMailItem)
        {
            var found = false;

            if (eMailItem == null)
            {
                return false;
            }
            try
            {
                var subject = eMailItem.Message.Subject.ToLower();
                foreach (var value in values)
                {
                    if (subject.Contains(value.ToLower()))
                    {
                        found = true;
                        GlobalFunctions.WriteToLogFileDebug(nameof(CheckSubjectBlockKeywords),
                        subject,
                        $"{value} was found in subject. Adding subject block word header '{value}'.");
                        AddCustomTextHeader(CustomHeaderRemovableSubjectKeywords, value, eMailItem.Message);
                    }
                }
                return found;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, $"{nameof(CheckSubjectBlockKeywords)}");
                return false;
            }
        }

        /// <summary>
        /// Finds the site for a do-not-enrich request from the subject code, or failing that from a
        /// recipient listed in DestDneAddresses. It acts only in MailTo mode. With a subject code
        /// the sender is added to the site's exclusion list; the do-not-enrich recipient may be
        /// removed in either case, depending on DropMatchingMails or DropOtherMails.
        /// </summary>
        private static void HandleDneRemovalMessage(MailItem mailItem)
        {
            GlobalFunctions.WriteToLogFileDebug(nameof(HandleDneRemovalMessage), mailItem.Message.Subject,
                "Checking for 'do not enrich' removal message");
            var config = GetDneSite(mailItem.Message.Subject);
            var hasDneSubject = config != null;
            if (!hasDneSubject)
            {
                foreach (var rcpt in mailItem.Recipients)
                {
                    var destAddress = AgentConfig.Instance.DestDneAddresses.FirstOrDefault(s => string.Compare(s.Key, rcpt.Address.ToString(), StringComparison.OrdinalIgnoreCase) == 0);
                    // With no matching entry FirstOrDefault gives the default pair, whose Key and
                    // Value are null, so the test tells a real match from none.
                    if (destAddress.Key != null && destAddress.Value != null)
                    {
                        config = AgentConfig.Instance.GetSiteData(destAddress.Value);
                        break;
                    }
                }
            }
            if (config == null)
            {
                GlobalFunctions.WriteToLogFileDebug(nameof(HandleDneRemovalMessage), mailItem.Message.Subject,
                    "Message is not a do-not-enrich removal message.");
                return;
            }
            if (config.DoNotEnrich.Mode != DoNotEnrichType.MailTo)
            {
                GlobalFunctions.WriteToLogFileDebug(nameof(HandleDneRemovalMessage), mailItem.Message.Subject,
                    "No mailto-based do-not-enrich processing required.");
                return;
            }
            // Null when the configured destination address is not among the recipients; then
            // nothing is removed below.
            var dneRecipient = mailItem.Recipients.FirstOrDefault(r => string.Compare(config.DoNotEnrich.DestinationEmailAddress, r.Address.ToString(), StringComparison.OrdinalIgnoreCase) == 0);

            if (!hasDneSubject)
            {
                GlobalFunctions.WriteToLogFileDebug(nameof(HandleDneRemovalMessage), mailItem.Message.Subject,
                    "Message subject does not contain do-not-enrich magic word.");
                if (config.DoNotEnrich.DropOtherMails && dneRecipient != null)
                {
                    GlobalFunctions.WriteToLogFileDebug(nameof(HandleDneRemovalMessage), mailItem.Message.Subject,
                        "Dropping message recipient (non-matching DNE): " + config.DoNotEnrich.DestinationEmailAddress, EventSeverity.Warning);
                    mailItem.Recipients.Remove(dneRecipient);
                }
                return;
            }
            // The lowercased envelope sender is what gets excluded, and it is also recorded as the
            // one who made the change.
            var senderAddress = mailItem.Sender().ToString().ToLower();
            GlobalFunctions.WriteToLogFileDebug(nameof(HandleDneRemovalMessage), mailItem.Message.Subject,
                "adding sender address [" + senderAddress + "] to do-not-enrich list.");

            var excludedAddress = new ExcludedAddress
            {
                EmailAddress = senderAddress,
                IsExcluded = true,
                History = new List<ItemHistory> {
                    new ItemHistory
                    {
                        TimeStamp = DateTime.Now,
                        ModifiedBy = senderAddress,
                        Description = "Excluded by recipient via mailto link"
                    }
                },
            };
            if (ConfigurationPointProxy.Instance.AddOrUpdateExcludedRecipient(excludedAddress, config.SiteId))
            {
                GlobalFunctions.WriteToLogFileDebug(nameof(HandleDneRemovalMessage), mailItem.Message.Subject,
                    "sender address [" + senderAddress + "] added to do-not-enrich list.", EventSeverity.Warning);
            }
            else
            {
                GlobalFunctions.WriteToLogFileDebug(nameof(HandleDneRemovalMessage), mailItem.Message.Subject,
                    "sender address [" + senderAddress + "] could not be added to do-not-enrich list!", EventSeverity.Error);
            }
            if (config.DoNotEnrich.DropMatchingMails && dneRecipient != null)
            {
                GlobalFunctions.WriteToLogFileDebug(nameof(HandleDneRemovalMessage), mailItem.Message.Subject,
                    "Dropping message recipient (matching DNE): " + config.DoNotEnrich.DestinationEmailAddress, EventSeverity.Warning);
                mailItem.Recipients.Remove(dneRecipient);
            }
        }

        /// <summary>
        /// Needs exactly one "[Removal Code: DNE42&lt;id&gt;]" in the subject, ignoring case, where
        /// the id is letters, digits, '_', '@' or '-'. For example "Re: hi [Removal Code:
        /// DNE42site-1]" gives "site-1". Zero or two codes, or an id with no site data, give null.
        /// </summary>
        private static AgentSiteData GetDneSite(string subject)
        {
            var findDneSubject = new Regex(Regex.Escape("[Removal Code: DNE42{0}]").Replace(Regex.Escape("{0}"), "([\\w@-]+)"), RegexOptions.IgnoreCase);
            var dneSubjectMatches = findDneSubject.Matches(subject);
            if (dneSubjectMatches.Count != 1 || dneSubjectMatches[0].Groups.Count != 2)
            {
                GlobalFunctions.WriteToLogFileDebug(nameof(GetDneSite), subject,
                    "No 'do not enrich' magic keyword match in subject");
                return null;
            }
            var dneSiteId = dneSubjectMatches[0].Groups[1].Value;
            var dneSite = AgentConfig.Instance.GetSiteData(dneSiteId);
            if (dneSite == null)
            {
                GlobalFunctions.WriteToLogFileDebug(nameof(GetDneSite), subject,
                    $"Found 'do not enrich' magic keyword match in subject, but '{dneSiteId}' doesn't correlate to any site");
                return null;
            }
            return dneSite;
        }

        /// <summary>
        /// Returns the first site in configured order whose IsFqdnInSite accepts the domain, the
        /// default site included; null when there are no sites.
        /// </summary>
        private static ConfigSite GetSiteBySenderDomain(string domainName)
        {
            var sites = AgentConfig.Instance.Sites;
            if (sites == null || !sites.Any())
            {
                return null;
            }
            return sites.FirstOrDefault(site => site.IsFqdnInSite(domainName));
        }

        /// <summary>
        /// Inserts the end-of-body span into HTML, or into converted HTML. The content is matched
        /// against pattern detection rules, and nothing changes when StartIndex is negative or the
        /// encoding is unknown. Example: "&lt;p&gt;Hi&lt;/p&gt;&lt;p&gt;--&lt;/p&gt;" with
        /// StartIndex 9 becomes "&lt;p&gt;Hi&lt;/p&gt;&lt;span
        /// class=end-of-body&gt;&lt;/span&gt;&lt;p&gt;--&lt;/p&gt;".
        /// </summary>
        private static void MarkEndOfBody(MailItem mailItem)
        {
            if (mailItem.Message.Body.BodyFormat != BodyFormat.Html &&
                GetMessageConvertedBodyFormat(mailItem) != BodyFormat.Html)
            {
                GlobalFunctions.WriteToLogFileDebug(nameof(MarkEndOfBody), mailItem.Message.Subject,
                    $"Can not mark end of mail body");
                return;
            }
            GlobalFunctions.WriteToLogFileDebug(nameof(MarkEndOfBody), mailItem.Message.Subject,
                    $"Marking end of mail body");

            var messageEncoding = GetMessageEncoding(mailItem);
            if (messageEncoding == null)
            {
                GlobalFunctions.WriteToLogFileDebug(nameof(MarkEndOfBody), mailItem.Message.Subject,
                    "mail could not be decoded");
                return;
            }
            var messageContent = GetMessageContent(mailItem, messageEncoding);
            GlobalFunctions.WriteToLogFileDebug(nameof(MarkEndOfBody), mailItem.Message.Subject,
                        $"Message Original Content: {Environment.NewLine + messageContent}");

            PatternDetectionRuleCapture patternDetectionCaptureResult = PatternDetectionRuleHandler.Instance.Match(mailItem);
            if (patternDetectionCaptureResult.StartIndex < 0)
            {
                GlobalFunctions.WriteToLogFileDebug(nameof(MarkEndOfBody), mailItem.Message.Subject,
                    $"Could not capture end of body", EventSeverity.Error);
                return;
            }

            GlobalFunctions.WriteToLogFileDebug(nameof(MarkEndOfBody), mailItem.Message.Subject,
                        $"Capture Details: StartIndex: {patternDetectionCaptureResult.StartIndex}, EndIndex: {patternDetectionCaptureResult.EndIndex}, Length: {patternDetectionCaptureResult.Length}");

            // StartIndex must lie within the content's length; otherwise Insert throws and the
            // routed handler's catch logs it.
            var messageUpdatedContent = messageContent.Insert(patternDetectionCaptureResult.StartIndex, CustomMarkEndOfBodyTag);



            GlobalFunctions.WriteToLogFileDebug(nameof(MarkEndOfBody), mailItem.Message.Subject,
                        $"Message Updated Content: {Environment.NewLine + messageUpdatedContent}");

            var converter = new Microsoft.Exchange.Data.TextConverters.HtmlToHtml
            {
                InputEncoding = messageEncoding,
                HeaderFooterFormat = Microsoft.Exchange.Data.TextConverters.HeaderFooterFormat.Html,
            };
            // Rewrites the body with the marked content in its original encoding, the same way
            // EditMessageBody writes campaign HTML.
            using (var stream = mailItem.Message.Body.GetContentWriteStream())
            {
                using (TextReader reader = new StringReader(messageUpdatedContent))
                {
                    converter.OutputEncoding = converter.InputEncoding;
                    converter.Convert(reader, stream);
                    reader.Close();
                }
                stream.Close();
            }

            GlobalFunctions.WriteToLogFileDebug(nameof(MarkEndOfBody), mailItem.Message.Subject,
                        $"Marked end of mail body at index: {patternDetectionCaptureResult.StartIndex}");
        }

        /// <summary>
        /// Checks for existing attachments before adding any images and passes that result on as
        /// the TNEF flag. It attaches each unique image, replaces its map entry with the name
        /// actually used, and rewrites the TNEF part only when some attachment was located inside
        /// it.
        /// </summary>
        private static void CreateAttachmentLocator(QueuedMessageEventArgs e, AgentSiteData siteConfig, List<string> uniqueImageFileNames, Dictionary<string, string> attachmentNameMap, string suffix)
        {
            var attachmentLocations = new Dictionary<int, string>();
            var addHideAttachment = e.MailItem.Message.Attachments.Any();

            foreach (var imageFileName in uniqueImageFileNames)
            {
                var currentAttachmentName = attachmentNameMap[imageFileName];

                attachmentNameMap[imageFileName] = AddMessageAttachmentAndMapTnef(e.MailItem, imageFileName, currentAttachmentName, suffix, ref attachmentLocations, siteConfig.SiteId);
            }

            if (attachmentLocations != null && attachmentLocations.Count > 0)
            {
                AddTnefContentId(e.MailItem, attachmentLocations, addHideAttachment);
            }
        }

        /// <summary>
        /// Records no campaign, using Guid.Empty.
        /// </summary>
        private static void AddMessageRecords(string siteId, MailItem mailItem, SkipReason skipReason)
        {
            AddMessageRecords(siteId, mailItem, Guid.Empty, skipReason);
        }

        /// <summary>
        /// Adds one statistics entry per remaining recipient with the local time; with no
        /// recipients nothing is recorded.
        /// </summary>
        private static void AddMessageRecords(string siteId, MailItem mailItem, Guid campaignId, SkipReason skipReason = SkipReason.None)
        {
            var messageId = mailItem.Message.MessageId;
            var senderAddress = mailItem.Message.Sender.SmtpAddress;
            foreach (var recipient in mailItem.Recipients)
            {
                StatsCache.Instance.Add(siteId, messageId, DateTime.Now, senderAddress, recipient.Address.ToString(), campaignId, skipReason);
            }
        }

        /// <summary>
        /// Returns the format named by the first decoded converted-format header, e.g. "Html" gives
        /// BodyFormat.Html. With no header, or a value that is not an exact enum name, it returns
        /// BodyFormat.None.
        /// </summary>
        private static BodyFormat GetMessageConvertedBodyFormat(MailItem mailItem)
        {
            BodyFormat result = BodyFormat.None;
            var header = GetCustomTextHeaderValues(CustomHeaderMessageConvertedFormat, mailItem.Message);
            if (header.Any() && Enum.IsDefined(typeof(BodyFormat), header.First()))
            {
                GlobalFunctions.WriteToLogFileDebug(nameof(GetMessageConvertedBodyFormat), mailItem.Message.Subject,
                                       $"Message converted format header value is {header.First().ToString()}");
                result = (BodyFormat)Enum.Parse(typeof(BodyFormat), header.First());
            }
            return result;
        }

    }
}
