using System;
using Microsoft.ManagementConsole;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Models;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.MMC.MMC;
using LordeTro.XtraBanner.MMC.Properties;
using WinForms = System.Windows.Forms;

namespace App {
    #region RuleScopeNode class.
    /// <summary>
    /// Represent a node that displays the rules of a site.
    /// </summary>
    internal class RuleScopeNode : ScopeNode {
        #region Private readonly fields
        /// <summary>
        /// These are set once in the constructor and stay the same for the life of the node.
        /// </summary>
        readonly ProductInfo _productInfo;
        readonly string _siteDomainName;
        readonly string _userName;
        #endregion
        #region Private fields
        /// <summary>
        /// The type of rule this node is based on.
        /// </summary>
        readonly RuleType _ruleType;
        #endregion

        #region Common public properties

        /// <summary>
        /// Gets the type of rule this node is based on.
        /// </summary>     
        public RuleType RuleType {
            get { return _ruleType; }
        }

        /// <summary>
        /// Gets the domain name of the selected site.
        /// </summary>
        internal new string DisplayName {
            get { return _siteDomainName; }
        }

        /// <summary>
        /// Gets the information of the selected product.
        /// </summary>
        internal ProductInfo Product {
            get { return _productInfo; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Create rules scope node.
        /// </summary>
        /// <param name="siteDomainName">is the domain name of selected site.</param>
        /// <param name="userName">is the mail id of the authentication.</param>
        /// <param name="productInfo">is the information of the product selected.</param>
        /// <param name="siteStatus">is the status of the site selected.</param>
        /// <param name="rulesType">is the type of rule.</param>
        internal RuleScopeNode(string siteDomainName, string userName, ProductInfo productInfo,
                                         SiteStatus siteStatus, RuleType rulesType) {
            _siteDomainName = siteDomainName;
            _userName = userName;
            _productInfo = productInfo;
            _ruleType = rulesType;

            // A failure is logged and not rethrown, so the node can still be created, possibly
            // with no icon or view set.
            try {
                // The rule type's enum name becomes the node title; the DisplayName property
                // declared on this class returns the site domain name, so base is needed here.
                base.DisplayName = rulesType.ToString();

                // Set some scopenode properties.
                switch (siteStatus) {
                    case SiteStatus.Enrich: {
                            ImageIndex = (int)Images.Status;
                        }
                        break;
                    case SiteStatus.Ignore: {
                            ImageIndex = (int)Images.Status_Archived;
                        }
                        break;
                    // Any status other than Active or Archived, including values added to
                    // SiteStatus later, is shown with the deleted icon.
                    default: {
                            ImageIndex = (int)Images.Status_Deleted;
                        }
                        break;
                }
                // Both the normal and the selected icon follow the site status, so the icon does
                // not change when the node is selected.
                SelectedImageIndex = ImageIndex;

                // Add a UserControl as the selectrule formview for selecting rule.
                var rulesSelectionFormViewDescription = new FormViewDescription();
                rulesSelectionFormViewDescription.DisplayName = base.DisplayName;
                rulesSelectionFormViewDescription.ViewType = HiddenTableForms.ViewType("RulesSelectionFormView");
                rulesSelectionFormViewDescription.ControlType = HiddenTableForms.ViewType("RulesSelectionControl");
                FormViewDescription viewDescription = rulesSelectionFormViewDescription;
                // Clearing first leaves the rule-selection form as the node's only view, which
                // DefaultIndex 0 then selects.
                ViewDescriptions.Clear();
                ViewDescriptions.Add(viewDescription);
                ViewDescriptions.DefaultIndex = 0;
                HelpTopic = string.Empty;

            }
            catch (Exception ex) {
                Logger.Instance.WriteToLogFile(string.Concat(new[] { Resources.ErrorInitializingScope, ex.Message, " Exception Trace : ", ex.StackTrace, " Source : ", ex.Source }), EventSeverity.Error);
            }
        }
        #endregion

        /// <summary>
        /// Function called when the view of the node is loaded.
        /// </summary>
        /// <param name="view">The view being loaded.</param>
        internal void LoadView(View view) {
            // This assumes the parent is a LicenseScopeNode; any other parent makes the cast
            // throw, and that error is only logged.
            try {
                ((LicenseScopeNode)Parent).ShowEmptyView();
            }
            catch (Exception ex) {
                Logger.Instance.WriteToLogFile(string.Concat(new[] { Resources.ErrorWhileSettingUpSelectRuleFormView, ex.Message, " Exception Trace : ", ex.StackTrace, " Source : ", ex.Source }), EventSeverity.Error);
            }
        }
    }
    #endregion
}
