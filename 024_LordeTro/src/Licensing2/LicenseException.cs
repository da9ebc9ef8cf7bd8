/*
 * Exception type that carries only a message and can be constructed only from within this
 * assembly.
 */
using System;
using System.ComponentModel;
using System.ServiceModel;

namespace Licensing2
{
    internal class LicenseException : Exception
    {
        internal LicenseException(string message) : base(message) {}
    }
}
