namespace LordeTro.ExchangeTasks.Models.CustomTasks.Fields
{
    #region Using Directives

    using System;
    using System.Collections.Generic;

    using LordeTro.Shared.Domain;

    #endregion

    /// <summary>
    ///     Class that represents an list field.
    /// </summary>
    public sealed class RecipientListField : BaseField, ICloneable
    {
        #region Public Properties

        /// <summary>
        ///     Gets or sets the fill data script.
        /// </summary>
        public string FillDataScript { get; set; }

        /// <summary>
        /// This list is left null by the constructors shown unless it is assigned from another
        /// field.
        /// </summary>
        public List<RecipientType> RecipientTypes { get; set; }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="RecipientListField" /> class.
        /// </summary>
        public RecipientListField()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="RecipientListField" /> class.
        /// </summary>
        public RecipientListField(BaseField other)
        {
            // Only the base properties are taken over. FillDataScript and RecipientTypes both stay
            // null.
            CopyBaseFields(other);
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="RecipientListField" /> class.
        /// </summary>
        public RecipientListField(RecipientListField other)
        {
            // base class first.
            CopyBaseFields(other);
            FillDataScript = other.FillDataScript;
            // The list is shared, not copied, so adding to or removing from it on a clone also
            // changes the source.
            RecipientTypes = other.RecipientTypes;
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
            // The clone shares its RecipientTypes list with the source.
            return new RecipientListField(this);
        }

        #endregion
    }
}
