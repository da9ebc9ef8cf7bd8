namespace LordeTro.ExchangeTasks.Models.CustomTasks.Fields
{
    #region Using Directives

    using System;

    #endregion

    /// <summary>
    ///     Class that represents an email address field.
    /// </summary>
    public sealed class EmailAddressesField : BaseField, ICloneable
    {
        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="EmailAddressesField" /> class.
        /// </summary>
        public EmailAddressesField()
        {
            // for XML serialization
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="EmailAddressesField" /> class.
        /// </summary>
        public EmailAddressesField(BaseField other)
        {
            // The class adds no properties of its own, so the base copy gives a full copy.
            CopyBaseFields(other);
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Returns a Clone of the instance.
        /// </summary>
        /// <returns>
        ///     The <see cref="object" />.
        /// </returns>
        public object Clone()
        {
            // This returns the subclass type. Calling the base Clone instead would produce a plain
            // BaseField.
            return new EmailAddressesField(this);
        }

        #endregion
    }
}
