/*
 * A stateless exception with no inner exception, whose Message is looked up in StringBlobReader by
 * a fixed key.
 */
using Interop;
using System;

namespace LordeTro.UnifiedSignature.Common.Classes
{
    public sealed class InvalidUnifiedSignatureServiceClientIpAddressException : Exception
    {
        public InvalidUnifiedSignatureServiceClientIpAddressException()
        {
        }
        public override string Message => StringBlobReader.ReadString(3568);
    }
}
