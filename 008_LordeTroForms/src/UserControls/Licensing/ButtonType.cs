namespace LordeTro.Forms.UserControls.Licensing
{
    /// <summary>
    /// The button of a licensing view that was clicked; LicensingForm swaps its view by it.
    /// </summary>
    public enum ButtonType
    {
        EnterLicense,
        OfflineActivation,
        Continue,
        Back,
        Ok,
        Trial,
        Renew,
        Cancel,
        Closing,
        Custom2
    }

    public delegate void ButtonClickEventHandler(object sender, ButtonType button);
}
