using System;
using LordeTro.XtraBanner.Common;

namespace LordeTro.XtraBanner.MMC.ViewModels
{
	public class RulePermissionViewModel
	{
		private RulePermission permission;

		public RulePermissionViewModel(RulePermission permission)
		{
			this.permission = permission;
		}

		public string DisplayName
		{
			// The explicit cast to Enum selects the Enum extension GetEnumDescription; the text comes
			// from the permission's description.
			get { return ((Enum)permission).GetEnumDescription(); }
		}

        public RulePermission Permission
        {
            get
            {
                return permission;
            }
            set
            {
                permission = value;
            }
        }
    }
}
