/*
 * Describes one serializable pattern-detection rule. Each rule has a pattern string and a
 * description, a short priority, and flags that say whether it applies to replies and forwards and
 * to HTML, RTF and plain-text bodies. It also carries an enabled flag and a version number.
 */
using System.Runtime.Serialization;
using LordeTro.XtraBanner.Common.Properties;

namespace LordeTro.XtraBanner.Common.Models.PatternDetection
{
    [DataContract]
    public class PatternDetectionRule
    {
        public PatternDetectionRule(string pattern, string description, short priority, bool replyEnforcement, bool forwardEnforcement, bool htmlEnforcement, bool rtfEnforcement, bool textEnforcement, bool isEnabled)
        {
            Pattern = pattern;
            Description = description;
            Priority = priority;
            ReplyEnforcement = replyEnforcement;
            ForwardEnforcement = forwardEnforcement;
            HtmlEnforcement = htmlEnforcement;
            RtfEnforcement = rtfEnforcement;
            TextEnforcement = textEnforcement;
            // The version is not a constructor argument. It is read from the application's
            // settings when the rule is created, so each new rule takes whatever that setting
            // holds at that moment.
            Version = Settings.Default.PatternDetectionRuleVersion;
            IsEnabled = isEnabled;
        }

        [DataMember]
        public string Pattern { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public short Priority { get; set; }
        [DataMember]
        public bool ReplyEnforcement { get; set; }
        [DataMember]
        public bool ForwardEnforcement { get; set; }
        [DataMember]
        public bool HtmlEnforcement { get; set; }
        [DataMember]
        public bool RtfEnforcement { get; set; }
        [DataMember]
        public bool TextEnforcement { get; set; }
        [DataMember]
        public short Version { get; set; }
        [DataMember]
        public bool IsEnabled { get; set; }
    }
}
