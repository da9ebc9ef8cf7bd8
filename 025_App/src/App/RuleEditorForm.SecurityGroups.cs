/*
 * Lets the user pick security groups for the current rule's handler type and writes them back into
 * the site's security configuration on the server. ApplySecurityGroups first checks the user's
 * permissions for the context, then loads the site configuration, shows the rule permission
 * dialog, and, unless it is cancelled, replaces this handler type's groups and saves the whole
 * configuration. Dispose releases the designer components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using LordeTro.XtraBanner.Common.Models.Rules;
using LordeTro.Exceptions;
using LordeTro.Signatures.Common;
using LordeTro.XtraBanner.Domain;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models.Security;

namespace App
{
    /// <summary>
    /// Форма добавления правил безопасности для сайта.
    /// </summary>
    internal sealed partial class RuleEditorForm : Form
    {
        /// <summary>
        /// Применяет выбранные группы безопасности правила к конфигурации безопасности сайта.
        /// </summary>
        private void ApplySecurityGroups()
        {
            var permissions = this.serverSecurity.GetAccessPermissionsForResource(Constants.WcfClientName, this.contextName) as IEnumerable<SitePermission>;
            // Without Edit permission the user gets an error and nothing is loaded or changed.
            if (!permissions.Contains(SitePermission.Edit))
            {
                MessageBox.Show(this, Strings.CheckThatYouHavePermissionsFor + this.contextName, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }
            var ruleSecurityGroups = (SiteSecurityConfiguration)this.serverSecurity.GetSecurityConfiguration(Constants.WcfClientName, this.contextName);
            // Only groups whose handler type matches the current rule are shown in the dialog;
            // other rules' groups stay untouched.
            var currentRuleSecurityGroups = ruleSecurityGroups.RuleSecurityGroups.Where(ruleSecurityGroup => ruleSecurityGroup.RuleHandlerType == this.CurrentRule.RuleHandlerType).ToList();
            // The last argument passes whether the user also holds Delete permission.
            var result = RulePermissionForm.ShowRuleDialog(this, currentRuleSecurityGroups, this.contextName, this.CurrentRule.Id, this.CurrentRule.RuleHandlerType, permissions.Contains(SitePermission.Delete));
            // Null means the dialog was cancelled; an empty list is not null and still clears this
            // handler type's groups.
            if (result != null)
            {
                // Existing groups of this handler type are removed first, so the dialog result
                // replaces them rather than adding duplicates.
                var countOfItems = ruleSecurityGroups.RuleSecurityGroups.RemoveAll(ruleSecurityGroup => ruleSecurityGroup.RuleHandlerType == this.CurrentRule.RuleHandlerType);
                if (result.Any())
                {
                    ruleSecurityGroups.RuleSecurityGroups.AddRange(result);
                    foreach (var ruleSecurityGroup in result)
                    {
                        // Each chosen group also becomes a site group with the rule's permissions
                        // plus View, and FinancialManagement for financial rules or
                        // BannerManagement otherwise.
                        var siteSecurityGroup = new SiteSecurityGroup(ruleSecurityGroup.SecurityGroupName);
                        siteSecurityGroup.FillPermissions(ruleSecurityGroup.Permissions);
                        var additionalPermissionList = new List<SitePermission>();
                        additionalPermissionList.Add(SitePermission.View);
                        additionalPermissionList.Add(this.CurrentRule.RuleCreator.RuleType == RuleType.Financial ? SitePermission.FinancialManagement : SitePermission.BannerManagement);
                        siteSecurityGroup.FillPermissions(additionalPermissionList);
                        ruleSecurityGroups.SiteSecurityGroups.Add(siteSecurityGroup);
                    }
                }

                // The full modified configuration, not just this rule's part, is sent back.
                this.serverSecurity.ApplySecurityConfiguration(Constants.WcfClientName, ruleSecurityGroups, this.contextName);
            }
        }

        /// <summary>
        /// Освобождает неуправляемые и, при необходимости, управляемые ресурсы, используемые <see cref="T:System.Windows.Forms.ScrollableControl"/>.
        /// </summary>
        /// <param name="disposing">Значение true, чтобы освободить управляемые и неуправляемые ресурсы, значение false, чтобы освободить только неуправляемые ресурсы.</param>
        protected override void Dispose(bool disposing)
        {
            // Components are disposed only on an explicit dispose and when the designer created
            // them.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
