/*
 * A WinForms user control that shows a product's licence state and offers Activate, Buy and OK
 * buttons. InitializeComponent builds the child controls and puts format templates into the
 * labels. The constructor then fills those templates and sets the progress bars from the
 * LicenseInfo, and lists module statuses from ILicenseManager. Activate and Buy clicks go to
 * ButtonClicked subscribers with a ButtonType, while OK opens the product web page through
 * IUserInteraction. Visibility and enabled flags are read from ConstantTable lookups.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Activation;
using LordeTro.Shared.Infrastructure.Interfaces;
using LordeTro.Shared.Infrastructure.Models;

namespace LordeTro.Forms.UserControls.Licensing {
    public class EvaluationControl : UserControl {
        #region Private fields
        private readonly ProductInfo _productInfo;
        private readonly IUserInteraction _userInteraction;
        /// <summary>
        /// Backing delegate for ButtonClicked. The event accessors update it without locks, and the
        /// Activate and Buy click handlers read it.
        /// </summary>
        private ButtonClickEventHandler _buttonClickedEventHandler;

        private IContainer _components;
        private Label lblTitle;
        private Panel pnlInstances;
        private ProgressBar pbInstances;
        private Label lblInstances;
        private Panel pnlLicenses;
        private ProgressBar pbLicenses;
        private Label lblLicenses;
        private Panel pnlTimeline;
        private Button btnOk;
        private Button btnActivate;
        private Button btnBuy;
        private Label lblStates;
        private Panel pnlWarning;
        private Label lblWarning;
        private Label lblLicenseModules;
        #endregion

        #region Constructors/Destructors
        public EvaluationControl(ProductInfo productInfo,
            LicenseInfo licenseInfo,
            IUserInteraction userInteraction,
            ILicenseManager licenseManager,
            bool readOnly) {
            // This must run first, because the Text values it assigns are the format templates
            // that the string.Format calls below fill in.
            InitializeComponent();
            _userInteraction = userInteraction;
            _productInfo = productInfo;

            // readOnly only affects the Activate button. Otherwise that button keeps the enabled
            // state the designer gave it.
            if (readOnly) {
                btnActivate.Enabled = ConstantTable.GetInt(2200) != 0;
            }

            lblTitle.Text = string.Format(lblTitle.Text, productInfo.Name);
            if (licenseInfo.HasMaxExecutions) {
                // This is negative when more executions were counted than allowed, so the clamp on
                // the next line replaces values below the threshold.
                int remainingInstances = licenseInfo.MaxExecutions-licenseInfo.CurrentExecutions;
                if (remainingInstances < ConstantTable.GetInt(2204)) remainingInstances = ConstantTable.GetInt(2208);
                lblInstances.Text = string.Format(lblInstances.Text, licenseInfo.CurrentExecutions, licenseInfo.MaxExecutions);
                pbInstances.Maximum = licenseInfo.MaxExecutions;
                // Math.Min keeps Value within Maximum, because ProgressBar rejects a Value above
                // Maximum. For example, with Max 30 and Current 10, the label shows 10 and 30 and
                // the bar shows 20 of 30.
                pbInstances.Value = Math.Min(remainingInstances, licenseInfo.MaxExecutions);
                pnlInstances.Visible = ConstantTable.GetInt(2212) != 0;
            }
            else {
                pnlInstances.Visible = ConstantTable.GetInt(2216) != 0;
            }
            // The licensed units, summed, are the licences used of those bought.
            var licenseCount = licenseInfo.LicenseUnits.Sum(unit => unit.QuantityLicensed);
            var usedLicenseCount = licenseInfo.LicenseUnits.Sum(unit => unit.QuantityCounted);
            // With no units, both sums are zero and only the panel's visibility changes.
            if (licenseInfo.LicenseUnits.Any()) {
                int remainingLicenses = licenseCount-usedLicenseCount;
                if (remainingLicenses < ConstantTable.GetInt(2220)) remainingLicenses = ConstantTable.GetInt(2224);
                lblLicenses.Text = string.Format(lblLicenses.Text, usedLicenseCount, licenseCount);
                pbLicenses.Maximum = licenseCount;
                // For example, units licensed 5 and 3 with 2 and 1 counted give a label of 3 and
                // 8, and a bar at 5 of 8.
                pbLicenses.Value = Math.Min(remainingLicenses, licenseCount);
                pnlLicenses.Visible = ConstantTable.GetInt(2228) != 0;
            }
            else {
                pnlLicenses.Visible = ConstantTable.GetInt(2232) != 0;
            }
            if (licenseInfo.HasDateExpires) {
                var timeSpan = licenseInfo.DateExpires-DateTime.Now;
                // TimeSpan.Days truncates toward zero, so 23 hours left counts as 0 days. A time
                // already past gives a negative count, which picks the expired message.
                int days = timeSpan.Days;
                if (days >= ConstantTable.GetInt(2236))
                    lblWarning.Text = string.Format(lblWarning.Text, licenseInfo.DateExpires.ToString(EnumValues.GetEnumValue(3850)), days);
                else
                    lblWarning.Text = string.Format(Properties.Resources.MESSAGE_LICENSE_EVALUATION_EXPIRED, licenseInfo.DateExpires.ToString(EnumValues.GetEnumValue(3850)));
                pnlWarning.Visible = ConstantTable.GetInt(2240) != 0;
            }
            else {
                pnlWarning.Visible = ConstantTable.GetInt(2244) != 0;
            }
            // Converts "not an evaluation licence" to 1 or 0 and compares it with a table value.
            btnBuy.Enabled = (!licenseInfo.IsEvaluationLicense ? 1 : 0) == ConstantTable.GetInt(2248);
            lblStates.Visible = !licenseInfo.IsEvaluationLicense;
            var modules = licenseManager.GetAllLicensesInfo();
            // With no modules, the label keeps the text and visibility set in InitializeComponent.
            if (modules.Any()) {
                var moduleNames = "License modules:";
                foreach (var module in modules) {
                    // Appends one line per module, built from the module key and its licence
                    // status code.
                    moduleNames = moduleNames+string.Format(EnumValues.GetEnumValue(3853)+Environment.NewLine, module.Key, module.Value.LicenseStatusCode);
                }
                lblLicenseModules.Visible = ConstantTable.GetInt(2252) != 0;
                lblLicenseModules.Text = moduleNames;
            }
        }
        #endregion
        #region WindowsFormsCode
        /// <summary>
        /// Lock-free add: it combines the handler with the current delegate and swaps it in only if
        /// the field is unchanged. If another thread got in first, CompareExchange returns that
        /// newer value and the loop retries with it.
        /// </summary>
        public event ButtonClickEventHandler ButtonClicked {
            add {
                var previousHandler = _buttonClickedEventHandler;
                ButtonClickEventHandler comparand;
                do {
                    comparand = previousHandler;
                    var newHandler = comparand+value;
                    previousHandler = Interlocked.CompareExchange(ref _buttonClickedEventHandler, newHandler, comparand);
                }
                while (previousHandler!=comparand);
            }

            // Same retry loop as add. Removing a handler that is not in the list leaves the
            // delegate unchanged.
            remove {
                var previousHandler = _buttonClickedEventHandler;
                ButtonClickEventHandler comparand;
                do {
                    comparand = previousHandler;
                    var newHandler = comparand-value;
                    previousHandler = Interlocked.CompareExchange(ref _buttonClickedEventHandler, newHandler, comparand);
                }
                while (previousHandler!=comparand);
            }
        }
        private void btnActivate_Click(object sender, EventArgs e) {
            // The null-conditional call makes a click with no subscribers do nothing.
            _buttonClickedEventHandler?.Invoke(this, ButtonType.Closing);
        }
        private void btnBuy_Click(object sender, EventArgs e) {
            _buttonClickedEventHandler?.Invoke(this, ButtonType.Custom2);
        }
        private void btnOk_Click(object sender, EventArgs e) {
            // Opens the web page through the product's analytics-enabled URL instead of raising
            // ButtonClicked.
            _userInteraction.ShowUrl(_productInfo.GetAnalyticsEnabledUrl(_productInfo.ProductWebPage));
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (_components!=null))
            {
                _components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The layout is suspended while properties are set. Top-docked controls stack in reverse
        /// order of Controls.Add, so lblTitle, which is added last, ends up at the top and
        /// pnlTimeline at the bottom.
        /// </summary>
        private void InitializeComponent() {
            lblTitle = new Label();
            pnlInstances = new Panel();
            pbInstances = new ProgressBar();
            lblInstances = new Label();
            pnlLicenses = new Panel();
            pbLicenses = new ProgressBar();
            lblLicenses = new Label();
            pnlTimeline = new Panel();
            btnOk = new Button();
            btnActivate = new Button();
            btnBuy = new Button();
            lblStates = new Label();
            pnlWarning = new Panel();
            lblWarning = new Label();
            lblLicenseModules = new Label();
            pnlInstances.SuspendLayout();
            pnlLicenses.SuspendLayout();
            pnlTimeline.SuspendLayout();
            pnlWarning.SuspendLayout();
            SuspendLayout();
            // 
            // lblTitle
            // 
            lblTitle.Dock = DockStyle.Top;
            lblTitle.Location = new System.Drawing.Point(10, 10);
            lblTitle.Name = EnumValues.GetEnumValue(2824);
            lblTitle.Size = new System.Drawing.Size(364, 24);
            lblTitle.TabIndex = ConstantTable.GetInt(1708);
            lblTitle.Text = EnumValues.GetEnumValue(2851);
            lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlInstances
            // 
            pnlInstances.Controls.Add(pbInstances);
            pnlInstances.Controls.Add(lblInstances);
            pnlInstances.Dock = DockStyle.Top;
            pnlInstances.Location = new System.Drawing.Point(10, 34);
            pnlInstances.Name = EnumValues.GetEnumValue(2910);
            pnlInstances.Size = new System.Drawing.Size(364, 36);
            pnlInstances.TabIndex = ConstantTable.GetInt(1736);
            pnlInstances.Visible = true;
            // 
            // pbInstances
            // 
            pbInstances.Anchor = AnchorStyles.Bottom;
            pbInstances.Location = new System.Drawing.Point(10, 22);
            pbInstances.Name = EnumValues.GetEnumValue(2939);
            pbInstances.Size = new System.Drawing.Size(354, 13);
            pbInstances.Style = ProgressBarStyle.Continuous;
            pbInstances.TabIndex = ConstantTable.GetInt(1768);
            // 
            // lblInstances
            // 
            lblInstances.Dock = DockStyle.Top;
            lblInstances.Location = new System.Drawing.Point(10, 10);
            lblInstances.Name = EnumValues.GetEnumValue(2980);
            lblInstances.Size = new System.Drawing.Size(364, 12);
            lblInstances.TabIndex = ConstantTable.GetInt(1792);
            lblInstances.Text = EnumValues.GetEnumValue(3009);
            lblInstances.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlLicenses
            // 
            pnlLicenses.Controls.Add(pbLicenses);
            pnlLicenses.Controls.Add(lblLicenses);
            pnlLicenses.Dock = DockStyle.Top;
            pnlLicenses.Location = new System.Drawing.Point(10, 70);
            pnlLicenses.Name = EnumValues.GetEnumValue(3078);
            pnlLicenses.Size = new System.Drawing.Size(364, 36);
            pnlLicenses.TabIndex = ConstantTable.GetInt(1820);
            pnlLicenses.Visible = true;
            // 
            // pbLicenses
            // 
            pbLicenses.Anchor = AnchorStyles.Bottom;
            pbLicenses.Location = new System.Drawing.Point(10, 22);
            pbLicenses.Name = EnumValues.GetEnumValue(3119);
            pbLicenses.Size = new System.Drawing.Size(354, 13);
            pbLicenses.Style = ProgressBarStyle.Continuous;
            pbLicenses.TabIndex = ConstantTable.GetInt(1852);
            // 
            // lblLicenses
            // 
            lblLicenses.Dock = DockStyle.Top;
            lblLicenses.Location = new System.Drawing.Point(10, 10);
            lblLicenses.Name = EnumValues.GetEnumValue(3172);
            lblLicenses.Size = new System.Drawing.Size(364, 12);
            lblLicenses.TabIndex = ConstantTable.GetInt(1876);
            lblLicenses.Text = EnumValues.GetEnumValue(3213);
            lblLicenses.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlTimeline
            // 
            pnlTimeline.Controls.Add(btnOk);
            pnlTimeline.Controls.Add(btnActivate);
            pnlTimeline.Controls.Add(btnBuy);
            pnlTimeline.Dock = DockStyle.Top;
            pnlTimeline.Location = new System.Drawing.Point(10, 200);
            pnlTimeline.Name = EnumValues.GetEnumValue(2417);
            pnlTimeline.Size = new System.Drawing.Size(364, 7);
            pnlTimeline.TabIndex = ConstantTable.GetInt(1904);
            // 
            // btnOk
            // 
            btnOk.Anchor = AnchorStyles.Bottom|AnchorStyles.Right;
            btnOk.Image = Properties.Resources.OkImage;
            btnOk.Location = new System.Drawing.Point(312, 362);
            btnOk.Name = EnumValues.GetEnumValue(3296);
            btnOk.Size = new System.Drawing.Size(60, 23);
            btnOk.TabIndex = ConstantTable.GetInt(1928);
            btnOk.Text = EnumValues.GetEnumValue(3325);
            btnOk.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnOk.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnOk.UseVisualStyleBackColor = true;
            btnOk.Click += btnOk_Click;
            // 
            // btnActivate
            // 
            btnActivate.Anchor = AnchorStyles.Bottom|AnchorStyles.Left;
            btnActivate.Image = Properties.Resources.License;
            btnActivate.Location = new System.Drawing.Point(10, 362);
            btnActivate.Name = EnumValues.GetEnumValue(3348);
            btnActivate.Size = new System.Drawing.Size(76, 23);
            btnActivate.TabIndex = ConstantTable.GetInt(1964);
            btnActivate.Text = EnumValues.GetEnumValue(3385);
            btnActivate.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnActivate.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnActivate.UseVisualStyleBackColor = true;
            btnActivate.Click += btnActivate_Click;
            // 
            // btnBuy
            // 
            btnBuy.Anchor = AnchorStyles.Bottom;
            btnBuy.Location = new System.Drawing.Point(154, 362);
            btnBuy.Name = EnumValues.GetEnumValue(3418);
            btnBuy.Size = new System.Drawing.Size(36, 23);
            btnBuy.TabIndex = ConstantTable.GetInt(2000);
            btnBuy.Text = EnumValues.GetEnumValue(3455);
            btnBuy.UseVisualStyleBackColor = true;
            btnBuy.Click += btnBuy_Click;
            // 
            // lblStates
            // 
            lblStates.Dock = DockStyle.Top;
            lblStates.Font = new System.Drawing.Font(EnumValues.GetEnumValue(433), ConstantTable.GetFloat(2012), System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, (byte)ConstantTable.GetInt(2024));
            lblStates.ForeColor = System.Drawing.Color.Red;
            lblStates.Location = new System.Drawing.Point(10, 207);
            lblStates.Name = EnumValues.GetEnumValue(3494);
            lblStates.Size = new System.Drawing.Size(364, 16);
            lblStates.TabIndex = ConstantTable.GetInt(2044);
            lblStates.Text = EnumValues.GetEnumValue(3539);
            lblStates.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblStates.Visible = ConstantTable.GetInt(2052) != 0;
            // 
            // pnlWarning
            // 
            pnlWarning.Controls.Add(lblWarning);
            pnlWarning.Dock = DockStyle.Top;
            pnlWarning.Location = new System.Drawing.Point(10, 130);
            pnlWarning.Name = EnumValues.GetEnumValue(3608);
            pnlWarning.Size = new System.Drawing.Size(364, 22);
            pnlWarning.TabIndex = ConstantTable.GetInt(2076);
            pnlWarning.Visible = true;
            // 
            // lblWarning
            // 
            lblWarning.Dock = DockStyle.Top;
            lblWarning.Font = new System.Drawing.Font(EnumValues.GetEnumValue(433), ConstantTable.GetFloat(2088), System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, (byte)ConstantTable.GetInt(2100));
            lblWarning.Location = new System.Drawing.Point(10, 0);
            lblWarning.Name = EnumValues.GetEnumValue(3631);
            lblWarning.Size = new System.Drawing.Size(354, 16);
            lblWarning.TabIndex = ConstantTable.GetInt(2120);
            lblWarning.Text = EnumValues.GetEnumValue(3662);
            lblWarning.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblLicenseModules
            // 
            lblLicenseModules.Dock = DockStyle.Top;
            lblLicenseModules.Location = new System.Drawing.Point(10, 106);
            lblLicenseModules.Name = EnumValues.GetEnumValue(3759);
            lblLicenseModules.Size = new System.Drawing.Size(364, 24);
            lblLicenseModules.TabIndex = ConstantTable.GetInt(2148);
            lblLicenseModules.Text = EnumValues.GetEnumValue(3802);
            lblLicenseModules.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblLicenseModules.Visible = ConstantTable.GetInt(2156) != 0;
            // 
            // EvaluationControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(pnlTimeline);
            Controls.Add(lblStates);
            Controls.Add(pnlLicenses);
            Controls.Add(pnlInstances);
            Controls.Add(pnlWarning);
            Controls.Add(lblLicenseModules);
            Controls.Add(lblTitle);
            Name = EnumValues.GetEnumValue(3815);
            Size = new System.Drawing.Size(384, 391);
            pnlInstances.ResumeLayout(false);
            pnlLicenses.ResumeLayout(false);
            pnlTimeline.ResumeLayout(false);
            pnlWarning.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion
    }
}
