namespace LordeTro.XtraBanner.Common
{
    public enum ClientType
    {
        /// <summary>
        /// Kind of client in ClientInfo; Error marks an entry that carries a fault message instead
        /// of a client.
        /// </summary>
        Agent = 0,
        Mmc,
        SignatureService,
        Error
    }
}
