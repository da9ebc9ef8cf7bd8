using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using LordeTro.Shared.Infrastructure;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.MMC.MMC;
using LordeTro.XtraBanner.MMC.Properties;

namespace App
{
    #region CampaignInfoFormControl class.
    /// <summary>
    /// User control to render UI for displaying the information about campaign.
    /// </summary>
    internal class CampaignInfoFormControl : UserControl, IFormViewControl
    {
        #region common fields
        /// <summary>
        /// The form view hosting this control.
        /// </summary>
        private CampaignInfoFormView _parentSelectionFormView;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Listview to display the information of the campaigns.
        /// </summary>
        public ListView CampaignList;
        #endregion
        #region Constructor
        /// <summary>
        /// Default constructor.
        /// </summary>
        public CampaignInfoFormControl()
        {
            InitializeComponent();
            this.Dock = DockStyle.Fill;
            this.CampaignList.View = System.Windows.Forms.View.Details;
            this.CampaignList.FullRowSelect = true;
            #region columnHeaders
            // 
            // columnHeader1
            // 
            ColumnHeader columnHeader1 = new ColumnHeader();
            columnHeader1.Text = Resources.Campaign;
            columnHeader1.Width = 150;
            this.CampaignList.Columns.Add(columnHeader1);
            // 
            // columnHeader2
            // 
            ColumnHeader columnHeader2 = new ColumnHeader();
            columnHeader2.Text = Resources.Status;
            columnHeader2.Width = 100;
            columnHeader2.TextAlign = HorizontalAlignment.Center;
            this.CampaignList.Columns.Add(columnHeader2);
            // 
            // columnHeader3
            // 
            ColumnHeader columnHeader3 = new ColumnHeader();
            columnHeader3.Text = Resources.Total;
            columnHeader3.Width = 100;
            columnHeader3.TextAlign = HorizontalAlignment.Center;
            this.CampaignList.Columns.Add(columnHeader3);
            // 
            // columnHeader4
            // 
            ColumnHeader columnHeader4 = new ColumnHeader();
            columnHeader4.Text = Resources.PerDay;
            columnHeader4.Width = 100;
            columnHeader4.TextAlign = HorizontalAlignment.Center;
            this.CampaignList.Columns.Add(columnHeader4);
            #endregion
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Populates the parameters.
        /// </summary>
        /// <param name="parentSelectionFormView">Parent selection form view.</param>
        public void Initialize(FormView parentSelectionFormView)
        {
            _parentSelectionFormView = (CampaignInfoFormView)parentSelectionFormView;
        }
        #endregion
        #region Private methods
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            #region Variables
            //ListView variables
            this.CampaignList = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            #endregion
            #region Data binding
            #region lstVwRules

            this.CampaignList.Dock = DockStyle.Fill;
            this.CampaignList.FullRowSelect = true;
            this.CampaignList.GridLines = true;
            this.CampaignList.Location = new System.Drawing.Point(0, 0);
            this.CampaignList.Name = "lstVwRules";
            this.CampaignList.Size = new System.Drawing.Size(434, 217);
            this.CampaignList.TabIndex = 1;
            this.CampaignList.UseCompatibleStateImageBehavior = false;
            this.CampaignList.View = System.Windows.Forms.View.Details;
            #endregion
            #region CampaignInfoFormControl
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.CampaignList);
            this.Name = "CampaignInfoFormControl";
            this.Size = new System.Drawing.Size(434, 217);
            this.ResumeLayout(false);
            #endregion
            #endregion
        }
        #endregion
        #endregion
    }
    #endregion
}
