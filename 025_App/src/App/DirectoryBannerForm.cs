/*
 * Declares the state and child controls of a Windows Forms dialog that edits a SiteConfig. Its
 * controls are spread across a TabControl with color-group, general, scheme, display and logo
 * pages, above a button panel. Two read-only fields hold a permission flag and a project id. A
 * replaceable SiteConfig field holds the model being edited.
 */
using System.ComponentModel;
using System.Windows.Forms;
using LordeTro.Forms.UserControls.DataGridViewNumericUpDown;
using LordeTro.XtraBanner.Common.Models.Config;

namespace App
{
	internal partial class DirectoryBannerForm : Form
	{
		/// <summary>
		/// Being readonly, this flag can only be assigned during construction, so the form's
		/// permission level cannot change while it is open.
		/// </summary>
		private readonly bool _hasAdminPermission;

		/// <summary>
		/// Also readonly, so the project id is fixed once the form is constructed. Until it is
		/// assigned, it is null.
		/// </summary>
		private readonly string _projectId;

		/// <summary>
		/// Not readonly, unlike the two fields above, so the SiteConfig instance can be replaced
		/// after construction. It is null until assigned.
		/// </summary>
		private SiteConfig _siteConfig;

		/// <summary>
		/// An IContainer lets non-visual components, such as ToolTips and BindingSources, be
		/// tracked and disposed together.
		/// </summary>
		private IContainer components;
		private Panel ButtonPanel;
		private Button ConfirmButton;
		private Button SaveButton;
		private Panel ContentPanel;
		private TabControl ConfigTabControl;
		private TabPage ColorGroupTabPage;
		private Label GroupCountLabel;
		private Panel ColorGroupToolPanel;
		private NumericUpDown GroupCountNumericUpDown;
		private DataGridView ColorGroupDataGridView;
		/// <summary>
		/// A BindingSource sits between a grid and its data, so edits in the grid and changes to
		/// the bound list pass through one currency manager.
		/// </summary>
		private BindingSource ColorGroupBindingSource;
		private DataGridViewTextBoxColumn NameColumn;
		/// <summary>
		/// This column type comes from the imported DataGridViewNumericUpDown namespace rather than
		/// from System.Windows.Forms. It hosts a numeric spinner in each cell.
		/// </summary>
		private DataGridViewNumericUpDownColumn WeightColumn;
		private DataGridViewTextBoxColumn ColorsColumn;
		private DataGridViewTextBoxColumn DescriptionColumn;
		private DataGridViewTextBoxColumn IdColumn;
		private DataGridViewTextBoxColumn RemarkColumn;
		private DataGridViewNumericUpDownColumn DirectProbabilityColumn;
		private DataGridViewNumericUpDownColumn IndependentProbabilityColumn;
		private DataGridViewNumericUpDownColumn MinimumColumn;
		private DataGridViewNumericUpDownColumn MaximumColumn;
		private TabPage GeneralTabPage;
		private TextBox WinMessageTextBox;
		private Label WinMessageLabel;
		private CheckBox PrimaryOptionCheckBox;
		private CheckBox SecondaryOptionCheckBox;
		private TextBox DirectProbabilityTextBox;
		private Label DirectProbabilityLabel;
		private RadioButton BlueBackgroundRadioButton;
		private RadioButton PinkBackgroundRadioButton;
		private RadioButton NoneRadioButton;
		private TextBox IndependentProbabilityTextBox;
		private Label IndependentProbabilityLabel;
		private TextBox CustomizeBackgroundTextBox;
		private TextBox TitleTextBox;
		private Label TitleLabel;
		private Label CustomizeBackgroundLabel;
		private TextBox FooterTextBox;
		private Label FooterLabel;
		private PictureBox CustomizeBackgroundPictureBox;
		private PictureBox HelpPictureBox;
		private ToolTip HelpToolTip;
		private TabPage SchemeTabPage;
		private Button ShowAddSchemeButton;
		private DataGridView SchemeDataGridView;
		/// <summary>
		/// This is a second grid alongside SchemeDataGridView, with its own column set.
		/// </summary>
		private DataGridView DeletedSchemeDataGridView;
		private DataGridViewImageColumn PreviewColumn;
		private DataGridViewTextBoxColumn SchemeNameColumn;
		private DataGridViewCheckBoxColumn SchemeEnabledColumn;
		private DataGridViewTextBoxColumn SchemePathColumn;
		private DataGridViewTextBoxColumn SchemeDirectProbabilityColumn;
		private DataGridViewTextBoxColumn SchemeIndependentProbabilityColumn;
		private TabPage DisplayTabPage;
		private TextBox DisplayWidthTextBox;
		private TextBox DisplayHeightTextBox;
		private RadioButton LeftAlignRadioButton;
		private RadioButton CenterAlignRadioButton;
		private RadioButton RightAlignRadioButton;
		private Label DisplaySizeLabel;
		private Label AlignmentLabel;
		private PictureBox DisplayPreviewPictureBox;
		private PictureBox AlignmentPreviewPictureBox;
		private Label DisplayModeLabel;
		private Button SelectBackgroundButton;
		private ComboBox DisplayModeComboBox;
		private TabPage LogoTabPage;
		private PictureBox LogoPictureBox;
		private Button SelectLogoButton;
		private Label LogoLabel;
		private TextBox LogoTextBox;
		private RadioButton ShowLogoRadioButton;
		private RadioButton HideLogoRadioButton;
		private Label StartTimeLabel;
		private Label EndTimeLabel;
		private Label IntervalLabel;
		private Label IntervalUnitLabel;
		private NumericUpDown IntervalNumericUpDown;
		private PictureBox StartTimeHelpPictureBox;
		/// <summary>
		/// A MaskedTextBox accepts only characters allowed by its Mask, so the time text is
		/// constrained as it is typed.
		/// </summary>
		private MaskedTextBox StartTimeMaskedTextBox;
		private PictureBox EndTimeHelpPictureBox;
		private MaskedTextBox EndTimeMaskedTextBox;
		private NumericUpDown GroupRowsNumericUpDown;
		private Label GroupRowsLabel;
		/// <summary>
		/// This binding source is separate from ColorGroupBindingSource, so the scheme list and the
		/// color-group list each keep their own current position.
		/// </summary>
		private BindingSource SchemeBindingSource;
		private Button DownLoadColorGroupDataButton;
	}
}
