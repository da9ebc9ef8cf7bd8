/*
 * Wraps one task field for a WinForms task wizard. It exposes the field's stored string value in
 * the text, boolean and radio forms that controls bind to, and builds the checkbox, icon, name
 * label and editor control for the field's row. Fields form a tree through SetParent and
 * AddChildren, and SetEnabled decides whether a row is usable from its selection type and its
 * parent. The setters of Value, BoolValue, RadioButtonValue and IsSelected re-run SetEnabled on
 * each child, so dependent rows follow their parent. The owning FieldViewModelCollection is shared
 * state: the IsSelected and IsFolderSelected setters ask it to recompute whether any unique
 * parameter is selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.ExchangeTasks.Models.CustomTasks;
using LordeTro.ExchangeTasks.Models.CustomTasks.Fields;
using LordeTro.ExchangeTasks.Properties;
using LordeTro.ExchangeTasks.UserControls.CustomTasks.TypeControls;
using LordeTro.Forms.UserControls;
using LordeTro.Shared.Domain.Models;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;

namespace LordeTro.ExchangeTasks.ViewModels.CustomTasks
{
	public class FieldViewModel: INotifyPropertyChanged
	{
		/// <summary>
		/// Pixel width of the text boxes and list combo boxes that NewDataControl builds.
		/// </summary>
		private const int DefaultWidth = 200;
		private readonly BaseField _field;
		private readonly FieldViewModelCollection _fieldCollection;
		/// <summary>
		/// Stays null for top-level fields and for a field that names itself as its parent.
		/// SetEnabled, the indent calculation and radio button grouping all read it.
		/// </summary>
		private FieldViewModel _parent;
		/// <summary>
		/// Created on the first matching AddChildren call and null otherwise. NewFieldSelection
		/// uses the null case to tell a plain label apart from a label that heads child rows.
		/// </summary>
		private ICollection<FieldViewModel> _children;
		/// <summary>
		/// The collection sets this to true when any of its fields has an icon. NewFieldIcon
		/// returns null while it is false.
		/// </summary>
		private bool _displayIcons;
		/// <summary>
		/// Left indent computed by NewFieldSelection. Children read it through ParentPadding, so it
		/// stays zero until this field's selection control has been built.
		/// </summary>
		private Padding _padding;

		public FieldViewModel(BaseField field, FieldViewModelCollection fieldCollection)
		{
			_field = field;
			_fieldCollection = fieldCollection;
		}

		public string Name => _field.Name;

		private string DisplayName
		{
			get
			{
			    // Turns the two-character sequence backslash-n into a real line break, so a
			    // display name can span lines. A null display name falls back to Name.
			    string str = _field.DisplayName?.Replace("\\n", "\n");
                return str ?? Name;
			}
		}

		/// <summary>
		/// Fields without a category are grouped under "General".
		/// </summary>
		public string Category => _field.Category ?? "General";

		public string ParentName => _field.Parent;

		public string Value
		{
			get { return _field.Value; }
			set
			{
				// Setting the value does not raise PropertyChanged. Children are re-evaluated
				// because a BindToParentValue child's enabled state depends on this value.
				_field.Value = value;

                //update enabled property for all children of this object
                if (_children == null)
                    return;

                foreach (var child in _children)
				    child.SetEnabled();
			}
		}

		public UserSelectionType SelectionType => _field.SelectionType;

		/// <summary>
		/// A file/folder field counts when it is unique and IsFolderSelected reports false. Any
		/// other field counts only when it is both unique and selected as a parameter.
		/// </summary>
		public bool IsUniqueSelected => _field is FileFolderSelectionField ? (_field as FileFolderSelectionField).IsUnique && !IsFolderSelected : _field.Unique && _field.SetParameter;

	    public bool BoolValue
		{
			get
			{
				if (_field == null || _field.Value == null) //behaves like false
					return false;

				// The check ignores case, so "True" and "$TRUE" read as true. Any other text, such
				// as "1" or "yes", reads as false.
				return (_field.Value.ToLower() == "true" || _field.Value.ToLower() == "$true");
			}
			set
			{
				// The boolean is stored as the string "$true" or "$false". The three toggle-button
				// properties derived from it are raised so the bound button redraws its text,
				// image and alignment.
				_field.Value = value ? "$true" : "$false";
				RaisePropertyChanged("BoolButtonText");
				RaisePropertyChanged("BoolButtonImage");
				RaisePropertyChanged("BoolButtonTextAlign");

                //update enabled property for all children of this object
                if (_children == null)
                    return;

                foreach (var child in _children)
                    child.SetEnabled();
            }
		}

		public int NumericMaxValue
		{
			get
			{
				var max = int.MaxValue;
				// A non-numeric field, or a NumericField with no maximum, yields int.MaxValue, so
				// the NumericUpDown is bounded only by the int range.
				if (_field is NumericField)
					max = (_field as NumericField).MaximumValue ?? int.MaxValue;
				return max;
			}
		}

		public int NumericMinValue
		{
			get
			{
				// Mirrors NumericMaxValue, falling back to int.MinValue.
				var min = int.MinValue;
				if (_field is NumericField)
					min = (_field as NumericField).MinimumValue ?? int.MinValue;
				return min;
			}
		}

		public bool IsParentRadioButton
		{
			get
			{
				// True only when this field binds to its parent's value and that parent's type is
				// RadioButton.
				return SelectionType == UserSelectionType.BindToParentValue
                    && _parent != null && _parent._field != null && _parent._field.Type == FieldType.RadioButton;
			}
		}

		public Padding ParentPadding
		{
			get
			{
				// Returns the parent's indent, which is set only once the parent's
				// NewFieldSelection has run. A top-level field gets zero.
				if (_parent != null)
					return _parent._padding;
				return new Padding(0,0,0,0);
			}
		}

        public string BoolButtonText
        {
            get
            {
                if (_field == null || _field.Value == null)
                    return "No";

                //determines if button to be showed as checked or unchecked
                bool value = _field.Value.ToLower() == "true" || _field.Value.ToLower() == "$true";
                
                //if custom width for inner text is set then our button uses this text
                string yes = "Yes";
                string no = "No";
                // Custom captions from a BooleanField replace "Yes" and "No" only when they are
                // non-empty. A null value shows "No" even if a custom false caption exists.
                var booleanField = _field as BooleanField;
                if (booleanField != null)
                {
                    if (!string.IsNullOrEmpty(booleanField.StringForTrue))
                        yes = booleanField.StringForTrue;

                    if (!string.IsNullOrEmpty(booleanField.StringForFalse))
                        no = booleanField.StringForFalse;
                }

                return value ? yes : no;
            }
        }

        public Image BoolButtonImage
        {
	        get
	        {
                if (_field == null || _field.Value == null)
	                return Resources.ToggleButton1;

                //determines if button to be showed as checked or unchecked
                bool value = _field.Value.ToLower() == "true" || _field.Value.ToLower() == "$true";

                // ToggleButton2 is shown for true and ToggleButton1 for false or unset.
                return value ? Resources.ToggleButton2 : Resources.ToggleButton1;
            }
        }

        public ContentAlignment BoolButtonTextAlign
        {
            get
            {
                if (_field == null || _field.Value == null)
                    return ContentAlignment.MiddleLeft;

                //determines if button to be showed as checked or unchecked
                bool value = _field.Value.ToLower() == "true" || _field.Value.ToLower() == "$true";

                // The caption is right-aligned when the value is true and left-aligned when it is
                // false or unset.
                return value ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft;
            }
        }

        public bool RadioButtonValue
		{
			get { return _field != null && _field.Value != null && (_field.Value.ToLower() == "true" || _field.Value.ToLower() == "$true"); }
			set
			{
				// Uses the same "$true"/"$false" storage as BoolValue. It raises nothing itself,
				// so a bound radio button relies on its own binding or on UpdateData.
				_field.Value = value ? "$true" : "$false";

                //update enabled property for all children of this object
                if (_children == null)
                    return;

                foreach (var child in _children)
                    child.SetEnabled();
            }
		}

        public bool IsFolderSelected
		{
			// True only for file/folder fields that are both in folder mode and selected as a
			// parameter.
			get { return _field is FileFolderSelectionField && (_field as FileFolderSelectionField).IsFolderSelected && _field.SetParameter; }
			set
			{
				// The setter does nothing for other field types. Switching mode recomputes the
				// collection's unique flag, because IsUniqueSelected depends on IsFolderSelected.
				if (_field is FileFolderSelectionField)
				{
					(_field as FileFolderSelectionField).IsFolderSelected = value;
				    _fieldCollection.SetUniqueParameterSelected();
				}
			}
		}

	    public bool IsSelected
		{
			get { return _field.SetParameter; }
			set
			{
			    // An AlwaysSelected field cannot be cleared: assigning false still stores true.
			    _field.SetParameter = value || _field.SelectionType == UserSelectionType.AlwaysSelected;
			    _fieldCollection.SetUniqueParameterSelected();

                //update enabled property for all children of this object
                if (_children == null)
                    return;

                foreach (var child in _children)
                    child.SetEnabled();
            }
		}

		/// <summary>
		/// The property raises no notification of its own. SetEnabled raises "IsEnabled" only when
		/// the value actually changes.
		/// </summary>
		public bool IsEnabled { get; set; }

	    public void SetParent(FieldViewModel parent)
		{
			//if name of current field and parent field is the same, current field is parent of self
			if (parent != null && Name == parent.Name)
			{
				_parent = null;
				return;
			}

			_parent = parent;
		}

		public void SetDisplayIcons(bool display)
		{
			_displayIcons = display;
		}

		/// <summary>
		/// The rules are checked in order and the first match wins: read-only or None disables;
		/// UserChoice enables; AlwaysSelected disables the checkbox while IsSelected stays true; no
		/// parent enables; the remaining branches bind to the parent. For example, a
		/// BindToParentValue child of a BooleanField with ReverseLogic, whose value is "$false",
		/// becomes enabled.
		/// </summary>
		public void SetEnabled()
		{
			var wasEnabled = IsEnabled;

			if (_field.ReadOnly || _field.SelectionType == UserSelectionType.None) // same as unselectable field without a checkbox being displayed
			{
				IsEnabled = false;
			}
			else if(_field.SelectionType == UserSelectionType.UserChoice)
				 IsEnabled = true;
			else if (_field.SelectionType == UserSelectionType.AlwaysSelected)
				IsEnabled = false;
			else if (_parent == null)
				IsEnabled = true;
			else if (_field.SelectionType == UserSelectionType.BindToParentSelection)
				{
					// The field is enabled exactly while the parent's checkbox is checked. A radio
					// button child also copies the parent's selection and raises "IsSelected".
					IsEnabled = _parent.IsSelected;

                    // FB51028 Task wizard - attributes with a radio button type does not have dependency to co-requisite checkbox attribute
                    if (_field.Type == FieldType.RadioButton)
                    {
                        IsSelected = _parent.IsSelected;
                        RaisePropertyChanged("IsSelected");
                    }
                }
			else if (_field.SelectionType == UserSelectionType.BindToParentValue && _parent._field is BooleanField)
			{
				if ((_parent._field as BooleanField).ReverseLogic)
					IsEnabled = !_parent.BoolValue;
				else
					IsEnabled = _parent.BoolValue;
			}
			else if (_field.SelectionType == UserSelectionType.BindToParentValue && _parent._field is RadioButtonField)
			{
				// Children bound to a radio button field are never user-enabled, and their
				// selection mirrors the parent's radio value. The early return skips both the
				// clear-on-disable step and the IsEnabled notification.
				IsEnabled = false;

				if (_parent._field.Type == FieldType.RadioButton)
					IsSelected = _parent.RadioButtonValue; //IsSelected bypasses checkbox

				RaisePropertyChanged("IsSelected");
				return;
			}

			// A BindToParentValue field whose parent is neither boolean nor radio keeps its
			// previous IsEnabled. Disabling a field unselects it, and the IsSelected setter then
			// cascades SetEnabled down the subtree; for an AlwaysSelected field the setter keeps
			// the value true.
			if (IsEnabled == false)
				IsSelected = false;

			// "IsEnabled" is raised only on an actual change, so an unchanged state triggers no
			// rebinding.
			if (IsEnabled != wasEnabled)
				RaisePropertyChanged("IsEnabled");
		}

		/// <summary>
		/// The collection offers every item to every field. Only items whose Parent matches this
		/// field's name, compared without case, are kept; the field itself and items with no parent
		/// are skipped.
		/// </summary>
		public void AddChildren(FieldViewModel childField)
		{
			if (childField == null || String.IsNullOrEmpty(childField._field.Parent))
				return;

			if (childField.Name == Name)
				return;

			if (childField._field.Parent.ToLower() == Name.ToLower())
			{
				if (_children == null)
					_children = new Collection<FieldViewModel>();
				
				_children.Add(childField);
			}
		}

		public Control NewFieldSelection()
		{
		    // A Label-type field with no children gets an empty auto-sized label instead of a
		    // checkbox.
		    if (_field.Type == FieldType.Label && _children == null)
		        return new Label { AutoSize = true };

		    // The checkbox is bound two-way to IsSelected and IsEnabled and is named with the
		    // "CB_" prefix.
		    var checkBox = new CheckBox
		    {
		        Name = "CB_" + _field.Name,
		        AutoSize = true,
		        DataBindings =
		        {
		            {"Checked", this, "IsSelected", true, DataSourceUpdateMode.OnPropertyChanged},
		            {"Enabled", this, "IsEnabled", true, DataSourceUpdateMode.OnPropertyChanged}
		        }
		    };

		    // The indent is 24 pixels per ancestor. For example, a grandchild of a top-level field
		    // has two ancestors and gets 48 pixels of left padding.
		    var padding = 0;
		    var parent = _parent;
		    while (parent != null)
		    {
		        padding += 24;
		        parent = parent._parent;
		    }

		    _padding = new Padding(padding, 0, 0, 0);

		    if (padding > 0)
				checkBox.Padding = _padding;

			checkBox.Anchor = AnchorStyles.Left;
			return checkBox;
		}

		public PictureBox NewFieldIcon()
		{
			// Callers must handle null here, which is returned when no field in the collection has
			// an icon. Otherwise the result is a 16×16 box that stays empty when this field has no
			// icon.
			if (!_displayIcons)
				return null;

			var picture = new PictureBox();
			picture.AutoSize = false;
			picture.Size = new Size(16, 16);
			picture.SizeMode = PictureBoxSizeMode.StretchImage;

			if(_field.Icon != null)
				picture.Image = (Image) _field.Icon;

			picture.Anchor = AnchorStyles.Left;
			return picture;
		}

		public Label NewFieldName()
		{
		    var label = new Label {Name = "LB_" + _field.Name};
		    // Label-type fields size to their text. Other fields get a fixed 225-pixel label that
		    // ends long names with an ellipsis.
		    if (_field.Type == FieldType.Label)
		    {
                label.AutoSize = true;
		    }
		    else
		    {
                label.Size = new Size(225, label.Height);
		        label.AutoEllipsis = true;
		    }
		    label.TextAlign = ContentAlignment.MiddleLeft;
            label.Text = DisplayName;
			label.Anchor = AnchorStyles.Left;
            label.UseCompatibleTextRendering = false;

            return label;
		}

		/// <summary>
		/// Builds the editor for the field's type and binds it to this view model. The connection,
		/// Exchange object, ui and licensing flag are passed only to the controls that take them.
		/// The method returns null for ObjectSelection or List types whose field object is not of
		/// the matching class. Any control it does create has Enabled bound to IsSelected, so the
		/// editor works only while the row's checkbox is checked.
		/// </summary>
		public Control NewDataControl(IExchangeConnection exchangeConnection, IExchangeObject exchangeObject, IUserInteraction ui, bool isGpoLicensed)
		{
			Control control = null;

			switch (_field.Type)
			{
			    case FieldType.Label:
			        // This label starts empty because NewFieldName shows the field's caption.
			        control = new Label { Name = _field.Name, Text = "", AutoSize = true };
			        break;

			    case FieldType.String:
			    {
			        control = new Panel {AutoSize = true}; //v8.2.1 Need wrapping panel to prevent last line textbox from padding
			        if (_field is StringField)
			        {
			            // The text box sits at x=3 inside the wrapping panel and updates Value on
			            // every keystroke. Its Size uses the panel's height.
			            var stringControl = new TextBox {Name = _field.Name, ReadOnly = _field.ReadOnly, Location = new Point(3,0)};
                        var field = ((_field as StringField));
			            stringControl.UseSystemPasswordChar = field.UseSystemPasswordChar;
			            stringControl.Size = new Size(DefaultWidth, control.Height);
			            if (field.Multiline)
			            {
			                stringControl.Multiline = true;
			                stringControl.ScrollBars = ScrollBars.Both; //v8.2 Applied ScrollBars.Both to fix ScrollBars not appear for Virtual Folder Create user input UX
			            }
			            stringControl.DataBindings.Add("Text", this, "Value", true, DataSourceUpdateMode.OnPropertyChanged);
                        stringControl.Parent = control;
                    }
                }
			        break;
                case FieldType.Boolean:
			    {
			        // The boolean is drawn as a flat, borderless toggle button. Checked binds to
			        // BoolValue, whose setter raises the text, image and alignment properties
			        // bound below.
			        control = new CheckBox { Name = _field.Name, Enabled = !_field.ReadOnly, Size = new Size(119, 25) };
			        if (_field is BooleanField)
			        {
			            control.DataBindings.Add("Checked", this, "BoolValue", true, DataSourceUpdateMode.OnPropertyChanged);

			            (control as CheckBox).Appearance = Appearance.Button;
			            (control as CheckBox).FlatStyle = FlatStyle.Flat;
			            (control as CheckBox).FlatAppearance.BorderSize = 0;
			            (control as CheckBox).ImageAlign = ContentAlignment.MiddleCenter;
			            (control as CheckBox).Padding = new Padding(0);
			            (control as CheckBox).FlatAppearance.CheckedBackColor = Color.Transparent;
			            (control as CheckBox).FlatAppearance.MouseOverBackColor = Color.Transparent;

                        control.DataBindings.Add("Text", this, "BoolButtonText", true, DataSourceUpdateMode.OnPropertyChanged);
			            control.DataBindings.Add("Image", this, "BoolButtonImage", true, DataSourceUpdateMode.OnPropertyChanged);
			            control.DataBindings.Add("TextAlign", this, "BoolButtonTextAlign", true, DataSourceUpdateMode.OnPropertyChanged);
			        }
			    }
			        break;
			    case FieldType.Integer:
			        // Limits come from the NumericField. The Text binding uses the default update
			        // mode, so Value changes only when the control validates, not on each spin.
			        control = new NumericUpDown { Name = _field.Name, ReadOnly = _field.ReadOnly, Minimum = NumericMinValue, Maximum = NumericMaxValue };
			        control.DataBindings.Add("Text", this, "Value");
			        break;

                case FieldType.DateTime:
			        //field provide functionality to set null
                    var allowNotSetDate = true;
                    if (_field is DateTimeField)
                        allowNotSetDate = (_field as DateTimeField).AllowNotSetValue;

                    control = new DateTimeControl(allowNotSetDate){Name = _field.Name};
			        control.DataBindings.Add("Value", this, "Value");
			        break;

			    case FieldType.ObjectSelection:
			        if (_field is ObjectSelectionField)
			        {
			            var objControl = _field as ObjectSelectionField;
			            control = new ObjectSelectionControl(exchangeConnection, objControl) {Name = _field.Name};
			            control.DataBindings.Add("Value", this, "Value");
			        }
			        break;

			    case FieldType.Recipient:
			        control = new RecipientControl(exchangeConnection) {Name = _field.Name};
			        control.DataBindings.Add("Value", this, "Value");
			        break;

			    case FieldType.RecipientList:
			        control = new RecipientListControl(exchangeConnection, _field as RecipientListField) {Name = _field.Name};
			        control.DataBindings.Add("Value", this, "Value", true, DataSourceUpdateMode.OnPropertyChanged);
			        break;

			    case FieldType.MultiValueString:
			        control = new MultiValueStringControl(_field.Value) {Name = _field.Name};
			        // For this and the EmailAddresses, RuleWizard, MobileDevicesList and
			        // UserLicense cases, the control's initial value is copied into Value before
			        // binding. The binding therefore starts from what the control holds, and the
			        // Value setter re-evaluates the children.
			        Value = (control as MultiValueStringControl).Value;
			        control.DataBindings.Add("Value", this, "Value", true, DataSourceUpdateMode.OnPropertyChanged);
			        break;

			    case FieldType.List:
			    {
			        if (_field is ListField)
			        {
			            var listControl = _field as ListField;
			            control = new Panel {AutoSize = true}; //v8.2.1 Need wrapping panel to prevent last line combobox from padding
			            var comboBox = new ComboBox {Name = listControl.Name, Width = DefaultWidth, Location = new Point(3,0)};
			            // Set DropDownStyle before call PopulateComboBox due to prevent getting a "selectedIndexChanged" event
			            comboBox.DropDownStyle = listControl.AllowEditing ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
			            PopulateComboBox(comboBox, _field as ListField, exchangeConnection);
			            // Key/value lists bind SelectedValue. Editable lists bind Text so typed
			            // entries reach Value, and fixed lists bind SelectedItem.
			            if (listControl.IsKeyValuePair)
							comboBox.DataBindings.Add("SelectedValue", this, "Value", true, DataSourceUpdateMode.OnPropertyChanged);
						else
							comboBox.DataBindings.Add(listControl.AllowEditing ? "Text" : "SelectedItem", this, "Value", true, DataSourceUpdateMode.OnPropertyChanged);

                        comboBox.Parent = control;
                    }
                }
			        break;

			    case FieldType.SizeBytes:
			        control = new SizeBytesFieldControl(_field);
			        control.DataBindings.Add("Value", this, "Value");
			        break;

			    case FieldType.RadioButton:
			    {
			        //want this to take up all the width
			        control = new AdvancedRadioButton { Name = _field.Name, Text = DisplayName };
                    control.Size = new Size(300, control.Height);

			        //radio buttons that depend on BooleanField checkboxes should be in their own group
			        if (_parent == null)
			            (control as AdvancedRadioButton).GroupNameLevel = AdvancedRadioButton.Level.Level3;
			        else
			        {
			            (control as AdvancedRadioButton).GroupNameLevel = AdvancedRadioButton.Level.Custom;
			            (control as AdvancedRadioButton).GroupName = _parent.Name;
			        }


                    //customized radiobutton, from style, height override, to font override all belong here
			        control.DataBindings.Add("Checked", this, "RadioButtonValue", true, DataSourceUpdateMode.OnPropertyChanged);
                    
			    }
				break;

			    case FieldType.ServerAndDatabaseSelection:
			        control = new ServerAndDatabaseControl(exchangeConnection, isGpoLicensed) {Name = _field.Name};
			        control.DataBindings.Add("Value", this, "Value", true, DataSourceUpdateMode.OnPropertyChanged);
			        break;

			    case FieldType.EmailAddresses:
			        control = new EmailAddressesControl(exchangeObject, exchangeConnection, ui){ Name = _field.Name };
			        Value = (control as EmailAddressesControl).Value;
			        control.DataBindings.Add("Value", this, "Value");
			        break;

			    case FieldType.RuleWizard:
			        control = new RuleWizardControl(exchangeObject, ui){ Name = _field.Name };
                    (control as RuleWizardControl).Initialize(_field.Value);
                    Value = (control as RuleWizardControl).Value;
			        control.DataBindings.Add("Value", this, "Value");
			        break;

                case FieldType.Picture:
                    control = new PictureControl { Name = _field.Name };
                    control.DataBindings.Add("Value", this, "Value", true, DataSourceUpdateMode.OnPropertyChanged);
                    break;

                case FieldType.MobileDevicesList:
                    control = new MobileDevicesListControl(exchangeObject, exchangeConnection) { Name = _field.Name };
                    Value = (control as MobileDevicesListControl).Value;
                    control.DataBindings.Add("Value", this, "Value", true, DataSourceUpdateMode.OnPropertyChanged);
                    break;
                case FieldType.FileFolderSelection:
                    // The control receives this view model itself and the field's IsUnique flag.
                    // The cast assumes the field is a FileFolderSelectionField.
                    control = new FileFolderSelectionControl(this, (_field as FileFolderSelectionField).IsUnique) { Name = _field.Name };
                    control.DataBindings.Add("Value", this, "Value", true, DataSourceUpdateMode.OnPropertyChanged);
                    break;
                case FieldType.UserLicense:
			        control = new UserLicenseControl(ui, _field.Value) { Name = _field.Name };
			        Value = (control as UserLicenseControl).Value;
			        control.DataBindings.Add("Value", this, "Value", true, DataSourceUpdateMode.OnPropertyChanged);
			        break;

			    case FieldType.OnlineConnections:
			        control = new OnlineConnectionsControl(exchangeConnection) {Name = _field.Name};
			        control.DataBindings.Add("Value", this, "Value", true, DataSourceUpdateMode.OnPropertyChanged);
			        break;
                
			    default:
			        // Field types with no case here show their display name as a plain label.
			        control = new Label { Name = _field.Name, Text = DisplayName, AutoSize = true };
			        break;
			}

		    if (control != null)
		    {
		        control.DataBindings.Add("Enabled", this, "IsSelected");
		        control.Anchor = AnchorStyles.Left;
		    }

		    return control;
		}

		private void PopulateComboBox(ComboBox comboBox, ListField field, IExchangeConnection exchangeConnection)
		{
			if (field == null)
				return;

			if (String.IsNullOrEmpty(field.FillDataScript))
				return;

			// Runs the field's fill script on the connection. With no script the combo box stays
			// empty, and null output is logged and also leaves it empty.
			var output = exchangeConnection.RunCommand(field.FillDataScript, null); //populate combobox that way it has a list of keys and values


            if (output == null)
		    {
                Logger.Instance.WriteToLogFile("Populate Combobox return null");
                return;
            }
			if (field.IsKeyValuePair)
			{
				var data = new BindingList<KeyValuePair<string, string>>();

				foreach (var psObj in output)
				{
					if (psObj == null)
						continue;

					// In key/value mode, objects carrying both DisplayName and Value become pairs
					// shown by key and keyed by value. Other objects go to Items, before
					// DataSource is assigned below.
					if (psObj["DisplayName"] != null && psObj["Value"] != null)
						data.Add(new KeyValuePair<string, string>(psObj["DisplayName"], psObj["Value"]));
					else
						comboBox.Items.Add(psObj.Value);
				}

				comboBox.DataSource = data;
				comboBox.ValueMember = "Value";
				comboBox.DisplayMember = "Key";
				// Preselects the stored value by matching it against each pair's Value.
				comboBox.SelectedValue = field.Value;
			}
			else
			{
				foreach (var psObj in output)
				{
				    if (psObj != null)
						comboBox.Items.Add(psObj.Value);
				}

				// The stored value is preselected only when the script produced at least one item.
				if (comboBox.Items.Count > 0)
					comboBox.SelectedItem = field.Value;
			}
		}


		/// <summary>
		/// Re-raises the notification for the property this field type's editor binds to, so bound
		/// controls re-read the field's value after it changes elsewhere.
		/// </summary>
		public void UpdateData()
		{
		    switch (_field.Type)
		    {
		        case FieldType.Boolean:
		            RaisePropertyChanged("BoolValue");
		            break;
		        case FieldType.RadioButton:
		            RaisePropertyChanged("RadioButtonValue");
		            break;
		        default:
		            RaisePropertyChanged("Value");
		            break;
		    }
		}

        public event PropertyChangedEventHandler PropertyChanged;

        void RaisePropertyChanged(string propertyName)
        {
            // Copying the handler to a local means the null check and the call use the same
            // delegate.
            var handler = PropertyChanged;
            if (handler != null)
	            handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
