using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace LordeTro.UnifiedSignature.InternetExplorerActiveX.Interfaces
{
    /// <summary>
    ///     Defines IObjectSafety methods and properties.
    /// </summary>
    [ComImport(), Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IObjectSafety
    {
        /// <summary>
        ///     Gets the interface safety options.
        /// </summary>
        /// <param name="riid">The riid</param>
        /// <param name="pdwSupportedOptions">The pdw supported options</param>
        /// <param name="pdwEnabledOptions">The pdw enabled options</param>
        /// <returns>-</returns>
        [PreserveSig]
        int GetInterfaceSafetyOptions(ref Guid riid, out int pdwSupportedOptions, out int pdwEnabledOptions);

        /// <summary>
        ///     Sets the interface safety options.
        /// </summary>
        /// <param name="riid">The riid</param>
        /// <param name="dwOptionSetMask">The dw option set mask</param>
        /// <param name="dwEnabledOptions">The dw enabled options</param>
        /// <returns>-</returns>
        [PreserveSig]
        int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions);
    }
}
