/*
 * Edits the site list and analytics settings of a GlobalConfig in a dialog, and all changes are
 * made on the object passed to the constructor. The grid shows that object's Sites list through
 * _bindingSource. Add, modify and delete change ConfigData.Sites directly, using SiteEditForm or a
 * yes/no prompt, and then call RebindGrid. On OK, IsAnyInvalid checks the sites and shows the
 * first problem as a tooltip on a warning image on the site tab. While any problem remains, the
 * dialog stays open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using LordeTro.Mmc.Models;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models.Config;
using LordeTro.XtraBanner.MMC.Forms;
using LordeTro.XtraBanner.MMC.Resources;

namespace App
{
	internal partial class SiteSettingsForm : Form
	{
		/// <summary>
		/// Upper limit for ConfigData.GetActiveSitesCount(), checked after the other site rules in
		/// IsAnyInvalid.
		/// </summary>
		private readonly int _specificAllowableMaximum;
		/// <summary>
		/// Passed on to every SiteEditForm and also decides whether selection changes may enable
		/// the delete button.
		/// </summary>
		private readonly bool _readOnly;
		private readonly IUserInteraction _userInteraction;
		private GlobalConfig _configData;

		internal SiteSettingsForm(GlobalConfig configData, int specificAllowableMaximum, bool readOnly)
		{
			// Must run first, because every control used below is created here.
			InitializeComponent();

			_userInteraction = new MmcUserInteraction(null, LocalizedResources.PRODUCT_NAME);

			_specificAllowableMaximum = specificAllowableMaximum;

			HelpRequested += SiteSettingsForm_HelpRequested;

			ConfigData = configData;

			// Binding source gets the config before RebindGrid sets DataMember "Sites", which
			// picks the list property of this object.
			_bindingSource.DataSource = ConfigData;
			RebindGrid();

			// Clearing first keeps a second binding off "Value", which WinForms rejects with an
			// exception.
			_daysBackNumericUpDown.DataBindings.Clear();
			_daysBackNumericUpDown.DataBindings.Add("Value", configData.Analytics, "DaysBack");
			_fetchIntervalNumericUpDown.DataBindings.Clear();
			_fetchIntervalNumericUpDown.DataBindings.Add("Value", configData.Analytics, "FetchInterval");

			_readOnly = readOnly;

			// The modify button is left alone, so sites can still be opened, with SiteEditForm in
			// read-only mode.
			if (_readOnly)
			{
				_okButton.Enabled = false;
				_addButton.Enabled = false;
				_deleteButton.Enabled = false;
				_daysBackNumericUpDown.Enabled = false;
				_fetchIntervalNumericUpDown.Enabled = false;
			}
		}

		internal GlobalConfig ConfigData
		{
			get { return _configData; }
			private set { _configData = value; }
		}

		private void _okButton_Click(object sender, EventArgs e)
		{
			if(IsAnyInvalid())
			{
				// Setting None keeps the modal form open, so the user can correct the problem.
				DialogResult = DialogResult.None;
				return;
			}

			string message = "此界面的修改，需要在主界面按[保存修改]按钮才能生效";

			if (!string.IsNullOrEmpty(_toolTip.GetToolTip(_siteUnloadedImage)))
			{
				message = string.Concat(message, Environment.NewLine, "提示：", _toolTip.GetToolTip(_siteUnloadedImage));
			}

			MessageBox.Show(this, message, LocalizedResources.PRODUCT_NAME,
				MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);

			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// The else-if chain reports only the first failing site rule. For example, with two sites
		/// marked IsDefault, later rules such as duplicate ids are not checked.
		/// </summary>
		private bool IsAnyInvalid()
		{
			bool isInvalid = false;

			_toolTip.RemoveAll();

			if (!ConfigData.Sites.Any())
			{
				isInvalid = true;
				ShowInvalidPrompt("至少需要配置一个站点");
			}
			else if (ConfigData.Sites.Count(s => s.IsDefault) > 1)
			{
				isInvalid = true;
				ShowInvalidPrompt("只允许一个站点启用 SMTP");
			}
			else if (ConfigData.Sites.Any(s => string.IsNullOrEmpty(s.Id) || string.IsNullOrEmpty(s.Name)))
			{
				isInvalid = true;
				ShowInvalidPrompt("存在配置不完整的站点");
			}
			else if (ConfigData.Sites.Count() != ConfigData.Sites.Select(s => s.Id).Distinct().Count())
			{
				isInvalid = true;
				ShowInvalidPrompt("存在重复的站点标识");
			}
			else if (GetDuplicatedSenderNames().Any())
			{
				isInvalid = true;
				ShowInvalidPrompt(string.Format("发现重复的发件人（{0}）",
					String.Join(",", GetDuplicatedSenderNames().ToArray())));
			}
			else
			{
				_siteUnloadedImage.Visible = false;
			}

			// Runs whatever the chain found. If it fails, its prompt replaces any earlier tooltip
			// and shows the image again.
			int specificCount = ConfigData.GetActiveSitesCount();

			if (specificCount > _specificAllowableMaximum)
			{
				isInvalid = true;
				ShowInvalidPrompt(string.Format("仅允许指定这些站点为 Business 类型", _specificAllowableMaximum, specificCount));
			}

			return isInvalid;
		}

		/// <summary>
		/// RemoveAll at the start of IsAnyInvalid clears the previous prompt, so only the latest
		/// one stays on the image.
		/// </summary>
		private void ShowInvalidPrompt(string prompt)
		{
			_toolTip.SetToolTip(_siteUnloadedImage, prompt);
			_siteUnloadedImage.Visible = true;
			_tabControl.SelectedTab = _siteTableTabPage;
		}

		/// <summary>
		/// Non-default sites with domains [x,y] and [y] yield [y]. The query is lazy and is run
		/// again by each Any, Count and GroupBy.
		/// </summary>
		private IEnumerable<string> GetDuplicatedSenderNames()
		{
			// The sender domains of the sites other than the default one (which takes all other domains).
			var totalSmtpSenderNames = ConfigData.Sites.Where(cs => !cs.IsDefault).SelectMany(cs => cs.SenderDomains).Select(sd => sd.Fqdn);

			if (!totalSmtpSenderNames.Any() || totalSmtpSenderNames.Count() == totalSmtpSenderNames.Distinct().Count())
			{
				return Enumerable.Empty<string>();
			}

			return totalSmtpSenderNames.GroupBy(sn => sn).Where(g => g.Count() > 1).Select(g => g.Key).ToList();
		}

		private void _addButton_Click(object sender, EventArgs e)
		{
			// Passing null opens the dialog with no existing site to edit.
			var dialog = new SiteEditForm(null, _readOnly);

			if (dialog.ShowDialog() == DialogResult.OK)
			{
				ConfigData.Sites.Add(dialog.ConfigData);
				RebindGrid();
			}
		}

		private void _deleteButton_Click(object sender, EventArgs e)
		{
			// Delete needs exactly one real row; the new-row placeholder has no Site behind it.
			if (_siteDataGridView.SelectedRows.Count != 1)
			{
				return;
			}

			if (_siteDataGridView.SelectedRows[0].IsNewRow)
			{
				return;
			}

			if (!_userInteraction.GetYesNo(null, "你确定要删除选中的站点配置信息么",
				EventSeverity.Warning))
			{
				return;
			}

			// The selected site leaves ConfigData.Sites; as after Add and Modify, RebindGrid refreshes the grid.
			ConfigData.Sites.Remove(_siteDataGridView.SelectedRows[0].DataBoundItem as Site);
			RebindGrid();
		}

		private void _siteDataGridView_SelectionChanged(object sender, EventArgs e)
		{
			// Modify follows the selection even in read-only mode; delete stays disabled there.
			_modifyButton.Enabled = _siteDataGridView.SelectedRows.Count == 1;

			if (_readOnly)
			{
				return;
			}

			_deleteButton.Enabled = _siteDataGridView.SelectedRows.Count == 1;
		}

		private void _modifyButton_Click(object sender, EventArgs e)
		{
			if (_siteDataGridView.SelectedRows.Count != 1)
			{
				return;
			}

			var selectedSite = _siteDataGridView.SelectedRows[0].DataBoundItem as Site;

			if (selectedSite == null)
			{
				return;
			}

			var dialog = new SiteEditForm(selectedSite, _readOnly);

			if (dialog.ShowDialog() == DialogResult.OK)
			{
				// Replaces the entry at the same index, so the grid keeps its order.
				ConfigData.Sites[ConfigData.Sites.IndexOf(selectedSite)] = dialog.ConfigData;
				RebindGrid();
			}
		}

		/// <summary>
		/// Resetting DataSource to null and back makes the grid rebuild its rows from the current
		/// Sites list.
		/// </summary>
		private void RebindGrid()
		{
			_siteDataGridView.DataSource = null;
			_siteDataGridView.DataSource = _bindingSource;
			_siteDataGridView.DataMember = "Sites";
		}

		private void _siteDataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			_modifyButton_Click(sender, e);
		}

		private void _siteDataGridView_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
		{
			// The grid runs in VirtualMode. The status image column has no DataPropertyName, so
			// its values come from here, and row -1 is skipped.
			if (e.RowIndex >= 0)
			{
				if (e.ColumnIndex == _statusImageColumn0.Index)
				{
					var site = _siteDataGridView.Rows[e.RowIndex].DataBoundItem as Site;

					if (site == null)
					{
						e.Value = Resources.StatusUnknown;
						return;
					}

					if (site.Status == SiteStatus.Enrich)
					{
						e.Value = Resources.StatusAllowed;
						return;
					}

					if (site.Status == SiteStatus.Ignore)
					{
						e.Value = Resources.StatusCaution;
						return;
					}

					e.Value = Resources.StatusNegative;
				}
			}
		}

		/// <summary>
		/// Tab 0 adds "#Sites", tab 1 adds "#Sync", and any other index opens the page without an
		/// anchor. Handled stops further help handling.
		/// </summary>
		private void SiteSettingsForm_HelpRequested(object sender, HelpEventArgs args)
		{
			string topic = "SiteSettings.htm";

			switch (_tabControl.SelectedIndex)
			{
				case 0:
					topic += "#Sites";
					break;
				case 1:
					topic += "#Sync";
					break;
			}

			Help.ShowHelp(this, "XtraBanner.chm", HelpNavigator.Topic, topic);
			args.Handled = true;
		}
	}
}
