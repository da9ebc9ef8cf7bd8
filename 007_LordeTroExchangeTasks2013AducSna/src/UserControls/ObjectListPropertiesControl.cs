/*
 * Property sheet control that lists the selected objects in a read-only grid, with a type icon,
 * the recipient type and the Id, plus a count label. RefreshData copies the selection into a
 * SortableBindingList, binds it to the grid, then clears the parent page's dirty flag. Initialize
 * ignores its arguments and returns false.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using LordeTro.ExchangeTasks;
using LordeTro.ExchangeTasks.Forms;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.Forms.Models;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Infrastructure.Interfaces;

namespace LordeTro.ExchangeTasks2013.AducSnapin.UserControls
{
  public class ObjectListPropertiesControl : UserControl, IPropertySheetControl
  {
    private IEnumerable<IExchangeObject> _selectedObjects;
    private IExchangeTasksHost _appHost;
    private IPropertyPage _parentPropertyPage;
    private IExchangeConnection _exchangeConnection;
    private IUserInteraction _ui;

    private IContainer components;

    private Label labelSelectedObjectsCountTitle;
    private Label labelSelectedObjectsCountValue;
    private DataGridView dgvSelectedObjects;
    private global::LordeTro.Forms.UserControls.DataGridViewObjectType.DataGridViewObjectTypeColumn ObjectTypeIconColumn;
    private DataGridViewTextBoxColumn ObjectTypeNameColumn;
    private DataGridViewTextBoxColumn DnColumn;

    public ObjectListPropertiesControl()
    {
      InitializeComponent();
    }

    public string DisplayName
    {
      get { return "Exchange Tasks Selected Objects"; }
    }

    public bool Initialize(IEnumerable<IExchangeObject> selectedObjects, IPropertyPage parent, IExchangeTasksHost exchangeTasksHost, IExchangeConnection exchangeConnection)
    {
      return false;
    }

    public void RefreshData()
    {
      // The list is copied into a SortableBindingList so that clicking a column header can sort
      // the rows.
      var objects = new SortableBindingList<IExchangeObject>();

      foreach (var selectedObject in _selectedObjects)
      {
        objects.Add(selectedObject);
      }

      labelSelectedObjectsCountValue.Text = objects.Count().ToString();
      // Auto-generation is turned off before binding so that only the three designer columns
      // appear; they are matched by DataPropertyName to Type, RecipientDisplayType and Id.
      dgvSelectedObjects.AutoGenerateColumns = false;
      dgvSelectedObjects.DataSource = objects;
      // Loading the list is not a user edit, so the page is marked clean.
      _parentPropertyPage.Dirty = false;
    }

    public NotifyResult ApplyChanges()
    {
      return NotifyResult.NoError;
    }

    public void SetUi(IUserInteraction userInteraction)
    {
      _ui = userInteraction;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// BeginInit and EndInit bracket the grid setup so that the column and property changes take
    /// effect together at EndInit.
    /// </summary>
    private void InitializeComponent()
    {
      labelSelectedObjectsCountTitle = new Label();
      labelSelectedObjectsCountValue = new Label();
      dgvSelectedObjects = new DataGridView();
      ObjectTypeIconColumn = new global::LordeTro.Forms.UserControls.DataGridViewObjectType.DataGridViewObjectTypeColumn();
      ObjectTypeNameColumn = new DataGridViewTextBoxColumn();
      DnColumn = new DataGridViewTextBoxColumn();
      ((System.ComponentModel.ISupportInitialize)dgvSelectedObjects).BeginInit();
      SuspendLayout();
      // 
      // labelSelectedObjectsCountTitle
      // 
      labelSelectedObjectsCountTitle.AutoSize = true;
      labelSelectedObjectsCountTitle.Location = new System.Drawing.Point(3, 9);
      labelSelectedObjectsCountTitle.Name = "labelSelectedObjectsCountTitle";
      labelSelectedObjectsCountTitle.Size = new System.Drawing.Size(114, 13);
      labelSelectedObjectsCountTitle.TabIndex = 1;
      labelSelectedObjectsCountTitle.Text = "Total objects selected:";
      // 
      // labelSelectedObjectsCountValue
      // 
      labelSelectedObjectsCountValue.AutoSize = true;
      labelSelectedObjectsCountValue.Location = new System.Drawing.Point(123, 9);
      labelSelectedObjectsCountValue.Name = "labelSelectedObjectsCountValue";
      labelSelectedObjectsCountValue.Size = new System.Drawing.Size(13, 13);
      labelSelectedObjectsCountValue.TabIndex = 2;
      labelSelectedObjectsCountValue.Text = "0";
      // 
      // dgvSelectedObjects
      // 
      dgvSelectedObjects.AllowUserToAddRows = false;
      dgvSelectedObjects.AllowUserToDeleteRows = false;
      dgvSelectedObjects.AllowUserToOrderColumns = true;
      dgvSelectedObjects.AllowUserToResizeRows = false;
      dgvSelectedObjects.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      dgvSelectedObjects.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
      dgvSelectedObjects.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      dgvSelectedObjects.Columns.AddRange(new DataGridViewColumn[] { ObjectTypeIconColumn, ObjectTypeNameColumn, DnColumn });
      dgvSelectedObjects.Location = new System.Drawing.Point(6, 25);
      dgvSelectedObjects.Name = "dgvSelectedObjects";
      dgvSelectedObjects.ReadOnly = true;
      dgvSelectedObjects.RowHeadersVisible = false;
      dgvSelectedObjects.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
      dgvSelectedObjects.Size = new System.Drawing.Size(357, 258);
      dgvSelectedObjects.TabIndex = 3;
      // 
      // ObjectTypeIconColumn
      // 
      ObjectTypeIconColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
      ObjectTypeIconColumn.DataPropertyName = "Type";
      ObjectTypeIconColumn.DefaultObjectClass = ObjectClasses.User;
      ObjectTypeIconColumn.Frozen = true;
      ObjectTypeIconColumn.HeaderText = "";
      ObjectTypeIconColumn.MinimumWidth = 16;
      ObjectTypeIconColumn.Name = "ObjectTypeIconColumn";
      ObjectTypeIconColumn.ReadOnly = true;
      ObjectTypeIconColumn.Resizable = DataGridViewTriState.False;
      ObjectTypeIconColumn.SortMode = DataGridViewColumnSortMode.Automatic;
      ObjectTypeIconColumn.Width = 20;
      // 
      // ObjectTypeNameColumn
      // 
      ObjectTypeNameColumn.DataPropertyName = "RecipientDisplayType";
      ObjectTypeNameColumn.FillWeight = 25F;
      ObjectTypeNameColumn.HeaderText = "Type";
      ObjectTypeNameColumn.Name = "ObjectTypeNameColumn";
      ObjectTypeNameColumn.ReadOnly = true;
      // 
      // DnColumn
      // 
      DnColumn.DataPropertyName = "Id";
      DnColumn.FillWeight = 75F;
      DnColumn.HeaderText = "Distinguished Name";
      DnColumn.Name = "DnColumn";
      DnColumn.ReadOnly = true;
      // 
      // ObjectListPropertiesControl
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      BackColor = System.Drawing.SystemColors.Window;
      Controls.Add(dgvSelectedObjects);
      Controls.Add(labelSelectedObjectsCountValue);
      Controls.Add(labelSelectedObjectsCountTitle);
      Name = "ObjectListPropertiesControl";
      Size = new System.Drawing.Size(366, 286);
      ((System.ComponentModel.ISupportInitialize)dgvSelectedObjects).EndInit();
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
