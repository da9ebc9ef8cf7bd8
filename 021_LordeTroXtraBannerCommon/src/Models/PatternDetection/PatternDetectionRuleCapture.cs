/*
 * Records where a pattern matched in an email body: start offset, length, computed end offset, and
 * the content searched.
 */
using System.Runtime.Serialization;

namespace LordeTro.XtraBanner.Common.Models.PatternDetection
{
    [DataContract]
    public class PatternDetectionRuleCapture
    {
        public PatternDetectionRuleCapture(int startIndex, int length, string emailContent)
        {
            StartIndex = startIndex;
            // The end is exclusive: start 10 with length 5 gives EndIndex 15. It is computed only
            // here, so setting StartIndex later leaves EndIndex unchanged.
            EndIndex = startIndex + length;
            Length = length;
            EmailContent = emailContent;
        }

        [DataMember]
        public int StartIndex { get; set; }
        [DataMember]
        public int EndIndex { get; private set; }
        [DataMember]
        public int Length { get; private set; }
        [DataMember]
        public string EmailContent { get; set; }

        /// <summary>
        /// Means "no match": StartIndex -1, length 0, so EndIndex is also -1.
        /// </summary>
        public static PatternDetectionRuleCapture Empty()
        {
            return new PatternDetectionRuleCapture(-1, 0, string.Empty);
        }
    }
}
