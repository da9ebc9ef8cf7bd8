namespace LordeTro.ExchangeTasks.Models.CustomTasks.Fields
{
    using System;

    /// <summary>
    /// Class that represents an date time value field.
    /// </summary>
    public sealed class DateTimeField : BaseField, ICloneable
    {
        #region Public Properties
        public bool AllowNotSetValue { get; set; }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DateTimeField"/> class.
        /// </summary>
        public DateTimeField()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DateTimeField"/> class.
        /// </summary>
        public DateTimeField(BaseField other)
        {
            // Only the base properties are taken over. AllowNotSetValue stays false.
            CopyBaseFields(other);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DateTimeField"/> class.
        /// </summary>
        public DateTimeField(DateTimeField other)
        {
            // base class first.
            CopyBaseFields(other);
            // This is the only property not covered by the base copy. It must be copied explicitly
            // so the clone matches the source.
            AllowNotSetValue = other.AllowNotSetValue;
        }
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The clone.
        /// </summary>
        /// <returns>
        /// The <see cref="object"/>.
        /// </returns>
        public object Clone()
        {
            return new DateTimeField(this);
        }

        #endregion
    }
}
