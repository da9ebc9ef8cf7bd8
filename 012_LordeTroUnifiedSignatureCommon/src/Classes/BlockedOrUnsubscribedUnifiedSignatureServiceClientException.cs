/*
 * An exception that carries no state, whose Message is read from StringBlobReader under a fixed
 * key on each access.
 */
using Interop;
using System;

namespace LordeTro.UnifiedSignature.Common.Classes
{
    public sealed class BlockedOrUnsubscribedUnifiedSignatureServiceClientException : Exception
    {
        public BlockedOrUnsubscribedUnifiedSignatureServiceClientException()
        {
        }
        public override string Message => StringBlobReader.ReadString(2260);
    }
}
