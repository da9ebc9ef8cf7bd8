namespace LordeTro.ExchangeTasks.Models.CustomTasks.Fields
{
    /// <summary>
    ///     Class that represents an list field.
    /// </summary>
    public sealed class MobileDevicesListField : BaseField
    {
        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="MobileDevicesListField" /> class.
        /// </summary>
        public MobileDevicesListField()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="MobileDevicesListField" /> class.
        /// </summary>
        public MobileDevicesListField(BaseField other)
        {
            // The class adds no properties, so the base copy is complete. It does not declare its
            // own Clone, so calling Clone gives a plain BaseField.
            CopyBaseFields(other);
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="MobileDevicesListField" /> class.
        /// </summary>
        public MobileDevicesListField(MobileDevicesListField other)
        {
            // base class first.
            CopyBaseFields(other);
        }

        #endregion
    }
}
