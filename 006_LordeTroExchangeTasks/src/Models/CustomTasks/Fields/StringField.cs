namespace LordeTro.ExchangeTasks.Models.CustomTasks.Fields
{
    #region Using Directives

    using System;

    #endregion

    /// <summary>
    ///     Class that represents an string value field.
    /// </summary>
    [Serializable]
    public sealed class StringField : BaseField, ICloneable
    {
        #region Public Properties

        /// <summary>
        ///     Gets or sets a value indicating whether use system password char.
        /// </summary>
        public bool UseSystemPasswordChar { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether allow multiline text.
        /// </summary>
        public bool Multiline { get; set; }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="StringField" /> class.
        /// </summary>
        public StringField()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="StringField" /> class.
        /// </summary>
        public StringField(BaseField other)
        {
            // Only the base properties are taken over. UseSystemPasswordChar and Multiline stay
            // false.
            CopyBaseFields(other);
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="StringField" /> class.
        /// </summary>
        public StringField(StringField other)
        {
            // base class first.
            CopyBaseFields(other);

            // new class
            UseSystemPasswordChar = other.UseSystemPasswordChar;
            // These text-only flags are not part of the base copy, so each must be copied here.
            Multiline = other.Multiline;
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
            // The clone keeps the StringField type along with its password and multiline flags.
            return new StringField(this);
        }

        #endregion
    }
}
