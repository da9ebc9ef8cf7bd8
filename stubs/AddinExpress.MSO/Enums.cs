// Stand-in for the enumerations and delegates of Add-in Express (AddinExpress.MSO.dll) that 014 uses.
using System;

namespace AddinExpress.MSO
{
    /// <summary>The Office applications an add-in module registers for.</summary>
    [Flags]
    public enum ADXOfficeHostApp
    {
        ohaExcel = 0x1,
        ohaWord = 0x2,
        ohaOutlook = 0x4,
        ohaPowerPoint = 0x8
    }

    /// <summary>The ribbons a ribbon control is shown on.</summary>
    [Flags]
    public enum ADXRibbons
    {
        msrOutlookMailRead = 0x1,
        msrOutlookMailCompose = 0x2,
        msrOutlookExplorer = 0x4
    }

    /// <summary>The size of a ribbon button: one row of a group, or the whole height of it.</summary>
    public enum ADXRibbonXControlSize
    {
        Regular,
        Large
    }

    /// <summary>The module's add-in events (initialize, startup complete, begin shutdown, finalize).</summary>
    public delegate void ADXEvents_EventHandler(object sender, EventArgs e);

    /// <summary>A ribbon button was clicked; pressed is the state of a toggle button.</summary>
    public delegate void ADXRibbonOnAction_EventHandler(object sender, IRibbonControl control, bool pressed);

    /// <summary>An item of a ribbon drop-down was selected.</summary>
    public delegate void ADXRibbonOnActionSelected_EventHandler(object sender, IRibbonControl control, string selectedId, int selectedIndex);

    /// <summary>The control Office passes to a ribbon callback.</summary>
    public interface IRibbonControl
    {
        string Id { get; }

        object Context { get; }

        string Tag { get; }
    }
}
