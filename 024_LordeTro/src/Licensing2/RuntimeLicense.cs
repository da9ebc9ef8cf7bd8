/*
 * Presents a License2 object as a ComponentModel License, forwarding LicenseKey and Dispose to it
 * and exposing it through Handle, so disposing the wrapper disposes the wrapped instance.
 */
using System.ComponentModel;
using System.ServiceModel;

namespace Licensing2
{
    [System.Runtime.InteropServices.ComVisible(false)]
    internal class RuntimeLicense
        : License
    {
        private License2 source;
        public RuntimeLicense(License2 source)
        { this.source = source; }
        public override string LicenseKey
        {
            get { return source.LicenseKey; }
        }

        public override void Dispose() { source.Dispose(); }
        public License2 Handle { get { return source; } }
    }
}
