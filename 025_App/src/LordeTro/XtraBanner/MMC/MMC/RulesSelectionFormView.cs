/*
 * Shows the rules of one site and one rule type as a list inside a Management Console form view,
 * and runs the rule and site actions chosen in the console. OnInitialize reads the site name and
 * rule type from the scope node and takes the list control from the view. LoadRules then fetches
 * rules, the site config and statistics through TransformerBanks.Invoke() and rebuilds the list
 * under a lock. Most edit handlers call LoadRules after saving, so the list is rebuilt from server
 * data rather than patched item by item. Server notifications reach OnConfigurationUpdated, which
 * reloads either the whole list or only the statistics, handing the work to the list control when
 * the control's check asks for that.
 */
using App;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Advanced;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models;
using EventSeverity = LordeTro.Shared.Infrastructure.EventSeverity;
using LordeTro.XtraBanner.Common.Models.Campaigns;
using LordeTro.XtraBanner.Common.Models.Config;
using LordeTro.XtraBanner.Common.Models.Reporting;
using LordeTro.XtraBanner.Common.Models.Rules;
using LordeTro.XtraBanner.Common.Models.Security;
using LordeTro.XtraBanner.MMC.Models;
namespace LordeTro.XtraBanner.MMC.MMC
{
    /// <summary>
    /// Form view whose shared state is filled in OnInitialize and LoadRules and read by the action
    /// handlers: the control, the site config, the site name and the rule type filter.
    /// </summary>
    public class RulesSelectionFormView : FormView
    {
        /// <summary>
        /// List control taken from the view in OnInitialize; LoadRules, UpdateRuleStatistics and
        /// the selection handlers all read its RulesList, so it must be set before any of them
        /// runs.
        /// </summary>
        private RulesSelectionControl rulesControl;
        /// <summary>
        /// Replaced only by LoadRules once a SiteConfig comes back. It stays null until the first
        /// successful load and keeps the last good value when a later load fails. The rule editors
        /// and CreateRule read it when they build their forms.
        /// </summary>
        internal SiteConfig CurrentSiteConfig;
        /// <summary>
        /// Display name of the scope node, used as the site key for every server call and for
        /// matching incoming notifications.
        /// </summary>
        internal string SiteName;
        /// <summary>
        /// Rule type of the scope node; IsFilteredRuleType keeps only rules of this type in the
        /// list.
        /// </summary>
        internal RuleType FilterRuleType;
        /// <summary>
        /// Guards the rebuild in LoadRules, which can be entered from console callbacks, action
        /// handlers and the notification handler, so two rebuilds never work on the list at the
        /// same time; being a Monitor lock, it lets the same thread enter again.
        /// </summary>
        private readonly object syncRoot = new object();
        public RulesSelectionFormView() { }
        /// <summary>
        /// ProxyPools runs first, and each time the view is shown the list is rebuilt from the
        /// server.
        /// </summary>
        protected override void OnShow()
        {
            ProxyPools.Invoke(this);
            LoadRules();
        }
        protected override void OnInitialize(AsyncStatus status)
        {
            InitializeBaseInvoker.Invoke(this, status);
            // The control and both scope node values are set before LoadRules because LoadRules
            // reads all three. The node is cast to RuleScopeNode, so under any other node type an
            // InvalidCastException is thrown here, outside the try.
            rulesControl = (RulesSelectionControl)SingletonHolder105.Invoke(this);
            SiteName = ((RuleScopeNode)Upland.Invoke(this)).DisplayName;
            FilterRuleType = ((RuleScopeNode)Upland.Invoke(this)).RuleType;
            try
            {
                LoadRules();
            }
            catch (CommunicationException cex)
            {
                // A communication failure is logged with a severity read from embedded data and
                // its text is shown to the user; any other exception goes only to the log through
                // Holder105.
                ExceptionEventWriter.Call(LoggerFactory.Invoke(), cex, EmbeddedStringReader.ReadInternedString(15849), (EventSeverity)EmbeddedBinaryReader.ReadInt32(1408));
                ShowMessage(MarkerType136.Call(cex), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1412));
            }
            catch (Exception ex)
            {
                Holder105.Call(LoggerFactory.Invoke(), ex, EmbeddedStringReader.ReadInternedString(15849));
            }
        }
        /// <summary>
        /// Rebuilds the rules list. It gathers the IDs of the items from StaticHolder012, resets
        /// the list and preview, fetches the site's rules and site config, and adds one item per
        /// rule of FilterRuleType with its columns and highlight. It then reapplies
        /// SingletonHolder82 to items whose IDs were gathered, fills the statistics and tells the
        /// control the rules changed. FaultException and CommunicationException raised in the try
        /// are logged and shown; others are only logged.
        /// </summary>
        private void LoadRules()
        {
            try
            {
                // The update handler is passed here before the locked rebuild and passed again
                // in the finally block after it, so the second call also runs when the rebuild
                // returns early or throws.
                Quince.Invoke(new ConfigurationPointProxy.UpdateEventHandler(OnConfigurationUpdated));
                lock (syncRoot)
                {
                    // When this check fails the user sees the Holder074 message and the list is
                    // left as it was, since the reset steps below have not run yet.
                    if (!SingletonHolder34.Invoke())
                    {
                        ShowMessage(Holder074.Invoke(), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1420));
                        return;
                    }
                    // IDs are collected before the list is reset, so that after the rebuild the
                    // items for the same rules can get SingletonHolder82 again at the end of the
                    // loop. A rule that the server no longer returns simply drops out.
                    List<Guid> selectedRuleIds = SingletonHolder95.Invoke();
                    foreach (ListViewItem item in StaticHolder012.Call(rulesControl.RulesList))
                    {
                        Rule rule = (Rule)StaticHolder061.Call(item);
                        Holder021.Call(selectedRuleIds, StaticHolder030.Call(rule));
                    }
                    // The reset steps run before the server calls, so after each early return
                    // below the list stays in this reset state with an empty preview.
                    Holder002.Call(Holder041.Call(rulesControl.RulesList));
                    rulesControl.ShowRulePreview(null);
                    InstanceHolder145.Call(SingletonHolder45.Invoke(this));
                    InstanceHolder105.Call(SingletonHolder45.Invoke(this), EmbeddedStringReader.ReadInternedString(131));
                    IEnumerable<Rule> siteRules = InstanceHolder117.Call(TransformerBanks.Invoke(), SiteName);
                    // A null rule list is treated as a server failure: the Holder074 message is
                    // shown and CurrentSiteConfig keeps its previous value.
                    if (siteRules == null)
                    {
                        ShowMessage(Holder074.Invoke(), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1424));
                        return;
                    }
                    // Where is lazy, so Any() and the foreach below each run IsFilteredRuleType
                    // over siteRules again. When siteRules holds only rules of other types, Any()
                    // is false, just as it is for an empty list.
                    IEnumerable<Rule> allCurrentRules = siteRules.Where(IsFilteredRuleType);
                    // The config call can return something other than a SiteConfig, and
                    // EditSiteConfig shows a string result as an error text. The as cast turns any
                    // such result into null, which ends the load with a message.
                    SiteConfig config = SelfInstanceHolder16.Call(TransformerBanks.Invoke(), EmbeddedBinaryReader.ReadInt32(1428) != 0, SiteName) as SiteConfig;
                    if (config == null)
                    {
                        ShowMessage(Holder074.Invoke(), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1432));
                        return;
                    }
                    CurrentSiteConfig = config;
                    // With no rules of this type the load stops only when the Beacon check on the
                    // read string fails. When that check passes, the loop runs zero times and
                    // statistics and the change callback still run on the empty list.
                    if (!allCurrentRules.Any())
                    {
                        if (!Beacon.Call(TransformerBanks.Invoke(), EmbeddedStringReader.ReadInternedString(12944)))
                        {
                            ReportFeatureUnavailable();
                            return;
                        }
                    }
                    // forceHighlight starts from a read value and is changed only further down,
                    // after the current item's highlight has been decided, so any change affects
                    // only the rules that come later in the loop.
                    bool forceHighlight = EmbeddedBinaryReader.ReadInt32(1436) != 0;
                    foreach (Rule rule in allCurrentRules)
                    {
                        ListViewItem itemListView = SingletonHolder136.Invoke();
                        MarkerType085.Call(itemListView, rule);
                        // number is reused as a scratch variable for every numeric column. Each
                        // value is passed by ref to the same SingletonHolder53 formatter with the
                        // provider from FormatProviderSource.
                        int number = ReceiptPrinter.Call(rule);
                        Rill.Call(itemListView, SingletonHolder53.Invoke(ref number, FormatProviderSource.Invoke()));
                        // For a rule where SelfInstanceHolder53 is false, the flag is a read
                        // value. Otherwise it is 1 exactly when SelfInstanceHolder32, taken as 0
                        // or 1, equals another read value; for example, a true result gives 1, and
                        // against a read 1 the flag is 1. The flag or a set forceHighlight applies
                        // the HighlightColorSource colour.
                        int highlight = !SelfInstanceHolder53.Call(rule)
                            ? EmbeddedBinaryReader.ReadInt32(1444)
                            : ((SelfInstanceHolder32.Call(rule) ? 1 : 0) == EmbeddedBinaryReader.ReadInt32(1440) ? 1 : 0);
                        if ((highlight | (forceHighlight ? 1 : 0)) != 0)
                        {
                            SingletonHolder35.Call(itemListView, HighlightColorSource.Invoke());
                        }
                        // When this Beacon check fails, every banner of every campaign from
                        // RankingLadder gets Holder019 with a read flag. RuleSaver runs once per
                        // campaign inside the campaign loop, so a rule with no campaigns is not
                        // saved at all.
                        if (!Beacon.Call(TransformerBanks.Invoke(), EmbeddedStringReader.ReadInternedString(14955)))
                        {
                            foreach (Campaign campaign in RankingLadder.Call(rule))
                            {
                                foreach (BaseBanner banner in SingletonHolder83.Call(campaign))
                                {
                                    Holder019.Call(banner, EmbeddedBinaryReader.ReadInt32(1448) != 0);
                                }
                                RuleSaver.Call(TransformerBanks.Invoke(), rule, EmbeddedBinaryReader.ReadInt32(1452) != 0, SiteName);
                            }
                        }
                        // Subitems are appended in a fixed order: the SelfInstanceHolder129 value,
                        // the formatted count from BrakeCurves, two numbers joined around the read
                        // separator, the period, a two-way text, then three identical texts.
                        // UpdateRuleStatistics writes into subitems by read indices, so this order
                        // has to line up with them.
                        Guava.Call(Kindle.Call(itemListView), SelfInstanceHolder129.Call(rule));
                        number = SelfInstanceHolder144.Call(BrakeCurves.Call(rule));
                        Guava.Call(Kindle.Call(itemListView), SingletonHolder53.Invoke(ref number, FormatProviderSource.Invoke()));
                        number = Holder025.Call(rule);
                        string firstValue = SingletonHolder53.Invoke(ref number, FormatProviderSource.Invoke());
                        string separator = EmbeddedStringReader.ReadInternedString(15910);
                        number = StaticHolder090.Call(rule);
                        Guava.Call(Kindle.Call(itemListView), Holder108.Invoke(firstValue, separator, SingletonHolder53.Invoke(ref number, FormatProviderSource.Invoke())));
                        DateTime startDate = InstanceHolder062.Call(rule);
                        DateTime endDate = RuleEndDateReader.Call(rule);
                        // Holder045 turns each date into an int, and the pair picks one of four
                        // texts. Both matching their read values gives a fixed text. The next two
                        // cases format a text with only the end date or only the start date. Every
                        // other case formats one with both dates.
                        int startValue = Holder045.Invoke(ref startDate);
                        int endValue = Holder045.Invoke(ref endDate);
                        string period;
                        if (startValue == EmbeddedBinaryReader.ReadInt32(1456) && endValue == EmbeddedBinaryReader.ReadInt32(1460))
                        {
                            period = EmbeddedStringReader.ReadInternedString(15917);
                        }
                        else if (startValue == EmbeddedBinaryReader.ReadInt32(1464) && endValue != EmbeddedBinaryReader.ReadInt32(1468))
                        {
                            period = InstanceHolder015.Invoke(EmbeddedStringReader.ReadInternedString(15930), (object)RuleEndDateReader.Call(rule));
                        }
                        else if (startValue != EmbeddedBinaryReader.ReadInt32(1472) && endValue == EmbeddedBinaryReader.ReadInt32(1476))
                        {
                            period = InstanceHolder015.Invoke(EmbeddedStringReader.ReadInternedString(15953), (object)InstanceHolder062.Call(rule));
                        }
                        else
                        {
                            period = InstanceHolder097.Invoke(EmbeddedStringReader.ReadInternedString(15982), (object)InstanceHolder062.Call(rule), (object)RuleEndDateReader.Call(rule));
                        }
                        Guava.Call(Kindle.Call(itemListView), period);
                        // This text depends only on SelfInstanceHolder53, the same test that
                        // drives the highlight and picks the MarkerType072 value below.
                        Guava.Call(Kindle.Call(itemListView), SelfInstanceHolder53.Call(rule) ? EmbeddedStringReader.ReadInternedString(16014) : EmbeddedStringReader.ReadInternedString(16009));
                        Guava.Call(Kindle.Call(itemListView), EmbeddedStringReader.ReadInternedString(13561));
                        Guava.Call(Kindle.Call(itemListView), EmbeddedStringReader.ReadInternedString(13561));
                        Guava.Call(Kindle.Call(itemListView), EmbeddedStringReader.ReadInternedString(13561));
                        // The default rule type and the type equal to a read value each have their
                        // own pair of values for MarkerType072, chosen by SelfInstanceHolder53; a
                        // rule of any other type gets no MarkerType072 call.
                        RuleType ruleType = SelfInstanceHolder6.Call(rule);
                        if (ruleType == default(RuleType))
                        {
                            MarkerType072.Call(itemListView, SelfInstanceHolder53.Call(rule) ? EmbeddedBinaryReader.ReadInt32(1484) : EmbeddedBinaryReader.ReadInt32(1480));
                        }
                        else if ((int)ruleType == EmbeddedBinaryReader.ReadInt32(1488))
                        {
                            MarkerType072.Call(itemListView, SelfInstanceHolder53.Call(rule) ? EmbeddedBinaryReader.ReadInt32(1496) : EmbeddedBinaryReader.ReadInt32(1492));
                        }
                        // The item is added to the list only after all its columns, its highlight
                        // and its MarkerType072 value are set.
                        StaticHolder140.Call(Holder041.Call(rulesControl.RulesList), itemListView);
                        if (SelfInstanceHolder53.Call(rule))
                        {
                            // A rule that passes SelfInstanceHolder53 and SelfInstanceHolder32 and
                            // has no conditions from MarkerType128 sets forceHighlight to a read
                            // value. A null condition collection makes Any throw
                            // ArgumentNullException, which ends the load in the general catch.
                            if (SelfInstanceHolder32.Call(rule) &&
                                !((IEnumerable<BaseCondition>)MarkerType128.Call(rule)).Any())
                            {
                                forceHighlight = EmbeddedBinaryReader.ReadInt32(1500) != 0;
                            }
                        }
                        // SelfInstanceHolder124 compares each ID gathered at the start with this
                        // rule's ID; on a match the item gets SingletonHolder82 with a read flag.
                        if (selectedRuleIds.Any(id => SelfInstanceHolder124.Invoke(id, StaticHolder030.Call(rule))))
                        {
                            SingletonHolder82.Call(itemListView, EmbeddedBinaryReader.ReadInt32(1504) != 0);
                        }
                    }
                    // Statistics are filled after the loop because UpdateRuleStatistics walks the
                    // items now in the list; HandleRulesChanged then receives this view and a null
                    // argument.
                    UpdateRuleStatistics();
                    rulesControl.HandleRulesChanged(this, null);
                }
            }
            catch (FaultException fex)
            {
                // FaultException has to be caught before CommunicationException because it derives
                // from it; the other order does not compile. Both branches log the read prefix
                // with the exception text and show that text.
                MessageEventWriter.Call(LoggerFactory.Invoke(),
                    SingletonHolder142.Invoke(EmbeddedStringReader.ReadInternedString(16021), MarkerType136.Call(fex)), (EventSeverity)EmbeddedBinaryReader.ReadInt32(1508));
                ShowMessage(MarkerType136.Call(fex), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1512));
            }
            catch (CommunicationException cex)
            {
                MessageEventWriter.Call(LoggerFactory.Invoke(),
                    SingletonHolder142.Invoke(EmbeddedStringReader.ReadInternedString(16021), MarkerType136.Call(cex)), (EventSeverity)EmbeddedBinaryReader.ReadInt32(1516));
                ShowMessage(MarkerType136.Call(cex), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1520));
            }
            catch (Exception ex)
            {
                // Any other exception is only logged, so the user sees no message and the list can
                // be left partly rebuilt.
                Holder105.Call(LoggerFactory.Invoke(), ex, EmbeddedStringReader.ReadInternedString(15849));
            }
            finally
            {
                SelfInstanceHolder125.Invoke(new ConfigurationPointProxy.UpdateEventHandler(OnConfigurationUpdated));
            }
        }
        /// <summary>
        /// Handles server notifications. Rule and configuration changes rebuild the whole list;
        /// statistics changes only rewrite the count columns and keep the items and their state.
        /// Other notification types are ignored. When StaticHolder134 holds for the control, the
        /// work is handed to SelfInstanceHolder102 as a MethodInvoker instead of running on the
        /// calling thread.
        /// </summary>
        private void OnConfigurationUpdated(NotificationType notificationType, string siteName)
        {
            switch (notificationType)
            {
                case NotificationType.RulesChanged:
                case NotificationType.ConfigurationChanged:
                    // Gorge compares the notification's site name with SiteName and the handler
                    // returns when it holds, so only notifications that pass this test reach the
                    // reload.
                    if (Gorge.Invoke(siteName, SiteName))
                    {
                        return;
                    }
                    if (StaticHolder134.Call(rulesControl))
                    {
                        SelfInstanceHolder102.Call(rulesControl, new MethodInvoker(LoadRules));
                    }
                    else
                    {
                        LoadRules();
                    }
                    break;
                case NotificationType.StatisticsChanged:
                    if (StaticHolder134.Call(rulesControl))
                    {
                        SelfInstanceHolder102.Call(rulesControl, new MethodInvoker(UpdateRuleStatistics));
                    }
                    else
                    {
                        UpdateRuleStatistics();
                    }
                    break;
            }
        }
        private void ReportFeatureUnavailable()
        {
            // The same read text is logged twice, through StaticHolder019 with a severity and an
            // extra read int and then through MessageEventWriter, before a separate read text is
            // shown to the user.
            StaticHolder019.Call(LoggerFactory.Invoke(),
                EmbeddedStringReader.ReadInternedString(13891), (EventSeverity)EmbeddedBinaryReader.ReadInt32(1524), EmbeddedBinaryReader.ReadInt32(1528));
            MessageEventWriter.Call(LoggerFactory.Invoke(), EmbeddedStringReader.ReadInternedString(13891),
                (EventSeverity)EmbeddedBinaryReader.ReadInt32(1532));
            ShowMessage(EmbeddedStringReader.ReadInternedString(14119), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1536));
        }
        /// <summary>
        /// Dispatches scope actions by comparing the action text from Holder057 with each known
        /// text through Holder014. The first match runs and unknown texts do nothing. Exceptions
        /// are logged with a read text and not shown to the user.
        /// </summary>
        protected override void OnSyncAction(SyncAction action, SyncStatus status)
        {
            Willow.Invoke(this, action, status);
            try
            {
                if (SingletonHolder34.Invoke())
                {
                    string actionText = (string)Holder057.Call(action);
                    if (Holder014.Invoke(actionText, MarkerType047.Invoke()))
                    {
                        CreateRule((RuleType)EmbeddedBinaryReader.ReadInt32(1540));
                    }
                    else if (Holder014.Invoke(actionText, MarkerType002.Invoke()))
                    {
                        CreateRule((RuleType)EmbeddedBinaryReader.ReadInt32(1544));
                    }
                    else if (Holder014.Invoke(actionText, SelfInstanceHolder64.Invoke()))
                    {
                        LoadRules();
                    }
                    else if (Holder014.Invoke(actionText, MarkerType031.Invoke()))
                    {
                        ShowClients();
                    }
                    else if (Holder014.Invoke(actionText, InstanceHolder082.Invoke()))
                    {
                        EditSiteSecurity();
                    }
                    else if (Holder014.Invoke(actionText, InstanceHolder144.Invoke()))
                    {
                        EditSiteConfig();
                    }
                    else if (Holder014.Invoke(actionText, Kelp.Invoke()))
                    {
                        ShowProductInfo();
                    }

                    // The check runs again after the action, since the action can change its
                    // outcome; when it fails now, the scope node's LoadView is called with this
                    // view.
                    if (!SingletonHolder34.Invoke())
                    {
                        ((RuleScopeNode)Upland.Invoke(this)).LoadView(this);
                    }
                }
                else
                {
                    // When the check fails before any action, nothing is dispatched, but the user
                    // sees the Holder074 message and LoadView is still called.
                    ShowMessage(Holder074.Invoke(), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1548));
                    ((RuleScopeNode)Upland.Invoke(this)).LoadView(this);
                }
            }
            catch (Exception ex)
            {
                Holder105.Call(LoggerFactory.Invoke(), ex, EmbeddedStringReader.ReadInternedString(16086));
            }
        }
        /// <summary>
        /// Uses the same pattern as OnSyncAction for actions on the selected items. It covers two
        /// state changes and two setting changes that differ only in their read flags, plus editing
        /// and copying the selected rule.
        /// </summary>
        protected override void OnSyncSelectionAction(SyncAction action, SyncStatus status)
        {
            SelfInstanceHolder60.Invoke(this, action, status);
            try
            {
                if (SingletonHolder34.Invoke())
                {
                    string actionText = (string)Holder057.Call(action);
                    if (Holder014.Invoke(actionText, LocaleBundle.Invoke()))
                    {
                        ApplyRulesState(EmbeddedBinaryReader.ReadInt32(1552) != 0);
                    }
                    else if (Holder014.Invoke(actionText, StaticHolder002.Invoke()))
                    {
                        ApplyRulesState(EmbeddedBinaryReader.ReadInt32(1556) != 0);
                    }
                    else if (Holder014.Invoke(actionText, InstanceHolder094.Invoke()))
                    {
                        ApplyRulesSetting(EmbeddedBinaryReader.ReadInt32(1560) != 0);
                    }
                    else if (Holder014.Invoke(actionText, StaticHolder039.Invoke()))
                    {
                        ApplyRulesSetting(EmbeddedBinaryReader.ReadInt32(1564) != 0);
                    }
                    else if (Holder014.Invoke(actionText, Holder127.Invoke()))
                    {
                        EditSelectedRule();
                    }
                    else if (Holder014.Invoke(actionText, SingletonHolder122.Invoke()))
                    {
                        CopySelectedRule();
                    }

                    if (!SingletonHolder34.Invoke())
                    {
                        ((RuleScopeNode)Upland.Invoke(this)).LoadView(this);
                    }
                }
                else
                {
                    ShowMessage(Holder074.Invoke(), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1568));
                    ((RuleScopeNode)Upland.Invoke(this)).LoadView(this);
                }
            }
            catch (Exception ex)
            {
                Holder105.Call(LoggerFactory.Invoke(), ex, EmbeddedStringReader.ReadInternedString(16157));
            }
        }
        /// <summary>
        /// Fetches the site's permissions and returns them. When the required one is missing it
        /// warns the user but still returns the list, so callers must test Contains themselves and
        /// can return silently. A result that is not an IEnumerable&lt;SitePermission&gt; is shown
        /// inside a message and replaced by SingletonHolder30's value.
        /// </summary>
        private IEnumerable<SitePermission> GetSitePermissions(SitePermission requiredPermission)
        {
            object result = SingletonHolder11.Call(TransformerBanks.Invoke(), SiteName);
            // The is test also fails for null, so a null result takes the same message path.
            if (!(result is IEnumerable<SitePermission>))
            {
                ShowMessage(
                    StaticHolder117.Invoke(Holder074.Invoke(),
                        EmbeddedStringReader.ReadInternedString(16246), result), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1572));
                return SingletonHolder30.Invoke();
            }
            IEnumerable<SitePermission> permissions = result as IEnumerable<SitePermission>;
            if (!permissions.Contains(requiredPermission))
            {
                ShowMessage(EmbeddedStringReader.ReadInternedString(16251), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1576));
            }
            return permissions;
        }
        private void ShowMessage(string message, MessageBoxIcon icon)
        {
            MessageBoxParameters parameters = SelfInstanceHolder91.Invoke();
            // When Holder122 holds for the message, SingletonHolder44's text is shown instead.
            // Caption, buttons and default button come from fixed sources, so only the text and
            // icon vary per call.
            MessageTextSetter.Call(parameters, !Holder122.Invoke(message) ? message : SingletonHolder44.Invoke());
            MessageCaptionSetter.Call(parameters, SingletonHolder38.Invoke());
            GlassTypes.Call(parameters, (MessageBoxButtons)EmbeddedBinaryReader.ReadInt32(1580));
            StaticHolder132.Call(parameters, icon);
            InstanceHolder114.Call(parameters, (MessageBoxDefaultButton)EmbeddedBinaryReader.ReadInt32(1584));
            MarkerType082.Call(
                SingletonHolder70.Call(
                    SingletonHolder18.Invoke(this)), parameters);
        }
        /// <summary>
        /// Writes three counts per list item from the site's campaign statistics, matched by rule
        /// ID. A null statistics result leaves every item as it is. Each count is formatted with
        /// the same read format string and written to a subitem chosen by a read index.
        /// </summary>
        private void UpdateRuleStatistics()
        {
            IEnumerable<CampaignStats> allStats = Holder055.Call(TransformerBanks.Invoke(), SiteName);
            if (allStats == null)
            {
                return;
            }
            foreach (ListViewItem item in Holder041.Call(rulesControl.RulesList))
            {
                // The defaults are set again inside the loop, so one item's counts never carry
                // over to the next, and an item with no matching statistics gets the three read
                // defaults.
                int firstCount = EmbeddedBinaryReader.ReadInt32(1588);
                int secondCount = EmbeddedBinaryReader.ReadInt32(1592);
                int thirdCount = EmbeddedBinaryReader.ReadInt32(1596);
                Rule rule = (Rule)StaticHolder061.Call(item);
                // FirstOrDefault takes the first entry whose ID matches, so further entries for
                // the same rule are ignored.
                CampaignStats ruleStats = allStats.FirstOrDefault(stats => SelfInstanceHolder124.Invoke(InstanceHolder127.Call(stats), StaticHolder030.Call(rule)));
                if (ruleStats != null)
                {
                    firstCount = InstanceHolder085.Call(ruleStats);
                    secondCount = Cherry.Call(ruleStats);
                    thirdCount = Holder072.Call(ruleStats);
                }
                LootTables.Call(InstanceHolder013.Call(Kindle.Call(item), EmbeddedBinaryReader.ReadInt32(1600)), SelfInstanceHolder51.Invoke(ref firstCount, EmbeddedStringReader.ReadInternedString(16342)));
                LootTables.Call(InstanceHolder013.Call(Kindle.Call(item), EmbeddedBinaryReader.ReadInt32(1604)), SelfInstanceHolder51.Invoke(ref secondCount, EmbeddedStringReader.ReadInternedString(16342)));
                LootTables.Call(InstanceHolder013.Call(Kindle.Call(item), EmbeddedBinaryReader.ReadInt32(1608)), SelfInstanceHolder51.Invoke(ref thirdCount, EmbeddedStringReader.ReadInternedString(16342)));
            }
        }
        /// <summary>
        /// Sends one server call for all rules whose items come from StaticHolder012. The returned
        /// text is shown when Gorge holds for it against an empty string, and the list reloads
        /// either way so it reflects the server's state.
        /// </summary>
        private void ApplyRulesSetting(bool value)
        {
            List<Guid> ruleIds = SingletonHolder95.Invoke();
            foreach (ListViewItem item in StaticHolder012.Call(rulesControl.RulesList))
            {
                Holder021.Call(ruleIds, StaticHolder030.Call((Rule)StaticHolder061.Call(item)));
            }
            string result = InstanceHolder056.Call(TransformerBanks.Invoke(), ruleIds, value, SiteName);
            if (Gorge.Invoke(result, string.Empty))
            {
                ShowMessage(result, (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1612));
            }
            LoadRules();
        }
        /// <summary>
        /// Follows the same flow as ApplyRulesSetting, but sends the flag through RailSchedule.
        /// </summary>
        private void ApplyRulesState(bool state)
        {
            List<Guid> ruleIds = SingletonHolder95.Invoke();
            foreach (ListViewItem item in StaticHolder012.Call(rulesControl.RulesList))
            {
                Holder021.Call(ruleIds, StaticHolder030.Call((Rule)StaticHolder061.Call(item)));
            }
            string result = RailSchedule.Call(TransformerBanks.Invoke(), ruleIds, state, SiteName);
            if (Gorge.Invoke(result, string.Empty))
            {
                ShowMessage(result, (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1616));
            }
            LoadRules();
        }
        /// <summary>
        /// Proceeds only when the MarkerType037 count equals a read value and the item at a read
        /// index exists. It then finds the rule by ID in a fresh server list, so the editor gets
        /// the server's copy and not the Rule held by the list item.
        /// </summary>
        internal void EditSelectedRule()
        {
            try
            {
                if (MarkerType037.Call(StaticHolder012.Call(rulesControl.RulesList)) != EmbeddedBinaryReader.ReadInt32(1620))
                {
                    return;
                }
                if (InstanceHolder077.Call(StaticHolder012.Call(rulesControl.RulesList), EmbeddedBinaryReader.ReadInt32(1624)) == null)
                {
                    return;
                }
                if (!SingletonHolder34.Invoke())
                {
                    ShowMessage(Holder074.Invoke(), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1628));
                    return;
                }
                Guid checkedCampaignId = StaticHolder030.Call((Rule)StaticHolder061.Call(
                    InstanceHolder077.Call(StaticHolder012.Call(rulesControl.RulesList), EmbeddedBinaryReader.ReadInt32(1632))));
                IEnumerable<Rule> allCurrentRules = InstanceHolder117.Call(TransformerBanks.Invoke(), SiteName);
                if (allCurrentRules == null)
                {
                    // Thistle's text is shown when the fresh rule list is null, and
                    // ParticleEmitter's when the selected ID is no longer on the server, for
                    // example for a rule deleted since the list was loaded.
                    ShowMessage(Thistle.Invoke(), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1636));
                    return;
                }
                var ruleToUpdate = allCurrentRules.FirstOrDefault(rule =>
                    SelfInstanceHolder124.Invoke(StaticHolder030.Call(rule), checkedCampaignId));
                if (ruleToUpdate == null)
                {
                    ShowMessage(ParticleEmitter.Invoke(), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1640));
                    return;
                }
                // The editor gets a map from every rule ID to its SelfInstanceHolder129 value;
                // ToDictionary throws ArgumentException on a duplicate ID, which lands in the
                // catch below. The unsigned comparison treats a negative StaticHolder021 value as
                // very large: -1 becomes 4294967295 and passes the test against any non-negative
                // read value.
                RuleEditorForm editorForm = new RuleEditorForm(EmbeddedBinaryReader.ReadInt32(1644) != 0, ruleToUpdate, allCurrentRules.ToDictionary(rule => StaticHolder030.Call(rule), rule => SelfInstanceHolder129.Call(rule)), StaticHolder028.Call(CurrentSiteConfig), SiteName, EmbeddedBinaryReader.ReadInt32(1648) != 0, (uint)(int)StaticHolder021.Call(Holder053.Call(CurrentSiteConfig)) > (uint)EmbeddedBinaryReader.ReadInt32(1652), SelfInstanceHolder6.Call(ruleToUpdate));
                // editorForm.CurrentRule is saved only when the dialog result equals a read value.
                // An empty result string from RuleSaver counts as success and triggers LoadRules;
                // any other text is shown after a prefix.
                if ((int)Holder115.Call(SingletonHolder70.Call(SingletonHolder18.Invoke(this)), editorForm) == EmbeddedBinaryReader.ReadInt32(1656))
                {
                    ruleToUpdate = editorForm.CurrentRule;
                    string result = RuleSaver.Call(TransformerBanks.Invoke(), ruleToUpdate, EmbeddedBinaryReader.ReadInt32(1660) != 0,
                        SiteName);
                    if (Holder014.Invoke(result, string.Empty))
                    {
                        LoadRules();
                    }
                    else
                    {
                        ShowMessage(Holder108.Invoke(InstanceHolder032.Invoke(), EmbeddedStringReader.ReadInternedString(16246), result), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1664));
                    }
                }
            }
            catch (Exception ex)
            {
                // The error text is built from six pieces placed at read indices and combined by
                // MarkerType089, then logged and shown in a box with a fixed caption, buttons and
                // icon.
                string[] messageParts = new string[EmbeddedBinaryReader.ReadInt32(1668)];
                messageParts[EmbeddedBinaryReader.ReadInt32(1672)] = EmbeddedStringReader.ReadInternedString(16347);
                messageParts[EmbeddedBinaryReader.ReadInt32(1676)] = InstanceHolder102.Call(ex);
                messageParts[EmbeddedBinaryReader.ReadInt32(1680)] = EmbeddedStringReader.ReadInternedString(121);
                messageParts[EmbeddedBinaryReader.ReadInt32(1684)] = MarkerType136.Call(ex);
                messageParts[EmbeddedBinaryReader.ReadInt32(1688)] = EmbeddedStringReader.ReadInternedString(126);
                messageParts[EmbeddedBinaryReader.ReadInt32(1692)] = Holder139.Call(ex);
                string errorMessage = MarkerType089.Invoke(messageParts);
                Holder105.Call(LoggerFactory.Invoke(), ex, EmbeddedStringReader.ReadInternedString(16426));
                MarkerType130.Invoke(Holder108.Invoke(SingletonHolder134.Invoke(), errorMessage,
                    SingletonHolder48.Invoke()), SingletonHolder38.Invoke(), (MessageBoxButtons)EmbeddedBinaryReader.ReadInt32(1696), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1700),
                    (MessageBoxDefaultButton)EmbeddedBinaryReader.ReadInt32(1704));
            }
        }
        /// <summary>
        /// Opens the editor on a copy of the selected rule. The rule is fetched afresh from the
        /// server, so the changes below touch only that fetched object and never the Rule held by
        /// the list item.
        /// </summary>
        private void CopySelectedRule()
        {
            try
            {
                if (MarkerType037.Call(StaticHolder012.Call(rulesControl.RulesList)) != EmbeddedBinaryReader.ReadInt32(1708))
                {
                    return;
                }
                if (InstanceHolder077.Call(StaticHolder012.Call(rulesControl.RulesList), EmbeddedBinaryReader.ReadInt32(1712)) == null)
                {
                    return;
                }
                Guid checkedCampaignId = StaticHolder030.Call((Rule)StaticHolder061.Call(
                    InstanceHolder077.Call(StaticHolder012.Call(rulesControl.RulesList), EmbeddedBinaryReader.ReadInt32(1716))));
                IEnumerable<Rule> allCurrentRules = InstanceHolder117.Call(TransformerBanks.Invoke(), SiteName);
                if (allCurrentRules == null)
                {
                    ShowMessage(Thistle.Invoke(), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1720));
                    return;
                }
                var ruleToUpdate = allCurrentRules.FirstOrDefault(rule =>
                    SelfInstanceHolder124.Invoke(StaticHolder030.Call(rule), checkedCampaignId));
                if (ruleToUpdate == null)
                {
                    ShowMessage(ParticleEmitter.Invoke(), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1724));
                    return;
                }
                // The map is built before the changes below, so it records the source rule's
                // values exactly as they came from the server.
                var allCampaigns = allCurrentRules.ToDictionary(rule => StaticHolder030.Call(rule), rule => SelfInstanceHolder129.Call(rule));
                // StaticHolder058 gets an empty string and Dowel gets Guid.Empty on the fetched
                // rule before the editor opens.
                StaticHolder058.Call(ruleToUpdate, string.Empty);
                Dowel.Call(ruleToUpdate, Guid.Empty);
                // A null campaign collection skips the loop; otherwise each campaign gets its own
                // call to SingletonHolder55.
                if (BrakeCurves.Call(ruleToUpdate) != null)
                {
                    foreach (Campaign ad in BrakeCurves.Call(ruleToUpdate))
                    {
                        Nettle.Call(ad, SingletonHolder55.Invoke());
                    }
                }
                RuleEditorForm editorForm = new RuleEditorForm(EmbeddedBinaryReader.ReadInt32(1728) != 0, ruleToUpdate, allCampaigns, StaticHolder028.Call(CurrentSiteConfig), SiteName, EmbeddedBinaryReader.ReadInt32(1732) != 0, (uint)(int)StaticHolder021.Call(Holder053.Call(CurrentSiteConfig)) > (uint)EmbeddedBinaryReader.ReadInt32(1736), SelfInstanceHolder6.Call(ruleToUpdate));
                if ((int)Holder115.Call(SingletonHolder70.Call(SingletonHolder18.Invoke(this)), editorForm) == EmbeddedBinaryReader.ReadInt32(1740))
                {
                    ruleToUpdate = editorForm.CurrentRule;
                    string result = RuleSaver.Call(TransformerBanks.Invoke(), ruleToUpdate, EmbeddedBinaryReader.ReadInt32(1744) != 0,
                        SiteName);
                    if (Holder014.Invoke(result, string.Empty))
                    {
                        LoadRules();
                    }
                    else
                    {
                        ShowMessage(Holder108.Invoke(InstanceHolder032.Invoke(), EmbeddedStringReader.ReadInternedString(16246), result), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1748));
                    }
                }
            }
            catch (Exception ex)
            {
                string errorMessage = SingletonHolder142.Invoke(EmbeddedStringReader.ReadInternedString(16501),
                    MarkerType136.Call(ex));
                Holder105.Call(LoggerFactory.Invoke(), ex, EmbeddedStringReader.ReadInternedString(16590));
                MarkerType130.Invoke(Holder108.Invoke(SingletonHolder134.Invoke(), errorMessage,
                    SingletonHolder48.Invoke()), SingletonHolder38.Invoke(), (MessageBoxButtons)EmbeddedBinaryReader.ReadInt32(1752), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1756),
                    (MessageBoxDefaultButton)EmbeddedBinaryReader.ReadInt32(1760));
            }
        }
        /// <summary>
        /// The required permission starts at a read value and is replaced for the default type and
        /// for the type equal to another read value. Nothing opens when the list from
        /// GetSitePermissions lacks it, and GetSitePermissions has already warned the user. The
        /// editor then opens with a null rule, and a save follows the same result handling as
        /// EditSelectedRule.
        /// </summary>
        internal void CreateRule(RuleType ruleType = default(RuleType))
        {
            try
            {
                if (!Beacon.Call(TransformerBanks.Invoke(), EmbeddedStringReader.ReadInternedString(12944)))
                {
                    ReportFeatureUnavailable();
                    return;
                }
                var requiredPermission = (SitePermission)EmbeddedBinaryReader.ReadInt32(1764);
                if (ruleType == default(RuleType))
                {
                    requiredPermission = (SitePermission)EmbeddedBinaryReader.ReadInt32(1768);
                }
                else if ((int)ruleType == EmbeddedBinaryReader.ReadInt32(1772))
                {
                    requiredPermission = (SitePermission)EmbeddedBinaryReader.ReadInt32(1776);
                }
                if (!GetSitePermissions(requiredPermission).Contains(requiredPermission))
                {
                    return;
                }
                // This check against the site config is skipped while CurrentSiteConfig is still
                // null, for example before any successful LoadRules.
                if (CurrentSiteConfig != null)
                {
                    if (!SingletonHolder68.Call(MarkerType071.Call(CurrentSiteConfig))
                        && (int)ruleType == EmbeddedBinaryReader.ReadInt32(1780))
                    {
                        ShowMessage(EmbeddedStringReader.ReadInternedString(16675), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1784));
                        return;
                    }
                }
                IEnumerable<Rule> allCurrentRules = InstanceHolder117.Call(TransformerBanks.Invoke(), SiteName);
                if (allCurrentRules == null)
                {
                    ShowMessage(Thistle.Invoke(), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1788));
                    return;
                }
                RuleEditorForm editorForm = new RuleEditorForm(EmbeddedBinaryReader.ReadInt32(1792) != 0, null,
                    allCurrentRules.ToDictionary(rule => StaticHolder030.Call(rule), rule => SelfInstanceHolder129.Call(rule)), StaticHolder028.Call(CurrentSiteConfig),
                    SiteName, EmbeddedBinaryReader.ReadInt32(1796) != 0, (uint)(int)StaticHolder021.Call(Holder053.Call(CurrentSiteConfig)) > (uint)EmbeddedBinaryReader.ReadInt32(1800), ruleType);
                if ((int)Holder115.Call(SingletonHolder70.Call(SingletonHolder18.Invoke(this)), editorForm) == EmbeddedBinaryReader.ReadInt32(1804))
                {
                    // CurrentRule is read only after the dialog result check, so a dismissed
                    // editor saves nothing.
                    Rule ruleToUpdate = editorForm.CurrentRule;
                    string result = RuleSaver.Call(TransformerBanks.Invoke(), ruleToUpdate, EmbeddedBinaryReader.ReadInt32(1808) != 0,
                        SiteName);
                    if (Holder014.Invoke(result, string.Empty))
                    {
                        LoadRules();
                    }
                    else
                    {
                        ShowMessage(Holder108.Invoke(InstanceHolder032.Invoke(), EmbeddedStringReader.ReadInternedString(16246), result), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1812));
                    }
                }
            }
            catch (Exception ex)
            {
                Holder105.Call(LoggerFactory.Invoke(), ex, EmbeddedStringReader.ReadInternedString(16957));
            }
        }
        /// <summary>
        /// Shows the clients form unless the Beacon check fails or a client matches the test below.
        /// For a match, SingletonHolder09's text is shown and the form does not open. A null client
        /// list opens nothing and shows no message.
        /// </summary>
        private void ShowClients()
        {
            if (!Beacon.Call(TransformerBanks.Invoke(), EmbeddedStringReader.ReadInternedString(12944)))
            {
                ReportFeatureUnavailable();
                return;
            }
            IEnumerable<ClientInfo> clientsUpdated = Pewter.Call(TransformerBanks.Invoke(), SiteName);
            if (clientsUpdated != null)
            {
                // For a client whose Holder116 value equals a read value, the match is Holder014
                // on MarkerType024 against an empty string; for any other client it is a fixed
                // read flag. Only the first match is reported.
                ClientInfo orphan = clientsUpdated.FirstOrDefault(client =>
                    (int)Holder116.Call(client) == EmbeddedBinaryReader.ReadInt32(18868)
                        ? Holder014.Invoke(MarkerType024.Call(client), string.Empty)
                        : EmbeddedBinaryReader.ReadInt32(18872) != 0);

                if (orphan != null)
                {
                    ShowMessage(SingletonHolder09.Call(orphan), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1816));
                    clientsUpdated = null;
                }
            }
            if (clientsUpdated != null)
            {
                ClientInfoForm clientsForm = new ClientInfoForm(clientsUpdated);
                Holder115.Call(
                    SingletonHolder70.Call(SingletonHolder18.Invoke(this)), clientsForm);
            }
        }
        private void EditSiteSecurity()
        {
            // A string result from Jasper is shown as an error and nothing opens. Any other
            // non-null type throws InvalidCastException in the cast below, which is left to the
            // catch in OnSyncAction. After a save, an error text is shown, but the list is not
            // reloaded.
            IEnumerable<SitePermission> permissions = GetSitePermissions((SitePermission)EmbeddedBinaryReader.ReadInt32(1820));
            if (!permissions.Contains((SitePermission)EmbeddedBinaryReader.ReadInt32(1824)))
            {
                return;
            }
            object securityResult = Jasper.Call(
                TransformerBanks.Invoke(), SiteName);
            if (securityResult is string)
            {
                ShowMessage(ObjectTextReader.Call(securityResult), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1828));
                return;
            }
            // The last argument compares the Contains result, as 0 or 1, with a read value.
            SiteSecurityEditorForm securityForm = new SiteSecurityEditorForm((SiteSecurityConfiguration)securityResult, SiteName,
                (permissions.Contains((SitePermission)EmbeddedBinaryReader.ReadInt32(1832)) ? 1 : 0) == EmbeddedBinaryReader.ReadInt32(1836));
            if ((int)Holder115.Call(SingletonHolder70.Call(
                    SingletonHolder18.Invoke(this)), securityForm) == EmbeddedBinaryReader.ReadInt32(1840))
            {
                SiteSecurityConfiguration securityConfiguration = SingletonHolder78.Call(securityForm);
                string result = SecuritySaver.Call(TransformerBanks.Invoke(), securityConfiguration, SiteName);
                if (Gorge.Invoke(result, string.Empty))
                {
                    ShowMessage(result, (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1844));
                }
            }
        }
        private void EditSiteConfig()
        {
            // Follows the same flow as EditSiteSecurity for the site config, but after a
            // successful save LoadRules runs, which also replaces CurrentSiteConfig with the
            // config fetched again from the server. An error result returns before the reload.
            IEnumerable<SitePermission> permissions = GetSitePermissions((SitePermission)EmbeddedBinaryReader.ReadInt32(1848));
            if (!permissions.Contains((SitePermission)EmbeddedBinaryReader.ReadInt32(1852)))
            {
                return;
            }
            object configResult = SelfInstanceHolder16.Call(
                TransformerBanks.Invoke(), EmbeddedBinaryReader.ReadInt32(1856) != 0, SiteName);
            if (configResult is string)
            {
                ShowMessage(ObjectTextReader.Call(configResult), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1860));
                return;
            }
            DirectoryBannerForm configForm = new DirectoryBannerForm((SiteConfig)configResult, permissions, SiteName);
            if ((int)Holder115.Call(SingletonHolder70.Call(
                    SingletonHolder18.Invoke(this)), configForm) == EmbeddedBinaryReader.ReadInt32(1864))
            {
                SiteConfig siteConfig = InstanceHolder084.Call(configForm);
                string result = StaticHolder069.Call(TransformerBanks.Invoke(), siteConfig, SiteName);
                if (Gorge.Invoke(result, string.Empty))
                {
                    ShowMessage(result, (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1868));
                    return;
                }
                LoadRules();
            }
        }
        private void ShowProductInfo()
        {
            QuestLog.Invoke(FuelGauges.Invoke(
                SingletonHolder70.Call(
                    SingletonHolder18.Invoke(this)), SingletonHolder38.Invoke(), Orogen.Invoke()
                ), ((RuleScopeNode)Upland.Invoke(this)).Product,
                EmbeddedBinaryReader.ReadInt32(1872) != 0);
        }
        protected override void OnDelete(SyncStatus status)
        {
            DeleteBaseInvoker.Invoke(this, status);
            DeleteSelectedRules();
        }
        protected override void OnRefresh(AsyncStatus status)
        {
            InstanceHolder110.Invoke(this, status);
            // Refresh rebuilds the whole list, not only the statistics.
            LoadRules();
        }
        /// <summary>
        /// Asks for confirmation in a box built like ShowMessage's, with its own text and buttons,
        /// and deletes only when the answer equals a read value. All IDs from StaticHolder012 go in
        /// one RulesDeleter call. An error text is shown, the list reloads either way, and the
        /// final check can make the scope node reload the view.
        /// </summary>
        internal void DeleteSelectedRules()
        {
            try
            {
                if (SingletonHolder34.Invoke())
                {
                    MessageBoxParameters parameters = SelfInstanceHolder91.Invoke();
                    MessageTextSetter.Call(parameters, SelfInstanceHolder47.Invoke());
                    MessageCaptionSetter.Call(parameters, SingletonHolder38.Invoke());
                    GlassTypes.Call(parameters, (MessageBoxButtons)EmbeddedBinaryReader.ReadInt32(1876));
                    StaticHolder132.Call(parameters, (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1880));
                    InstanceHolder114.Call(parameters, (MessageBoxDefaultButton)EmbeddedBinaryReader.ReadInt32(1884));
                    if ((int)MarkerType082.Call(SingletonHolder70.Call(
                            SingletonHolder18.Invoke(this)), parameters) == EmbeddedBinaryReader.ReadInt32(1888))
                    {
                        List<Guid> ruleIdsToDelete = SingletonHolder95.Invoke();
                        foreach (ListViewItem item in StaticHolder012.Call(rulesControl.RulesList))
                        {
                            Holder021.Call(ruleIdsToDelete, StaticHolder030.Call((Rule)StaticHolder061.Call(item)));
                        }
                        string result = RulesDeleter.Call(TransformerBanks.Invoke(), ruleIdsToDelete, SiteName);
                        if (Gorge.Invoke(result, string.Empty))
                        {
                            ShowMessage(result, (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1892));
                        }
                        LoadRules();
                        if (!SingletonHolder34.Invoke())
                        {
                            ((RuleScopeNode)Upland.Invoke(
                                this)).LoadView(this);
                        }
                    }
                }
                else
                {
                    ShowMessage(Holder074.Invoke(), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(1896));
                }
            }
            catch (Exception ex)
            {
                Holder105.Call(LoggerFactory.Invoke(), ex, EmbeddedStringReader.ReadInternedString(17030));
            }
        }
        /// <summary>
        /// Compares the rule's type exactly with FilterRuleType. The Where in LoadRules is lazy, so
        /// this runs again on every enumeration of its result.
        /// </summary>
        private bool IsFilteredRuleType(Rule rule)
        {
            return SelfInstanceHolder6.Call(rule) == FilterRuleType;
        }
    }
}
