namespace LordeTro.ExchangeTasks.Models.CustomTasks.Fields
{
    #region Using Directives

    using System;

    #endregion

    /// <summary>
    ///     Class that represents an list field.
    /// </summary>
    public sealed class RecipientField : BaseField, ICloneable
    {
        #region Public Properties

        /// <summary>
        ///     Gets or sets the fill data script.
        /// </summary>
        public string FillDataScript { get; set; }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="RecipientField" /> class.
        /// </summary>
        public RecipientField()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="RecipientField" /> class.
        /// </summary>
        public RecipientField(BaseField other)
        {
            // Only the base properties are taken over. FillDataScript stays null.
            CopyBaseFields(other);
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="RecipientField" /> class.
        /// </summary>
        public RecipientField(RecipientField other)
        {
            // base class first.
            CopyBaseFields(other);
            // This is the only property specific to this type, so the base copy does not include
            // it.
            FillDataScript = other.FillDataScript;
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
            // The clone keeps the RecipientField type and its FillDataScript.
            return new RecipientField(this);
        }

        #endregion
    }
}
