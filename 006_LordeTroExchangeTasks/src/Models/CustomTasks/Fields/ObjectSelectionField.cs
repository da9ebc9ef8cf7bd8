namespace LordeTro.ExchangeTasks.Models.CustomTasks.Fields
{
    #region Using Directives

    using System;

    #endregion

    /// <summary>
    ///     Class that represents an list field.
    /// </summary>
    public sealed class ObjectSelectionField : BaseField, ICloneable
    {
        #region Public Properties

        /// <summary>
        ///     Gets or sets the Command script.
        /// </summary>
        public string CommandScript { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether allow editing.
        /// </summary>
        public bool AllowEditing { get; set; }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="ObjectSelectionField" /> class.
        /// </summary>
        public ObjectSelectionField()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ObjectSelectionField" /> class.
        /// </summary>
        public ObjectSelectionField(BaseField other)
        {
            // Only the base properties are taken over. CommandScript stays null and AllowEditing
            // stays false.
            CopyBaseFields(other);
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ObjectSelectionField" /> class.
        /// </summary>
        public ObjectSelectionField(ObjectSelectionField other)
        {
            // base class first.
            CopyBaseFields(other);
            // This copies the selection-specific settings that the base copy does not cover.
            CommandScript = other.CommandScript;
            AllowEditing = other.AllowEditing;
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
            // The clone keeps the ObjectSelectionField type along with its script and editing
            // flag.
            return new ObjectSelectionField(this);
        }

        #endregion
    }
}
