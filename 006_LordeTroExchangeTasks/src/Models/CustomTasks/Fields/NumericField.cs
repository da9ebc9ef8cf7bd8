namespace LordeTro.ExchangeTasks.Models.CustomTasks.Fields
{
    #region Using Directives

    using System;

    #endregion

    /// <summary>
    ///     Class that represents an numeric value field.
    /// </summary>
    public sealed class NumericField : BaseField, ICloneable
    {
        #region Public Properties

        /// <summary>
        ///     Gets or sets the minimum value.
        /// </summary>
        public int? MinimumValue { get; set; }

        /// <summary>
        ///     Gets or sets the maximum value.
        /// </summary>
        public int? MaximumValue { get; set; }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="NumericField" /> class.
        /// </summary>
        public NumericField()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="NumericField" /> class.
        /// </summary>
        public NumericField(BaseField other)
        {
            // Only the base properties are taken over. MinimumValue and MaximumValue stay null,
            // which leaves the field without bounds.
            CopyBaseFields(other);
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="NumericField" /> class.
        /// </summary>
        public NumericField(NumericField other)
        {
            // base class first.
            CopyBaseFields(other);
            // A null bound is copied as null, so an unbounded side stays unbounded on the copy.
            MinimumValue = other.MinimumValue;
            MaximumValue = other.MaximumValue;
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
            // The copy keeps its bounds and the numeric type.
            return new NumericField(this);
        }

        #endregion
    }
}
