/*
 * A stateless exception whose Message is fetched from StringBlobReader with its own fixed key
 * every time it is read.
 */
using Interop;
using System;

namespace LordeTro.UnifiedSignature.Common.Classes
{
    public sealed class InvalidUnifiedSignatureServiceClientInformationException : Exception
    {
        public InvalidUnifiedSignatureServiceClientInformationException()
        {
        }

        public override string Message => StringBlobReader.ReadString(4130);
    }
}
