namespace LordeTro.ExchangeTasks.Models.CustomTasks.Fields
{
    #region Using Directives

    using System;

    #endregion

    /// <summary>
    ///     Class that represents an list field.
    /// </summary>
    public sealed class ListField : BaseField, ICloneable
    {
        #region Public Properties

        /// <summary>
        ///     Gets or sets the fill data script.
        /// </summary>
        public string FillDataScript { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether allow editing.
        /// </summary>
        public bool AllowEditing { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether IsKeyValuePair.
        /// </summary>
        public bool IsKeyValuePair { get; set; }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="ListField" /> class.
        /// </summary>
        public ListField()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ListField" /> class.
        /// </summary>
        public ListField(BaseField other)
        {
            // Only the base properties are taken over. FillDataScript stays null, and AllowEditing
            // and IsKeyValuePair stay false.
            CopyBaseFields(other);
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ListField" /> class.
        /// </summary>
        public ListField(ListField other)
        {
            // base class first.
            CopyBaseFields(other);
            // The script is copied as the same string reference, which is safe to share because
            // strings are immutable.
            FillDataScript = other.FillDataScript;
            AllowEditing = other.AllowEditing;
            IsKeyValuePair = other.IsKeyValuePair;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     The clone.
        /// </summary>
        /// <returns>
        ///     The <see cref="object" />.
        /// </returns>
        public object Clone()
        {
            // The public copy constructor used here keeps all list-specific settings on the clone.
            return new ListField(this);
        }

        #endregion
    }
}
