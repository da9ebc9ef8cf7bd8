namespace LordeTro.ExchangeTasks.Models.CustomTasks
{
    /// <summary>
    /// Field types used to control visualization of control and parameter formatting in a command
    /// </summary>
    public enum FieldType
    {
        /// <summary>
        /// Numeric values may be stored with task definitions, so existing numbers must not change.
        /// </summary>
        Boolean = 0,
        Integer = 1,
        String = 2,
        List = 3,
        TimeSpan = 4,
        DateTime = 5,
        ObjectSelection = 6,
        Recipient = 7,
        RecipientList = 8,
        MultiValueString = 9,
        SizeBytes = 10,
        Label = 11,
        RadioButton = 12,
        ServerAndDatabaseSelection = 13,
        EmailAddresses = 14,
        RuleWizard = 15,
        Picture = 16,
        MobileDevicesList = 17,
        OnlineConnections = 18,
        FileFolderSelection = 19,
        UserLicense = 20
    }

    /// <summary>
    /// Indicates whether variables need to be generated for this field
    /// </summary>
    public enum UserSelectionType
    {
        /// <summary>
        /// Necessary for labels which do not require user input
        /// </summary>
        None,

        /// <summary>
        /// Requires user input
        /// </summary>
        UserChoice,

        /// <summary>
        /// For elements that don't display on the user interface and always have a preset value.
        /// Use dictionary to set the value.
        /// </summary>
        AlwaysSelected,

        /// <summary>
        /// Bind a variable to another variable's value.
        /// For example, a predefined archive database.
        /// </summary>
        BindToParentSelection,

        /// <summary>
        /// Bind a variable to another variable's value.
        /// For example, a predefined archive database.
        /// </summary>
        BindToParentValue
    }

    /// <summary>
    /// Execution policy
    /// </summary>
    public enum TaskExecutionPolicy
    {
        /// <summary>
        /// Order sets the numeric value, so new members belong at the end.
        /// </summary>
        Restricted,
        AllowedPublishers,
        Unrestricted
    }

    /// <summary>
    /// Execution scope for the Task
    /// </summary>
    public enum TaskScope
    {
        /// <summary>
        /// Single tasks executed against the entire organizations
        /// </summary>
        Organization,

        /// <summary>
        /// Tasks executed against a group of objects - mailboxes, groups and distribution lists
        /// </summary>
        Recipient,

        /// <summary>
        /// Tasks executed in global scope - forest, org and cas settings
        /// </summary>
        Global,

        /// <summary>
        /// Tasks that create new objects in the selected container; they run once, as
        /// organization tasks do, with the container as their object
        /// </summary>
        New
    }

    /// <summary>
    /// Task execution status.
    /// </summary>
    public enum TaskStatus
    {
        /// <summary>
        /// Unknown is the default zero value for an unset status.
        /// </summary>
        Unknown,
        Pending,
        Success,
        Failed,
        Skipped,
        NotApplicable,
        Running
    }
}
