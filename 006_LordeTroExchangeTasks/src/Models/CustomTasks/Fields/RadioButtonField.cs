namespace LordeTro.ExchangeTasks.Models.CustomTasks.Fields
{
    using System;

    /// <summary>
    ///     Class that represents an boolean value field.
    /// </summary>
    public sealed class RadioButtonField : BaseField, ICloneable
    {
        #region Public Properties

        /// <summary>
        /// This is the only property specific to this type, and it is copied separately in the copy
        /// constructor.
        /// </summary>
        public bool SwitchParameter { get; set; }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="RadioButtonField" /> class.
        /// </summary>
        public RadioButtonField()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="RadioButtonField" /> class.
        /// </summary>
        public RadioButtonField(BaseField other)
        {
            // The base properties are taken over, and SwitchParameter too when other is a radio button field.
            CopyBaseFields(other);
            var radioButtonField = other as RadioButtonField;
            if (radioButtonField != null)
            {
                SwitchParameter = radioButtonField.SwitchParameter;
            }
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="RadioButtonField" /> class.
        /// </summary>
        RadioButtonField(RadioButtonField other)
        {
            // base class first.
            CopyBaseFields(other);
            SwitchParameter = other.SwitchParameter;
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
            // The private copy constructor includes SwitchParameter, which the base Clone would
            // lose.
            return new RadioButtonField(this);
        }

        #endregion
    }
}
