/*
 * Hosts a licensing dialog whose lower panel shows one licensing step control at a time. The
 * constructor builds the layout, stores its services, then calls ShowInitialControl, which reads
 * the current license to fill the header and choose the first step. Each step control raises
 * ButtonClicked into one shared handler, which swaps the panel's content, returns to the initial
 * step, or closes the dialog with OK.
 */
namespace LordeTro.Forms.Forms
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Activation;
    using LordeTro.Forms.Properties;
    using LordeTro.Forms.UserControls.Licensing;
    using LordeTro.Shared.Infrastructure;
    using LordeTro.Shared.Infrastructure.Interfaces;
    using LordeTro.Shared.Infrastructure.Models;

    public class LicensingForm : Form
    {
        /// <summary>
        /// Passed to every step control this form creates, so all steps work against the same
        /// license manager.
        /// </summary>
        private readonly ILicenseManager _licenseManager;
        private readonly IUserInteraction _userInteraction;
        /// <summary>
        /// Passed only to the two initial step controls; the entry and offline activation steps
        /// don't receive it.
        /// </summary>
        private readonly bool _readOnly;
        private readonly ProductInfo _productInfo;

        private IContainer components = null;
        private Panel pnlLogo;
        private Panel pnlCommand;
        private Panel pnlHeader;
        private Label lblTitle;
        private Label lblUser;
        private PictureBox picLogo;
        private Label lblLevel;

        // ReSharper disable once TooManyDependencies
        public LicensingForm(ILicenseManager licenseManager, ProductInfo productInfo, IUserInteraction userInteraction, bool readOnly = false)
        {
            InitializeComponent();
            _licenseManager = licenseManager;
            _productInfo = productInfo;
            _userInteraction = userInteraction;
            _readOnly = readOnly;
            // Runs last because it reads the fields set above and the controls created by
            // InitializeComponent.
            ShowInitialControl();
        }

        // ReSharper disable once TooManyStatements
        // ReSharper disable once ExcessiveIndentation
        private void ShowInitialControl()
        {
            var licenseInfo = _licenseManager.GetLicenseInfo();
            // Falls back to an empty name when there is no license info or it has no UserData, so
            // the user label never formats null.
            var userName = licenseInfo != null && licenseInfo.UserData != null ? licenseInfo.UserData : "";

            lblLevel.Text = _productInfo.Edition;
            lblUser.Text = string.Format(Resources.UserLabelText, userName);
            // Clearing first keeps one step control in the panel, including when this runs again
            // after Back.
            pnlCommand.Controls.Clear();

            // ReSharper disable once JoinDeclarationAndInitializer
            UserControl initialControl;
            // Non-null license info picks the evaluation step; null picks the license info step.
            if (licenseInfo != null)
            {
                initialControl = new EvaluationControl(_productInfo, licenseInfo, _userInteraction, _licenseManager, _readOnly);
                initialControl.Dock = DockStyle.Fill;
                ((EvaluationControl)initialControl).ButtonClicked += UserControl_ButtonClicked;
                pnlCommand.Controls.Add(initialControl);
                return;
            }

            initialControl = new LicenseInfoControl(_productInfo, _licenseManager, _readOnly);
            initialControl.Dock = DockStyle.Fill;
            ((LicenseInfoControl)initialControl).ButtonClicked += UserControl_ButtonClicked;
            pnlCommand.Controls.Add(initialControl);
        }

        /// <summary>
        /// Handles the buttons of every step control; a ButtonType not listed here leaves the
        /// dialog unchanged.
        /// </summary>
        private void UserControl_ButtonClicked(object sender, ButtonType button)
        {
            switch (button)
            {
                case ButtonType.EnterLicense:
                    pnlCommand.Controls.Clear();
                    var enterLicenseControl = new EnterLicenseControl(_licenseManager, _userInteraction);
                    enterLicenseControl.Dock = DockStyle.Fill;
                    enterLicenseControl.ButtonClicked += UserControl_ButtonClicked;
                    pnlCommand.Controls.Add(enterLicenseControl);
                    break;

                case ButtonType.OfflineActivation:
                    pnlCommand.Controls.Clear();
                    var offlineActivationControl = new OfflineActivationControl(_licenseManager, _userInteraction, _productInfo);
                    offlineActivationControl.Dock = DockStyle.Fill;
                    offlineActivationControl.ButtonClicked += UserControl_ButtonClicked;
                    pnlCommand.Controls.Add(offlineActivationControl);
                    break;

                case ButtonType.Continue:
                    // On a form shown with ShowDialog, setting DialogResult closes it and returns
                    // OK to the caller.
                    DialogResult = DialogResult.OK;
                    break;

                case ButtonType.Back:
                    // Reads the license again, so the header and first step reflect a license
                    // entered in a later step.
                    ShowInitialControl();
                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the logo, header and command panels and the header's three labels, suspending
        /// layout until all properties are set. ShowInitialControl replaces the user and level
        /// label texts set here.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(LicensingForm));
            pnlLogo = new Panel();
            picLogo = new PictureBox();
            pnlCommand = new Panel();
            pnlHeader = new Panel();
            lblUser = new Label();
            lblTitle = new Label();
            lblLevel = new Label();
            pnlLogo.SuspendLayout();
            ((ISupportInitialize)picLogo).BeginInit();
            pnlHeader.SuspendLayout();
            SuspendLayout();

            // pnlLogo
            pnlLogo.BackColor = Color.FromArgb(ConstantTable.GetInt(4220), ConstantTable.GetInt(4224), ConstantTable.GetInt(4228));
            pnlLogo.Controls.Add(picLogo);
            pnlLogo.Dock = (DockStyle)ConstantTable.GetInt(4232);
            pnlLogo.Location = new Point(ConstantTable.GetInt(4236), ConstantTable.GetInt(4240));
            pnlLogo.Name = EnumValues.GetEnumValue(10036);
            pnlLogo.Size = new Size(ConstantTable.GetInt(4244), ConstantTable.GetInt(4248));
            pnlLogo.TabIndex = ConstantTable.GetInt(4252);

            // picLogo
            picLogo.BackColor = Color.Transparent;
            picLogo.BackgroundImage = Resources.TopBanner;
            picLogo.Image = Resources.Banner;
            picLogo.Location = new Point(ConstantTable.GetInt(4256), ConstantTable.GetInt(4260));
            picLogo.Name = EnumValues.GetEnumValue(1681);
            picLogo.Size = new Size(ConstantTable.GetInt(4264), ConstantTable.GetInt(4268));
            picLogo.TabIndex = ConstantTable.GetInt(4272);
            picLogo.TabStop = ConstantTable.GetInt(4276) != 0;

            // pnlCommand
            pnlCommand.BorderStyle = (BorderStyle)ConstantTable.GetInt(4280);
            pnlCommand.Dock = (DockStyle)ConstantTable.GetInt(4284);
            pnlCommand.Location = new Point(ConstantTable.GetInt(4288), ConstantTable.GetInt(4292));
            pnlCommand.Name = EnumValues.GetEnumValue(10059);
            pnlCommand.Padding = new Padding(ConstantTable.GetInt(4296));
            pnlCommand.Size = new Size(ConstantTable.GetInt(4300), ConstantTable.GetInt(4304));
            pnlCommand.TabIndex = ConstantTable.GetInt(4308);

            // pnlHeader
            pnlHeader.BorderStyle = (BorderStyle)ConstantTable.GetInt(4312);
            pnlHeader.Controls.Add(lblUser);
            pnlHeader.Controls.Add(lblTitle);
            pnlHeader.Controls.Add(lblLevel);
            pnlHeader.Dock = (DockStyle)ConstantTable.GetInt(4316);
            pnlHeader.Location = new Point(ConstantTable.GetInt(4320), ConstantTable.GetInt(4324));
            pnlHeader.Name = EnumValues.GetEnumValue(10078);
            pnlHeader.Padding = new Padding(ConstantTable.GetInt(4328));
            pnlHeader.Size = new Size(ConstantTable.GetInt(4332), ConstantTable.GetInt(4336));
            pnlHeader.TabIndex = ConstantTable.GetInt(4340);

            // lblUser
            lblUser.Dock = (DockStyle)ConstantTable.GetInt(4344);
            lblUser.Font = new Font(EnumValues.GetEnumValue(433), ConstantTable.GetFloat(4348), (FontStyle)ConstantTable.GetInt(4352), (GraphicsUnit)ConstantTable.GetInt(4356), (byte)ConstantTable.GetInt(4360));
            lblUser.Location = new Point(ConstantTable.GetInt(4364), ConstantTable.GetInt(4368));
            lblUser.Name = EnumValues.GetEnumValue(10097);
            lblUser.Padding = new Padding(ConstantTable.GetInt(4372), ConstantTable.GetInt(4376), ConstantTable.GetInt(4380), ConstantTable.GetInt(4384));
            lblUser.Size = new Size(ConstantTable.GetInt(4388), ConstantTable.GetInt(4392));
            lblUser.TabIndex = ConstantTable.GetInt(4396);
            lblUser.Text = EnumValues.GetEnumValue(10116);
            lblUser.TextAlign = (ContentAlignment)ConstantTable.GetInt(4400);

            // lblTitle
            lblTitle.Dock = (DockStyle)ConstantTable.GetInt(4404);
            lblTitle.Location = new Point(ConstantTable.GetInt(4408), ConstantTable.GetInt(4412));
            lblTitle.Margin = new Padding(ConstantTable.GetInt(4416), ConstantTable.GetInt(4420), ConstantTable.GetInt(4424), ConstantTable.GetInt(4428));
            lblTitle.Name = EnumValues.GetEnumValue(10123);
            lblTitle.Padding = new Padding(ConstantTable.GetInt(4432), ConstantTable.GetInt(4436), ConstantTable.GetInt(4440), ConstantTable.GetInt(4444));
            lblTitle.Size = new Size(ConstantTable.GetInt(4448), ConstantTable.GetInt(4452));
            lblTitle.TabIndex = ConstantTable.GetInt(4456);
            lblTitle.Text = resources.GetString(EnumValues.GetEnumValue(10146));
            lblTitle.TextAlign = (ContentAlignment)ConstantTable.GetInt(4460);

            // lblLevel
            lblLevel.Dock = (DockStyle)ConstantTable.GetInt(4464);
            lblLevel.Font = new Font(EnumValues.GetEnumValue(433), ConstantTable.GetFloat(4468), (FontStyle)ConstantTable.GetInt(4472), (GraphicsUnit)ConstantTable.GetInt(4476), (byte)ConstantTable.GetInt(4480));
            lblLevel.Location = new Point(ConstantTable.GetInt(4484), ConstantTable.GetInt(4488));
            lblLevel.Name = EnumValues.GetEnumValue(10179);
            lblLevel.Padding = new Padding(ConstantTable.GetInt(4492), ConstantTable.GetInt(4496), ConstantTable.GetInt(4500), ConstantTable.GetInt(4504));
            lblLevel.Size = new Size(ConstantTable.GetInt(4508), ConstantTable.GetInt(4512));
            lblLevel.TabIndex = ConstantTable.GetInt(4516);
            lblLevel.Text = EnumValues.GetEnumValue(10212);
            lblLevel.TextAlign = (ContentAlignment)ConstantTable.GetInt(4520);

            // LicensingForm
            AutoScaleDimensions = new SizeF(ConstantTable.GetFloat(4524), ConstantTable.GetFloat(4528));
            AutoScaleMode = (AutoScaleMode)ConstantTable.GetInt(4532);
            ClientSize = new Size(ConstantTable.GetInt(4536), ConstantTable.GetInt(4540));
            Controls.Add(pnlCommand);
            Controls.Add(pnlHeader);
            Controls.Add(pnlLogo);
            MaximizeBox = ConstantTable.GetInt(4544) != 0;
            MinimizeBox = ConstantTable.GetInt(4548) != 0;
            MinimumSize = new Size(ConstantTable.GetInt(4552), ConstantTable.GetInt(4556));
            Name = EnumValues.GetEnumValue(10219);
            StartPosition = (FormStartPosition)ConstantTable.GetInt(4560);
            Text = EnumValues.GetEnumValue(10246);
            pnlLogo.ResumeLayout(ConstantTable.GetInt(4564) != 0);
            ((ISupportInitialize)picLogo).EndInit();
            pnlHeader.ResumeLayout(ConstantTable.GetInt(4568) != 0);
            ResumeLayout(ConstantTable.GetInt(4572) != 0);
        }
    }
}
