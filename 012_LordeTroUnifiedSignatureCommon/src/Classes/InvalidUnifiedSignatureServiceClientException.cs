/*
 * A stateless exception whose Message comes from StringBlobReader by a fixed numeric key, looked
 * up anew each read.
 */
using Interop;
using System;

namespace LordeTro.UnifiedSignature.Common.Classes
{
    public sealed class InvalidUnifiedSignatureServiceClientException : Exception
    {
        public InvalidUnifiedSignatureServiceClientException()
        {
        }

        public override string Message => StringBlobReader.ReadString(2418);
    }
}
