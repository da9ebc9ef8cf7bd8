/*
 * Defines a field that adds two flags of its own, IsUnique and IsFolderSelected, on top of the
 * inherited base properties; it can be built from any base field or copied through Clone.
 */
namespace LordeTro.ExchangeTasks.Models.CustomTasks.Fields
{
    using System;

    public sealed class FileFolderSelectionField : BaseField, ICloneable
    {
        #region Public Properties
        public bool IsUnique { get; set; }
        
        public bool IsFolderSelected { get; set; }
        #endregion

        #region Constructors and Destructors

        public FileFolderSelectionField()
        {
        }

        /// <summary>
        /// Takes over only the base properties, so IsUnique and IsFolderSelected stay false.
        /// </summary>
        public FileFolderSelectionField(BaseField other)
        {
            CopyBaseFields(other);
        }

        /// <summary>
        /// Private, so outside code reaches this full copy only through Clone.
        /// </summary>
        FileFolderSelectionField(FileFolderSelectionField other)
        {
            // base class first.
            CopyBaseFields(other);
            IsUnique = other.IsUnique;
            IsFolderSelected = other.IsFolderSelected;
        }
        #endregion

        #region Public Methods and Operators

        public object Clone()
        {
            return new FileFolderSelectionField(this);
        }

        #endregion
    }
}
