namespace LordeTro.UnifiedSignature.Common
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Strongly typed access to Resources.resx: directory attribute names and the status and trace
    /// messages of the directory group reader.
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                return _resourceManager ?? (_resourceManager = new ResourceManager(
                    "LordeTro.UnifiedSignature.Common.Resources", typeof(Resources).Assembly));
            }
        }

        internal static CultureInfo Culture { get; set; }

        /// <summary>cn</summary>
        internal static string AD_CN
        {
            get { return ResourceManager.GetString("AD_CN", Culture); }
        }

        /// <summary>description</summary>
        internal static string AD_DESCRIPTION
        {
            get { return ResourceManager.GetString("AD_DESCRIPTION", Culture); }
        }

        /// <summary>distinguishedName</summary>
        internal static string AD_DISTINGUISHEDNAME
        {
            get { return ResourceManager.GetString("AD_DISTINGUISHEDNAME", Culture); }
        }

        /// <summary>mail</summary>
        internal static string AD_EMAILADDRESS
        {
            get { return ResourceManager.GetString("AD_EMAILADDRESS", Culture); }
        }

        /// <summary>managedBy</summary>
        internal static string AD_MANAGEDBY
        {
            get { return ResourceManager.GetString("AD_MANAGEDBY", Culture); }
        }

        /// <summary>member</summary>
        internal static string AD_MEMBER
        {
            get { return ResourceManager.GetString("AD_MEMBER", Culture); }
        }

        /// <summary>name</summary>
        internal static string AD_NAME
        {
            get { return ResourceManager.GetString("AD_NAME", Culture); }
        }

        /// <summary>objectClass</summary>
        internal static string AD_OBJECTCLASS
        {
            get { return ResourceManager.GetString("AD_OBJECTCLASS", Culture); }
        }

        /// <summary>objectGUID</summary>
        internal static string AD_OBJECTGUID
        {
            get { return ResourceManager.GetString("AD_OBJECTGUID", Culture); }
        }

        /// <summary>sAMAccountName</summary>
        internal static string AD_SAMACCOUNTNAME
        {
            get { return ResourceManager.GetString("AD_SAMACCOUNTNAME", Culture); }
        }

        /// <summary>group</summary>
        internal static string GROUPCLASS
        {
            get { return ResourceManager.GetString("GROUPCLASS", Culture); }
        }

        /// <summary>inetOrgPerson</summary>
        internal static string INETORGPERSON
        {
            get { return ResourceManager.GetString("INETORGPERSON", Culture); }
        }

        /// <summary>LDAP://{0}</summary>
        internal static string LDAP_PATH_FORMAT
        {
            get { return ResourceManager.GetString("LDAP_PATH_FORMAT", Culture); }
        }

        /// <summary>The distinguished name is null or empty.</summary>
        internal static string STATUSMESSAGE_DISTINGUISHEDNAMEISNULLOREMPTY
        {
            get { return ResourceManager.GetString("STATUSMESSAGE_DISTINGUISHEDNAMEISNULLOREMPTY", Culture); }
        }

        /// <summary>The directory search returned no results.</summary>
        internal static string STATUSMESSAGE_SEARCHRESULTISEMPTY
        {
            get { return ResourceManager.GetString("STATUSMESSAGE_SEARCHRESULTISEMPTY", Culture); }
        }

        /// <summary>{0}: reading search result #{1}.</summary>
        internal static string TRACEMESSAGE_SEARCHRESULTSCOUNT
        {
            get { return ResourceManager.GetString("TRACEMESSAGE_SEARCHRESULTSCOUNT", Culture); }
        }

        /// <summary>{0}: group cn: {1}</summary>
        internal static string TRACEMESSAGE_ADGROUPCANCONICALNAMEVALUE
        {
            get { return ResourceManager.GetString("TRACEMESSAGE_ADGROUPCANCONICALNAMEVALUE", Culture); }
        }

        /// <summary>{0}: group name: {1}</summary>
        internal static string TRACEMESSAGE_ADGROUPNAMECNVALUE
        {
            get { return ResourceManager.GetString("TRACEMESSAGE_ADGROUPNAMECNVALUE", Culture); }
        }

        /// <summary>{0}: group distinguished name: {1}</summary>
        internal static string TRACEMESSAGE_ADGROUPDISTINGUISHEDNAMEVALUE
        {
            get { return ResourceManager.GetString("TRACEMESSAGE_ADGROUPDISTINGUISHEDNAMEVALUE", Culture); }
        }

        /// <summary>{0}: group objectGUID: {1}</summary>
        internal static string TRACEMESSAGE_ADGROUPOBJECTGUIDVALUE
        {
            get { return ResourceManager.GetString("TRACEMESSAGE_ADGROUPOBJECTGUIDVALUE", Culture); }
        }

        /// <summary>{0}: group sAMAccountName: {1}</summary>
        internal static string TRACEMESSAGE_ADGROUPSAMVALUE
        {
            get { return ResourceManager.GetString("TRACEMESSAGE_ADGROUPSAMVALUE", Culture); }
        }

        /// <summary>{0}: group e-mail address: {1}</summary>
        internal static string TRACEMESSAGE_ADGROUPEMAILADDRESSVALUE
        {
            get { return ResourceManager.GetString("TRACEMESSAGE_ADGROUPEMAILADDRESSVALUE", Culture); }
        }

        /// <summary>{0}: group name used: {1}</summary>
        internal static string TRACEMESSAGE_ADGROUPGROUPNAMEVALUE
        {
            get { return ResourceManager.GetString("TRACEMESSAGE_ADGROUPGROUPNAMEVALUE", Culture); }
        }

        /// <summary>{0}: group description: {1}</summary>
        internal static string TRACEMESSAGE_ADGROUPDESCRIPTIONVALUE
        {
            get { return ResourceManager.GetString("TRACEMESSAGE_ADGROUPDESCRIPTIONVALUE", Culture); }
        }

        /// <summary>{0}: group managed by: {1}</summary>
        internal static string TRACEMESSAGE_ADGROUPMANAGEDBYVALUE
        {
            get { return ResourceManager.GetString("TRACEMESSAGE_ADGROUPMANAGEDBYVALUE", Culture); }
        }

        /// <summary>{0}: the group has {1} member(s).</summary>
        internal static string TRACEMESSAGE_GROUPMEMBERSCOUNT
        {
            get { return ResourceManager.GetString("TRACEMESSAGE_GROUPMEMBERSCOUNT", Culture); }
        }

        /// <summary>{0}: group {1}, member {2}</summary>
        internal static string TRACEMESSAGE_GROUPMEMBERSVALUE
        {
            get { return ResourceManager.GetString("TRACEMESSAGE_GROUPMEMBERSVALUE", Culture); }
        }

        /// <summary>{0}: the group has no members.</summary>
        internal static string TRACEMESSAGE_GROUPMEMBERSVALUE_NONE
        {
            get { return ResourceManager.GetString("TRACEMESSAGE_GROUPMEMBERSVALUE_NONE", Culture); }
        }

        /// <summary>{0}: group {1}, adding member {2}</summary>
        internal static string TRACEMESSAGE_GROUPMEMBERITEMADDINGNEW
        {
            get { return ResourceManager.GetString("TRACEMESSAGE_GROUPMEMBERITEMADDINGNEW", Culture); }
        }

        /// <summary>{0}: member of {1}, cn: {2}</summary>
        internal static string TRACEMESSAGE_MEMBERCANONICALNAMEVALUE
        {
            get { return ResourceManager.GetString("TRACEMESSAGE_MEMBERCANONICALNAMEVALUE", Culture); }
        }

        /// <summary>{0}: member of {1}, name: {2}</summary>
        internal static string TRACEMESSAGE_MEMBERNAMEVALUE
        {
            get { return ResourceManager.GetString("TRACEMESSAGE_MEMBERNAMEVALUE", Culture); }
        }

        /// <summary>{0}: member of {1}, distinguished name: {2}</summary>
        internal static string TRACEMESSAGE_MEMBERDISTINGUISHEDNAMEVALUE
        {
            get { return ResourceManager.GetString("TRACEMESSAGE_MEMBERDISTINGUISHEDNAMEVALUE", Culture); }
        }

        /// <summary>{0}: member of {1}, group distinguished name: {2}</summary>
        internal static string TRACEMESSAGE_MEMBERGROUPDISTINGUISHEDNAMEVALUE
        {
            get { return ResourceManager.GetString("TRACEMESSAGE_MEMBERGROUPDISTINGUISHEDNAMEVALUE", Culture); }
        }

        /// <summary>{0}: member of {1}, objectGUID: {2}</summary>
        internal static string TRACEMESSAGE_MEMBEROBJECTGUIDVALUE
        {
            get { return ResourceManager.GetString("TRACEMESSAGE_MEMBEROBJECTGUIDVALUE", Culture); }
        }

        /// <summary>{0}: member of {1}, sAMAccountName: {2}</summary>
        internal static string TRACEMESSAGE_MEMBERSAMVALUE
        {
            get { return ResourceManager.GetString("TRACEMESSAGE_MEMBERSAMVALUE", Culture); }
        }

        /// <summary>{0}: member of {1}, mailbox: {2}</summary>
        internal static string TRACEMESSAGE_USERCONTAINEREXCHANGEMAILBOXNAME
        {
            get { return ResourceManager.GetString("TRACEMESSAGE_USERCONTAINEREXCHANGEMAILBOXNAME", Culture); }
        }

        /// <summary>{0}: member of {1}, object type: {2}</summary>
        internal static string TRACEMESSAGE_USERGROUPMEMBERTYPE
        {
            get { return ResourceManager.GetString("TRACEMESSAGE_USERGROUPMEMBERTYPE", Culture); }
        }
    }
}
