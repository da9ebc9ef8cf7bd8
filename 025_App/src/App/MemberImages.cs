// The picture the security dialogs show beside a member of a security group.
using System.Drawing;
using LordeTro.Forms;
using LordeTro.Shared.Domain;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models.Security;

namespace App
{
    internal static class MemberImages
    {
        internal static Image GetImage(SecurityMember member)
        {
            var images = ObjectClassImageList.GetImageList().Images;
            if (member == null)
                return images[(int)ObjectClasses.Unknown];

            switch (member.Type)
            {
                case MemberType.User:
                    return images[(int)ObjectClasses.User];
                case MemberType.BuiltInGroup:
                    return images[(int)ObjectClasses.BuiltIn];
                default:
                    return images[(int)ObjectClasses.Group];
            }
        }
    }
}
