namespace LordeTro.Forms
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using LordeTro.Shared.Domain;

    /// <summary>
    /// One image list shared by every caller; images are picked by position, so the order of the
    /// adds is the index each object kind relies on: (int)ObjectClasses.
    /// </summary>
    public static class ObjectClassImageList
    {
        private static ImageList imageList = CreateImageList();

        private static ImageList CreateImageList()
        {
            var imageList = new ImageList();
            // Duplicate icons keep the positions aligned: kinds that share a picture still need
            // their own slot, so removing a repeat shifts every later index.
            foreach (ObjectClasses objectClass in Enum.GetValues(typeof(ObjectClasses)))
                imageList.Images.Add(GetImage(objectClass));
            return imageList;
        }

        public static ImageList GetImageList()
        {
            return imageList;
        }

        /// <summary>
        /// The picture of an object kind. Kinds without their own picture share the nearest one:
        /// a dynamic distribution list is drawn as a group, an organizational unit and the
        /// built-in container as a container; Unknown is the plain object.
        /// </summary>
        internal static Bitmap GetImage(ObjectClasses objectClass)
        {
            switch (objectClass)
            {
                case ObjectClasses.User:
                    return Properties.Resources.User;
                case ObjectClasses.Group:
                case ObjectClasses.DynamicDistributionList:
                    return Properties.Resources.Group;
                case ObjectClasses.Contact:
                    return Properties.Resources.Contact;
                case ObjectClasses.Computer:
                    return Properties.Resources.Computer;
                case ObjectClasses.OrganizationUnit:
                case ObjectClasses.Container:
                case ObjectClasses.BuiltIn:
                    return Properties.Resources.Container;
                case ObjectClasses.Domain:
                    return Properties.Resources.Domain;
                case ObjectClasses.Policy:
                    return Properties.Resources.Policy;
                default:
                    return Properties.Resources.Object;
            }
        }
    }
}
