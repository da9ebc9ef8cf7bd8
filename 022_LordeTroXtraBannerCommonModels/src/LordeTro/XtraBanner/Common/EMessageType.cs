namespace LordeTro.XtraBanner.Common
{
    public enum EMessageType
    {
        /// <summary>
        /// Zero is the default, so an undetected type is an e-mail message.
        /// </summary>
        EmailMessage = 0,
        TaskRequest,
        Appointment
    }
}
