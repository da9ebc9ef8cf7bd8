using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace LordeTro.UnifiedSignature.InternetExplorerActiveX.Interfaces
{
    /// <summary>
    ///     Defines IObjectWithSite methods and properties.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("7FDE817A-8ECF-4973-AB9D-6EC310AF5505")]
    public interface IObjectWithSite
    {
        /// <summary>
        ///     Sets the site.
        /// </summary>
        /// <param name="site">The site</param>
        /// <returns>-</returns>
        [PreserveSig]
        int SetSite([MarshalAs(UnmanagedType.IUnknown)] object site);

        /// <summary>
        ///     Gets the site.
        /// </summary>
        /// <param name="guid">The guid</param>
        /// <param name="ppvSite">The site pointer</param>
        /// <returns>-</returns>
        [PreserveSig]
        int GetSite(ref Guid guid, out IntPtr ppvSite);
    }
}
