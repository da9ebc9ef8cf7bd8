namespace LordeTro.Mmc.Models
{
    public sealed class CCM
    {
        /// <summary>
        /// Distinct bits, combinable with OR to allow several sections at once.
        /// </summary>
        public const uint INSERTIONALLOWED_TOP = 1u;
        public const uint INSERTIONALLOWED_NEW = 2u;
        public const uint INSERTIONALLOWED_TASK = 4u;
        public const uint INSERTIONALLOWED_VIEW = 8u;

        /// <summary>
        /// Primary IDs run consecutively, top to view, matching the flag order above.
        /// </summary>
        public const uint INSERTIONPOINTID_PRIMARY_TOP = 2684354560u;
        public const uint INSERTIONPOINTID_PRIMARY_NEW = 2684354561u;
        public const uint INSERTIONPOINTID_PRIMARY_TASK = 2684354562u;
        public const uint INSERTIONPOINTID_PRIMARY_VIEW = 2684354563u;
        public const uint INSERTIONPOINTID_3RDPARTY_NEW = 2415919105u;
        public const uint INSERTIONPOINTID_3RDPARTY_TASK = 2415919106u;
        public const uint INSERTIONPOINTID_ROOT_MENU = 2147483648u;
    }
}
