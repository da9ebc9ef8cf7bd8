/*
 * Wraps one GlobalPermission value so a view can show a readable label for it and read or replace
 * the underlying value.
 */
using LordeTro.XtraBanner.Common;

namespace LordeTro.XtraBanner.MMC.ViewModels
{
	public class GlobalPermissionViewModel
	{
		private GlobalPermission permission;

		public GlobalPermissionViewModel(GlobalPermission permission)
		{
			this.permission = permission;
		}

		public string DisplayName
		{
			// Computed on every read from the current field, so the label follows any value later
			// assigned through Permission.
			get { return permission.FriendlyName(); }
		}

        public GlobalPermission Permission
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
