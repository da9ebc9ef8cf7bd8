namespace LordeTro.Shared.Domain
{
    /// <summary>
    /// Exchange authentication types
    /// </summary>
    internal enum ExchangeConnectionOption
    {
        /// <summary>
        /// The default value is ExchangeAutoConnectAndPrompt, as it is the first member.
        /// </summary>
        ExchangeAutoConnectAndPrompt,
        ExchangeConnectToSpecificServer
    }
}
