/*
 * A Windows Forms dialog that lists client records in a list view, one row per record showing
 * name, organization, phone, IP address, last online time and id. The constructor lays out the
 * list, builds its image list and six columns, then adds a row for each record. Widths, view mode,
 * image indices and similar values are read from embedded data, not written inline. Any exception
 * during setup is logged rather than thrown, so the form can still open with only part of its
 * rows.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models;

namespace App
{
    internal class ClientInfoForm : System.Windows.Forms.Form
    {
        internal ClientInfoForm(IEnumerable<ClientInfo> customClientInfos)
        {
            try
            {
                ControlBinder.Invoke(this, SignalMasks.Invoke());
                // Must run before any use of clientListView, which stays null until this creates
                // it.
                this.InitializeComponent();
                // Images are added in a fixed order, so each row's ImageIndex picks from these
                // four images by position.
                System.Windows.Forms.ImageList imageList = new System.Windows.Forms.ImageList();
                imageList.Images.Add(GraphEdges.Invoke());
                imageList.Images.Add(SingletonHolder52.Invoke());
                imageList.Images.Add(MarkerType067.Invoke());
                imageList.Images.Add(SingletonHolder108.Invoke());
                this.HelpRequested += this.clientInfoForm_HelpRequested;
                this.Text = InstanceHolder079.Invoke();
                this.clientListView.View = (System.Windows.Forms.View)EmbeddedBinaryReader.ReadInt32(11864);
                this.clientListView.SmallImageList = imageList;
                // Six headers, matching each row's item text plus the five subitems added below,
                // in the same order.
                this.clientListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[]
                {
                     new System.Windows.Forms.ColumnHeader { Width = EmbeddedBinaryReader.ReadInt32(11868), Text = MarkerType060.Invoke() },
                     new System.Windows.Forms.ColumnHeader { Width = EmbeddedBinaryReader.ReadInt32(11872), Text = RenderPass.Invoke() },
                     new System.Windows.Forms.ColumnHeader { Width = EmbeddedBinaryReader.ReadInt32(11876), Text = ColumnTextProvider3.Invoke() },
                     new System.Windows.Forms.ColumnHeader { Width = EmbeddedBinaryReader.ReadInt32(11880), Text = InstanceHolder123.Invoke() },
                     new System.Windows.Forms.ColumnHeader { Width = EmbeddedBinaryReader.ReadInt32(11884), Text = ColumnTextProvider5.Invoke() },
                     new System.Windows.Forms.ColumnHeader { Width = EmbeddedBinaryReader.ReadInt32(11888), Text = EmbeddedStringReader.ReadInternedString(33503) },
                });
                // A null collection leaves the list empty instead of failing.
                if (customClientInfos != null) foreach (ClientInfo clientInfo in customClientInfos)
                    {
                        ListViewItem userItem = new ListViewItem(clientInfo.Name);
                        // Chooses the row icon by client type; any type not listed gets the
                        // default index.
                        switch (clientInfo.ClientType)
                        {
                            case ClientType.Player:
                                userItem.ImageIndex = EmbeddedBinaryReader.ReadInt32(11892);
                                break;
                            case ClientType.Click:
                                userItem.ImageIndex = EmbeddedBinaryReader.ReadInt32(11896);
                                break;
                            case ClientType.Monitor:
                                userItem.ImageIndex = EmbeddedBinaryReader.ReadInt32(11900);
                                break;
                            case ClientType.Conference:
                                userItem.ImageIndex = EmbeddedBinaryReader.ReadInt32(11904);
                                break;
                            default:
                                userItem.ImageIndex = EmbeddedBinaryReader.ReadInt32(11908);
                                break;
                        }
                        // A null organization or phone becomes an empty cell; the IP address and
                        // id are added as they are.
                        userItem.SubItems.Add(clientInfo.Organization ?? "");
                        userItem.SubItems.Add(clientInfo.Phone ?? "");
                        userItem.SubItems.Add(clientInfo.IpAddress);
                        // Old timestamps show placeholder text instead of a date: a default
                        // DateTime has year 1, so it takes the placeholder branch whenever the
                        // threshold is at least 1.
                        userItem.SubItems.Add(clientInfo.LastOnlineTime.Year <= EmbeddedBinaryReader.ReadInt32(11912) ? EmbeddedStringReader.ReadInternedString(17246) : clientInfo.LastOnlineTime.ToString(EmbeddedStringReader.ReadInternedString(33514)));
                        userItem.SubItems.Add(clientInfo.Id);
                        this.clientListView.Items.Add(userItem);
                    }
            }
            catch (Exception ex)
            {
                // Logs and swallows the error, leaving whatever rows were added before it.
                LoggerFactory.Invoke().Error(ex, EmbeddedStringReader.ReadInternedString(33401));
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, System.Windows.Forms.Keys keyData)
        {
            // keyData includes modifier flags, so the key pressed with Ctrl or Shift does not
            // match; the base call still runs after Close.
            if (keyData == (System.Windows.Forms.Keys)EmbeddedBinaryReader.ReadInt32(11780))
            {
                this.Close();
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void Dispose(bool disposing)
        {
            // components is never assigned in this class, so this branch is skipped unless
            // something else sets it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code
        /// <summary>
        /// Designer layout: the list fills the form, and KeyPreview lets ProcessCmdKey see keys
        /// first.
        /// </summary>
        private void InitializeComponent()
        {
            clientListView = new System.Windows.Forms.ListView();
            SuspendLayout();
            clientListView.Dock = System.Windows.Forms.DockStyle.Fill;
            clientListView.Location = new System.Drawing.Point(0, 0);
            clientListView.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            clientListView.Size = new System.Drawing.Size(1096, 823);
            clientListView.TabIndex = 0;
            clientListView.Tag = "";
            clientListView.UseCompatibleStateImageBehavior = false;
            clientListView.Name = "用户列表";
            AutoScaleDimensions = new System.Drawing.SizeF(11.0F, 17.0F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1096, 823);
            Controls.Add(clientListView);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            KeyPreview = true;
            Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            MaximizeBox = true;
            MinimizeBox = true;
            Name = "终端详情";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "终端详情";
            ResumeLayout(false);
        }

        #endregion

        private void clientInfoForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Help.ShowHelp(this, EmbeddedStringReader.ReadInternedString(19786), (HelpNavigator)EmbeddedBinaryReader.ReadInt32(11856), EmbeddedStringReader.ReadInternedString(33432));
            // If this is false, the help request can also go on to the parent control.
            hlpevent.Handled = EmbeddedBinaryReader.ReadInt32(11860) != 0;
        }

        /// <summary>
        /// Stays null here because InitializeComponent creates no container.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ListView clientListView;
    }
}
#pragma warning restore 1591
