// Stand-in for the snap-in registration attributes of the MMC 3.0 SDK (Microsoft.ManagementConsole.dll).
using System;

namespace Microsoft.ManagementConsole
{
    /// <summary>Names a snap-in class: its id and the name the console shows.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SnapInSettingsAttribute : Attribute
    {
        public SnapInSettingsAttribute(string snapInId)
        {
            SnapInId = snapInId;
        }

        public string SnapInId { get; private set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
    }

    /// <summary>The node type (a GUID string) that an extension snap-in extends.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ExtendsNodeTypeAttribute : Attribute
    {
        public ExtendsNodeTypeAttribute(string nodeType)
        {
            NodeType = nodeType;
        }

        public string NodeType { get; private set; }
    }
}
