
#if CMO
    using LordeTro.CommandOverview.Properties;
#else
using LordeTro.ExchangeTasks.Properties;
#endif


namespace LordeTro.ExchangeTasks
{
    public class GroupPolicyConsts
    {
        public const string REG_CONTAINER = @"\Objects Creation";
        public const string REG_GENERAL = @"\General";
        public const string REG_MAILBOX_TYPE = @"\MailboxType";
        public const string REG_NAME_CONVENTION = @"\Naming Convention";
        public const string REG_ONLINE_CONNECTION = @"\Online Connection";
        public const string REG_ONPREMISE_CONNECTION = @"\On Premise Connection";
        public const string REG_PAGES = @"\Property Pages";
        public const string REG_SETTINGS = @"\Actions\Settings";
        public const string REG_TASKS = @"\Actions\Tasks";
        public const string REG_NEWTASKS = @"\Tasks";

        public const string MAILBOX_ENABLED_USER = "Create a new Mailbox-Enabled user";
        public const string MAIL_ENABLED_GROUP = "Create a new Mail-Enabled Universal Group";
        public const string MAIL_DYNAMIC_GROUP = "Create a new Dynamic Distribution Group";
        public const string MAIL_ENABLED_CONTACT = "Create a new Mail-Enabled Contact";
        public const string MAIL_ENABLED_USER = "Create a new Mail-Enabled user";
        public const string SHOW_MOVE_REQUEST_STATUS = "Show Move Requests Status";
        public const string SHOW_EXPORT_REQUEST_STATUS = "Show Export Requests Status";
        public const string SHOW_IMPORT_REQUEST_STATUS = "Show Import Requests Status";
        public const string SHOW_DISCONNECTED_MAILBOXES = "Show Disconnected Mailboxes";
        public const string SHOW_CONFIRMATION = "Show Confirmations";
        public const string SHOW_MISSING_SNAPIN_MESSAGE = "Message missing PowerShell Snap-in";
        public const string CHECK_PRODUCT_UPDATES = "Check for product updates";
        public const string ALWAYS_RELOAD__AFTER_ACTIONS = "Always reload after every action";
        public const string ALWAYS_APPLY_ALL = "Always Apply to All";
        public const string AUTOMATIC_SELECT_DATABASE = "Automatically select database";
        public const string CONFIGURE_RETENTION_POLICY = "Configure Retention Policy";
        public const string CONFIGURE_MANAGED_POLICY = "Configure Managed Folder Policy";
        public const string CONFIGURE_ACTIVESYNC_POLICY = "Configure Activesync Policy";
        public const string CONFIGURE_OWA_POLICY = "Configure OWA Policy";

        public const string TYPE_MAILBOX_EQUIPMENT = "Equipment Mailbox";
        public const string TYPE_MAILBOX_ROOM = "Room Mailbox";
        public const string TYPE_MAILBOX_SHARED = "Shared Mailbox";
        public const string TYPE_MAILBOX_USER = "User Mailbox";

        public const string USER_CHANGE_PASSWORD = "User must change passord";
        public const string ALWAYS_LAST_FIRST = "Last Before First";
        public const string USE_NAME_TEMPLATE = "Use template";
        public const string NAME_TEMPLATE = "Template format";

        public const string POLICY_ONPREMISE_ENABLED = "Enable On Premise Connection";
        public const string POLICY_ONLINE_ENABLED = "Enable Online Connection";
        public const string POLICY_PREVENT_SAVE_PASSWORD = "Prevent saving password";

        public const string DEBUG_ON = "Debug mode on";

        public const string CREATE_DIST_GROUP = "Create a new Distribution Group";
        public const string CREATE_SECURITY_GROUP = "Create a new Security Group";

        public const string PAGE_ADDRESS = "Exchange Address and Phone Property Page";
        public const string PAGE_ADDRESSES = "Email Addresses Property Page";
        public const string PAGE_ANTISPAM = "Anti-Spam Property Page";
        public const string PAGE_ATTRIBUTES = "Custom Attributes Property Page";
        public const string PAGE_DELIVERY_OPTIONS = "Delivery Options Property Page";
        public const string PAGE_DELIVERY_RESTRICTIONS = "Delivery Restrictions Property Page";
        public const string PAGE_DYNAMIC_CONDITIONS = "Dynamic Group Conditions Property Page";
        public const string PAGE_DYNAMIC_FILTER = "Dynamic Group Filter Property Page";
        public const string PAGE_FEATURES = "Mailbox Features Property Page";
        public const string PAGE_GENERAL = "Exchange General Property Page";
        public const string PAGE_INFORMATION = "Exchange User Information Property Page";
        public const string PAGE_MAILBOX_PERMISSIONS = "Mailbox Permissions Property Page";
        public const string PAGE_MEMBER_OF = "Exchange Member of Property Page";
        public const string PAGE_MEMBERS = "Exchange Members Property Page";
        public const string PAGE_MESSAGE_SIZE = "Message Size Restrictions Property Page";
        public const string PAGE_MRM = "Messaging Records Management Property Page";
        public const string PAGE_ORGANIZATION = "Exchange Organization Property Page";
        public const string PAGE_QUOTAS = "Storage Quotas Property Page";
        public const string PAGE_RESOURCE = "Resource Management Property Page";
        public const string USER_THUMBNAIL = "User Thumbnail Property Page";
        public const string RECIPIENT_MAILTIP = "Mailtip Property Page";

        public const string USER_AUTOREPLY = "Auto Reply Property Page";
        public const string TASKS_ENABLE_ENGINE = "Enable Tasks Engine";
        
    }
}
