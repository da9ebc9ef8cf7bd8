// What RecipientEditorForm shows for a recipient: the type of a directory search result
// (UserTypeMapper) and its image in the form's recipient type strip, one image per UserType
// (RecipientImages).
using LordeTro.Shared.Domain;
using LordeTro.XtraBanner.Common;

namespace App
{
    internal static class UserTypeMapper
    {
        internal static UserType FromObjectClass(ObjectClasses objectClass)
        {
            switch (objectClass)
            {
                case ObjectClasses.Group:
                case ObjectClasses.DynamicDistributionList:
                    return UserType.Group;
                case ObjectClasses.Contact:
                    return UserType.Contact;
                case ObjectClasses.Domain:
                    return UserType.Domain;
                default:
                    return UserType.MailUser;
            }
        }
    }

    internal static class RecipientImages
    {
        internal static int GetImageIndex(UserType userType)
        {
            return (int)userType;
        }
    }
}
