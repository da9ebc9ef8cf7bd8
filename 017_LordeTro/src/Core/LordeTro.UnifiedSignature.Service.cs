#pragma warning disable 1591

namespace Core {
    using System;
    
    
    internal delegate void TimerWaitCallback(IntPtr lpParameter, int TimerOrWaitFired);
    
    internal delegate void ItemEventHandler(object sender, RequestFailedEventArgs e);
    internal enum ResultCode {
        
        /// <summary>
        /// Zero is the enum's default, so an unassigned ResultCode reads as Success.
        /// </summary>
        Success = 0,
    }
    
    internal delegate void ResultEventHandler(object sender, ResultEventArgs e);
    internal interface ILicenseProvider {
        
        LordeTro.Shared.Infrastructure.Models.LicenseUnit AcquireLicense(string clientId, string feature, LicenseEntry entry, int timeout = -1);

        System.Collections.Generic.IEnumerable<string> ListFeatures(string clientId);
    }
}
#pragma warning restore 1591
