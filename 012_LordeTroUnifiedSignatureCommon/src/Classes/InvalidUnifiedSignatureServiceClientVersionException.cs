/*
 * A stateless exception with only a parameterless constructor, whose Message always reads the same
 * StringBlobReader key on access.
 */
using Interop;
using System;

namespace LordeTro.UnifiedSignature.Common.Classes
{
    public sealed class InvalidUnifiedSignatureServiceClientVersionException : Exception
    {
        public InvalidUnifiedSignatureServiceClientVersionException()
        {
        }

        public override string Message => StringBlobReader.ReadString(3024);
    }
}
