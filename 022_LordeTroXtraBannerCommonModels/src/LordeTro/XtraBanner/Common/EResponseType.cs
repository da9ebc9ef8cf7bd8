namespace LordeTro.XtraBanner.Common
{
    public enum EResponseType
    {
        /// <summary>
        /// A message with an In-Reply-To header is a reply; one whose subject starts with fw: a
        /// forwarded reply.
        /// </summary>
        NewMessage = 0,
        SimpleReply,
        ForwardedReply
    }
}
