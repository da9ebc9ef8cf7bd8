namespace LordeTro.ExchangeTasks.Models.CustomTasks.Fields
{
    #region Using Directives

    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    #endregion

    /// <summary>
    ///     Class than represents the parent object creation fields.
    /// </summary>
    [XmlInclude(typeof (StringField))]
    [XmlInclude(typeof (NumericField))]
    [XmlInclude(typeof (BooleanField))]
    [XmlInclude(typeof (ListField))]
    [XmlInclude(typeof (ObjectSelectionField))]
    [XmlInclude(typeof (RecipientField))]
    [XmlInclude(typeof (RecipientListField))]        
    [XmlInclude(typeof(RadioButtonField))]
    [XmlInclude(typeof(DateTimeField))]
    [XmlInclude(typeof(FileFolderSelectionField))]

    // required for serialization, see msdn for details
    [KnownType(typeof (StringField))]
    [KnownType(typeof (NumericField))]
    [KnownType(typeof (BooleanField))]
    [KnownType(typeof (ListField))]
    [KnownType(typeof (ObjectSelectionField))]
    [KnownType(typeof (RecipientField))]
    [KnownType(typeof (RecipientListField))]
    [KnownType(typeof (RadioButtonField))]
    [KnownType(typeof (DateTimeField))]
    [KnownType(typeof (FileFolderSelectionField))]
    public class BaseField : ICloneable
    {
        #region Fields

        /// <summary>
        ///     The _icon.
        /// </summary>
        private Bitmap _icon;

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets or sets the field Type.
        /// </summary>
        public FieldType Type { get; set; }

        /// <summary>
        ///     Gets or sets the field name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     Gets or sets the display name of the field.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        ///     Gets or sets the category name.
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        ///     Gets or sets the value of the field.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether the field value is read only.
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether set parameter.
        /// </summary>
        public bool SetParameter { get; set; }

        /// <summary>
        ///     Gets or sets the parent.
        /// </summary>
        public string Parent { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating the selection type.
        /// </summary>
        public UserSelectionType SelectionType { get; set; }

        /// <summary>
        ///     Gets or sets the image icon.
        /// </summary>
        [XmlIgnore]
        public Bitmap Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                _icon = value;
            }
        }

        /// <summary>
        ///     Gets or sets the Icon byte array,
        ///     so the field can persist into XML.
        /// </summary>
        [XmlElement("Icon")]
        public byte[] PictureByteArray
        {
            get
            {
                if (_icon == null)
                {
                    return null;
                }

                // The icon is persisted as bytes through the bitmap type's converter, so it
                // round-trips through XML while the Icon property itself is ignored by the
                // serializer.
                var converter = TypeDescriptor.GetConverter(_icon.GetType());
                return (byte[])converter.ConvertTo(_icon, typeof (byte[]));
            }
            set
            {
                // A null array clears the icon. The bitmap is built over a stream that is never
                // closed, so the stream stays in use for as long as the bitmap lives.
                _icon = value != null ? new Bitmap(new MemoryStream(value)) : null;
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether the values of the field must be unique.
        /// </summary>
        public bool Unique { get; set; }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="BaseField" /> class.
        /// </summary>
        public BaseField()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="BaseField" /> class.
        /// </summary>
        public BaseField(string name, FieldType type, string defaultValue = "", bool readOnly = false, string parent = "" )
        {
            // Name must not be null, since Trim is called on it directly. Leading and trailing
            // spaces are removed, so " Size " is stored as "Size".
            Name = name.Trim();
            Type = type;
            // A null default value is stored as an empty string, so Value is never null straight
            // after this constructor.
            Value = defaultValue ?? "";
            ReadOnly = readOnly;
            // Parent is stored as given, with no trimming and no null check.
            Parent = parent;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     The copy base fields.
        /// </summary>
        protected virtual void CopyBaseFields(BaseField other)
        {
            // Every base property is copied here, so a new base property must be added to this
            // list or clones and type conversions will silently drop it.
            Type = other.Type;
            Name = other.Name;
            DisplayName = other.DisplayName;
            Category = other.Category;
            Value = other.Value;
            ReadOnly = other.ReadOnly;
            SetParameter = other.SetParameter;
            Parent = other.Parent;
            SelectionType = other.SelectionType;
            // The icon is shared by reference, so the copy and the source hold the same bitmap
            // object.
            Icon = other.Icon;
            Unique = other.Unique;
        }

        /// <summary>
        ///     The clone.
        /// </summary>
        /// <returns>
        ///     The <see cref="object" />.
        /// </returns>
        public object Clone()
        {
            // This always builds a plain BaseField, never a subclass. Each subclass declares its
            // own Clone to keep its type and its extra properties.
            var clone = new BaseField();
            clone.CopyBaseFields(this);
            return clone;
        }

        #endregion
    }
}
