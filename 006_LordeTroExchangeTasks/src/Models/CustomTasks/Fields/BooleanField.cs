namespace LordeTro.ExchangeTasks.Models.CustomTasks.Fields
{
    using System;

    /// <summary>
    ///     Class that represents an boolean value field.
    /// </summary>
    public sealed class BooleanField : BaseField, ICloneable
    {
        #region Public Properties

        /// <summary>
        ///     Gets or sets a value indicating whether reverse logic.
        /// </summary>
        public bool ReverseLogic { get; set; }

        /// <summary>
        ///     Gets or sets the string for true.
        /// </summary>
        public string StringForTrue { get; set; }

        /// <summary>
        ///     Gets or sets the string for false.
        /// </summary>
        public string StringForFalse { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether switch parameter.
        /// </summary>
        public bool SwitchParameter { get; set; }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="BooleanField" /> class.
        /// </summary>
        public BooleanField()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="BooleanField" /> class.
        /// </summary>
        public BooleanField(BaseField other)
        {
            // Only the base properties are taken over. ReverseLogic, StringForTrue, StringForFalse
            // and SwitchParameter keep their defaults: false, null, null and false.
            CopyBaseFields(other);
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="BooleanField" /> class.
        /// </summary>
        public BooleanField(BooleanField other)
        {
            // base class first.
            CopyBaseFields(other);
            // These properties exist only on this type, so the shared base copy does not cover
            // them and each is copied here.
            ReverseLogic = other.ReverseLogic;
            StringForTrue = other.StringForTrue;
            StringForFalse = other.StringForFalse;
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
            // The typed copy constructor carries both the base properties and the yes/no
            // specific ones.
            return new BooleanField(this);
        }

        #endregion
    }
}
