/*
 * Lists a campaign's banner rules in an MMC form view, one row per rule type. Initialization binds
 * the form control, takes the campaign key from the scope node and loads the data, and each later
 * show reloads it. ReloadData clears the list, fetches the rules through the shared client proxy,
 * groups and counts them, and reports failures through the log and a console message box.
 */
namespace LordeTro.XtraBanner.MMC.MMC
{
	using App;
	using Microsoft.ManagementConsole;
	using Microsoft.ManagementConsole.Advanced;
	using System;
	using System.Linq;
	using System.ServiceModel;
	using System.Windows.Forms;
	using LordeTro.Shared.Infrastructure;
	using LordeTro.XtraBanner.Common;
	using LordeTro.XtraBanner.Common.Models.Campaigns;
	using LordeTro.XtraBanner.Common.Models.Config;
	using LordeTro.XtraBanner.Common.Models.Rules;
	using LordeTro.XtraBanner.MMC.Models;

	public class CampaignInfoFormView : FormView
	{
		private CampaignInfoFormControl campaignInfoForm;

		internal SiteConfig siteConfiguration;
		internal string campaignKey;

		private readonly object _lockObject = new object();

		protected override void OnShow()
		{
			base.OnShow();
			ReloadData();
		}

		protected override void OnInitialize(AsyncStatus status)
		{
			base.OnInitialize(status);

			// The cast throws if the view was registered with a different control type.
			this.campaignInfoForm = (CampaignInfoFormControl)Control;
			// The key must be set before ReloadData runs, because the rule fetch uses it.
			this.campaignKey = ScopeNode.LanguageIndependentName;
			
			// ReloadData handles its own errors, a communication error with a message.
			ReloadData();
		}

		private void ShowMessageForm(string message, MessageBoxIcon messageBoxIcon)
		{
			var messageBoxParam = new MessageBoxParameters();
			// A null or empty message falls back to the generic load-failed text.
			messageBoxParam.Text = !string.IsNullOrEmpty(message) ? message : MMCResource.msgDialogLoadFailedFromServiceCenter;
			messageBoxParam.Caption = MMCResource.msgDialogMessageCaption;
			messageBoxParam.Buttons = MessageBoxButtons.OK;
			messageBoxParam.Icon = messageBoxIcon;
			messageBoxParam.DefaultButton = MessageBoxDefaultButton.Button1;
			this.SnapIn.Console.ShowDialog(messageBoxParam);
		}

		private void ReloadData()
		{
			try
			{
				// Clearing first keeps repeated reloads from both OnInitialize and OnShow from
				// duplicating rows.
				this.campaignInfoForm.CampaignList.Items.Clear();

				this.SelectionData.Clear();
				this.SelectionData.DisplayName = "Campaign rules";

				var rules = ConfigurationPointProxy.ClientProxy.GetBannerRules(this.campaignKey);
				// A failed fetch (null) or an empty rule list may end the load with a warning, and
				// then no rows are added.
				if (rules == null || !rules.Any())
				{
					if (!ConfigurationPointProxy.ClientProxy.Equals(MMCResource.msgDialogLoadFailedFromService))
					{
						ShowLoadFailed();
						return;
					}
				}

				// Groups are ordered by their RuleType key, and each row's Tag holds the whole
				// group of rules.
				foreach (var item in rules.GroupBy(m => m.RuleType).OrderBy(g => g.Key))
				{
					var listViewItem = new ListViewItem();
					listViewItem.Tag = item;
					listViewItem.Text = item.First().RuleType.GetEnumDescription();
					
					// The columns show the total rules, the enabled rules, and the campaigns
					// summed across the group's rules, so two rules with three campaigns each show
					// 6.
					listViewItem.SubItems.Add(item.Count().ToString(MMCResource.strCountPattern));
					listViewItem.SubItems.Add(item.Count(r => r.Enabled).ToString(MMCResource.strCountPattern));
					listViewItem.SubItems.Add((item.SelectMany(r => r.Campaigns).Count()).ToString(MMCResource.strCountPattern));
					this.campaignInfoForm.CampaignList.Items.Add(listViewItem);
				}
			}
			catch (CommunicationException comEx)
			{
				Logger.Instance.WriteException(comEx, MMCResource.msgManagementCenterSiteNotAccessible, EventSeverity.Error);

				ShowMessageForm(comEx.Message, MessageBoxIcon.Warning);
			}
			catch (Exception ex)
			{
				Logger.Instance.WriteException(ex, MMCResource.msgManagementCenterSiteNotAccessible);
			}
		}

		private void ShowLoadFailed()
		{
			// The failure is written to both the event viewer and the log file before the warning
			// appears.
			Logger.Instance.WriteToEventViewer(MMCResource.msgDialogLoadFailedFromService, EventSeverity.Error, 0);
			Logger.Instance.WriteToLogFile(MMCResource.msgDialogLoadFailedFromService, EventSeverity.Error);

			this.ShowMessageForm(MMCResource.msgDialogLoadFailedFromService, MessageBoxIcon.Warning);
		}
	}
}
