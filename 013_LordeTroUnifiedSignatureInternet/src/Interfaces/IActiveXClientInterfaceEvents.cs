using System.Runtime.InteropServices;

namespace LordeTro.UnifiedSignature.InternetExplorerActiveX.Interfaces
{
    /// <summary>
    ///     Defines IActiveXClientInterfaceEvents methods and properties.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("9E5F847B-060C-4931-B464-C69A68658DE3")]
    public interface IActiveXClientInterfaceEvents
    {
        /// <summary>
        ///     Occurs when anything goes wrong.
        /// </summary>
        /// <param name="message">The message</param>     
        [DispId(1)]
        [ComVisible(true)]
        void OnActiveXClientEvent(string message);
    }
}
