/*
 * Treats two pattern-detection rules as equal when their priority and their HTML, RTF and text
 * flags agree; pattern, description and the reply and forward flags are ignored. Hashing on
 * priority alone keeps equal rules in the same bucket.
 */
using System.Collections.Generic;

namespace LordeTro.XtraBanner.Common.Models.PatternDetection
{
    public class PatternDetectionRuleComparer : IEqualityComparer<PatternDetectionRule>
    {
        public bool Equals(PatternDetectionRule x, PatternDetectionRule y)
        {
            return x.Priority == y.Priority &&
                    x.HtmlEnforcement == y.HtmlEnforcement && x.RtfEnforcement == y.RtfEnforcement && x.TextEnforcement == y.TextEnforcement;
        }

        public int GetHashCode(PatternDetectionRule obj)
        {
            return obj.Priority;
        }
    }
}
