/*
 * A process-wide singleton that keeps a site's enabled pattern detection rules, split into six
 * lists by body format (HTML, RTF, plain text) and response kind (reply, forward), and uses them
 * to find where a disclaimer goes in a message body. LoadActiveRules fills the lists; until it
 * runs they are empty, so Match on a reply or forward yields an empty capture. Match places new
 * messages at the closing body tag. Otherwise it picks the list for the message's format and
 * response type and returns the first match among those rules by priority. All callers of Instance
 * share the same lists, which are swapped whole on each reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Email;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models.PatternDetection;
using LordeTro.Shared.Infrastructure;

namespace LordeTro.XtraBanner.Agent.Classes
{
    /// <summary>
    ///     Singleton class which is used to pick and apply pattern detection rules and
    ///     detect insertion point of disclaimer for specified mail item.
    /// </summary>
    public sealed class PatternDetectionRuleHandler
    {
        #region Private fields

        /// <summary>
        /// Lock object guarding the one-time creation of the singleton in Instance.
        /// </summary>
        private static readonly object SyncRoot = new object();
        /// <summary>
        /// Volatile so the unlocked first check in Instance does not read a reference to a partly
        /// built object.
        /// </summary>
        private static volatile PatternDetectionRuleHandler _instance;
        /// <summary>
        /// One rule can sit in several lists: a rule with HTML and RTF enforcement and both reply
        /// and forward flags is added to four of them.
        /// </summary>
        private List<PatternDetectionRule> _htmlReplyRules = new List<PatternDetectionRule>();
        private List<PatternDetectionRule> _htmlForwardRules = new List<PatternDetectionRule>();
        private List<PatternDetectionRule> _rtfReplyRules = new List<PatternDetectionRule>();
        private List<PatternDetectionRule> _rtfForwardRules = new List<PatternDetectionRule>();
        private List<PatternDetectionRule> _txtReplyRules = new List<PatternDetectionRule>();
        private List<PatternDetectionRule> _txtForwardRules = new List<PatternDetectionRule>();
        #endregion

        #region Properties and constructors

        /// <summary>
        /// Private, so the only way to get a handler is through Instance.
        /// </summary>
        private PatternDetectionRuleHandler()
        { }

        /// <summary>
        /// True only after the last LoadActiveRules call finished without throwing; a failed reload
        /// sets it false even though the earlier lists stay in place.
        /// </summary>
        internal bool IsDataLoaded { get; private set; }

        public static PatternDetectionRuleHandler Instance
        {
            get
            {
                // The first check skips the lock on every access once the instance exists.
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        // Checked again under the lock because two threads can both pass the first
                        // check; only the first to enter creates the instance.
                        if (_instance == null)
                            _instance = new PatternDetectionRuleHandler();
                    }
                }
                return _instance;
            }
        }

        #endregion

        #region Working functions

        /// <summary>
        ///     Load enabled pattern detection rules for specified site.
        /// </summary>
        /// <param name="siteId">ID of target site.</param>
        internal void LoadActiveRules(string siteId)
        {
            try
            {
                // New lists replace the old ones, so a list already returned by GetRelevantRules
                // is never changed under the caller. If loading throws, the fields keep the
                // previous lists and IsDataLoaded becomes false.
                var htmlReplyRules = new List<PatternDetectionRule>();
                var htmlForwardRules = new List<PatternDetectionRule>();
                var rtfReplyRules = new List<PatternDetectionRule>();
                var rtfForwardRules = new List<PatternDetectionRule>();
                var txtReplyRules = new List<PatternDetectionRule>();
                var txtForwardRules = new List<PatternDetectionRule>();
                // Disabled rules are dropped here. A rule with no format flag, or with neither the
                // reply nor the forward flag, ends up in no list.
                foreach (PatternDetectionRule rule in ConfigurationPointProxy.Instance.GetPatternDetectionRules(siteId)
                                                                             .ToList().Where(x => x.IsEnabled))
                {
                    if (rule.HtmlEnforcement)
                    {
                        if (rule.ReplyEnforcement)
                            htmlReplyRules.Add(rule);
                        if (rule.ForwardEnforcement)
                            htmlForwardRules.Add(rule);
                    }

                    if (rule.RtfEnforcement)
                    {
                        if (rule.ReplyEnforcement)
                            rtfReplyRules.Add(rule);
                        if (rule.ForwardEnforcement)
                            rtfForwardRules.Add(rule);
                    }

                    // Text is the last format tested, so continue only skips the two text-list
                    // adds for this rule.
                    if (!rule.TextEnforcement)
                        continue;

                    if (rule.ReplyEnforcement)
                        txtReplyRules.Add(rule);
                    if (rule.ForwardEnforcement)
                        txtForwardRules.Add(rule);
                }
                _htmlReplyRules = htmlReplyRules;
                _htmlForwardRules = htmlForwardRules;
                _rtfReplyRules = rtfReplyRules;
                _rtfForwardRules = rtfForwardRules;
                _txtReplyRules = txtReplyRules;
                _txtForwardRules = txtForwardRules;
                // Set only after all six fields hold the new lists.
                IsDataLoaded = true;
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so callers learn of the failure only
                // through IsDataLoaded.
                IsDataLoaded = false;
                Logger.Instance.WriteException(ex, "LoadActiveRules");
            }
        }

        /// <summary>
        ///     Get active rules that fit body format and response type of specified mail item.
        /// </summary>
        /// <param name="mailItem">Mail item object.</param>
        private IEnumerable<PatternDetectionRule> GetRelevantRules(MailItem mailItem)
        {
            var responseType = mailItem.Message.GetResponseType();
            // Example: an HTML body whose response type is ForwardedReply gets _htmlForwardRules.
            if (mailItem.Message.Body.BodyFormat == BodyFormat.Html)
            {
                if (responseType == EResponseType.SimpleReply)
                    return _htmlReplyRules;
                if (responseType == EResponseType.ForwardedReply)
                    return _htmlForwardRules;
            }
            else if (mailItem.Message.Body.BodyFormat == BodyFormat.Rtf)
            {
                if (responseType == EResponseType.SimpleReply)
                    return _rtfReplyRules;
                if (responseType == EResponseType.ForwardedReply)
                    return _rtfForwardRules;
            }
            else if (mailItem.Message.Body.BodyFormat == BodyFormat.Text)
            {
                if (responseType == EResponseType.SimpleReply)
                    return _txtReplyRules;
                if (responseType == EResponseType.ForwardedReply)
                    return _txtForwardRules;
            }
            // Reached for any other body format or response type, which leaves FindPattern nothing
            // to try and so gives an empty capture.
            return Enumerable.Empty<PatternDetectionRule>();
        }

        /// <summary>
        ///     Applying active pattern detection rules (that fit the mail item) to detect disclaimer insert point.
        /// </summary>
        /// <param name="mailItem">Mail item object.</param>
        public PatternDetectionRuleCapture Match(MailItem mailItem)
        {
            // Retrieve mail item body and default to the entire content as our string.
            var body = mailItem.Message.GetMessageContent();
            // For new messages only StartIndex is set on this empty capture; no rule is consulted.
            var capture = PatternDetectionRuleCapture.Empty();

            if (mailItem.Message.GetResponseType() == EResponseType.NewMessage)
            {
                // A negative result counts as not found. This path runs whatever the body format
                // is, so a plain text body with no closing body tag falls back to its length.
                var htmlTag = body.FindHtmlTagStart("/body");
                if (htmlTag < 0)
                {
                    GlobalFunctions.WriteToLogFileDebug(
                        "Match", mailItem.Message.Subject,
                        "Could not find Html BODY tag in New message, will use its content length instead");
                    // Example: a 500-character body with no closing body tag gives StartIndex 500,
                    // the end of the content.
                    htmlTag = body.Length;
                }
                capture.StartIndex = htmlTag;
                return capture;
            }

            // This is the stored list itself, not a copy, for replies and forwards.
            var rules = GetRelevantRules(mailItem);

            GlobalFunctions.WriteToLogFileDebug(
                "Match", mailItem.Message.Subject,
                string.Format("Detecting for patterns: {0}", string.Join(",", rules.Select(x => x.Pattern).ToArray())));
            return Match(body, rules);
        }

        /// <summary>
        ///     Applying pattern detection rules to detect disclaimer insert point.
        /// </summary>
        /// <param name="content">Original content body of mail item.</param>
        /// <param name="rules">Set of pattern detection rules.</param>
        public PatternDetectionRuleCapture Match(string content, IEnumerable<PatternDetectionRule> rules)
        {
            // Lets callers pass their own content and rules, bypassing the response-type and
            // format selection.
            return FindPattern(content, rules);
        }

        private PatternDetectionRuleCapture FindPattern(string content, IEnumerable<PatternDetectionRule> rules)
        {
            // Returned as is when the rule set is empty or no rule matches.
            var capture = PatternDetectionRuleCapture.Empty();

            // Try rules in ascending order of their priority value; the first match wins.
            rules = rules.OrderBy(x => x.Priority);

            foreach (PatternDetectionRule rule in rules)
            {
                // Handle optional custom RegEx pattern.
                var pattern = (rule.Pattern.Contains("(") && rule.Pattern.Contains(")"))
                                                    ? rule.Pattern
                                                          : Regex.Escape(rule.Pattern);
                // With no options the match is case-sensitive and finds the first occurrence in
                // the content.
                var match = Regex.Match(content, pattern);
                if (match.Success)
                {
                    GlobalFunctions.WriteToLogFileDebug("FindPattern", "", string.Format("Pattern match success: {0}", pattern));
                    // Example: content "Hi\r\nFrom: x" with the literal rule "From:" gives index
                    // 4, length 5 and prefix text "Hi\r\n".
                    capture = new PatternDetectionRuleCapture(match.Index, match.Length,
                                                              content.Substring(0, match.Index));
                    // Stopping here means a higher-priority rule wins even if a lower-priority
                    // rule would match earlier in the content. OrderBy is stable, so rules with
                    // equal priority keep their load order.
                    break;
                }

                GlobalFunctions.WriteToLogFileDebug("FindPattern", "", string.Format("Pattern match failed: {0}", pattern));
            }
            return capture;
        }

        #endregion
    }
}
