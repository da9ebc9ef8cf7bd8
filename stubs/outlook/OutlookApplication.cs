// Stand-in for Outlook's Application object, part of OUTLOOK.EXE's stand-in: what an add-in gets as its
// host application. Its active window is the explorer window, whose Caption add-ins read late-bound.
using Microsoft.Office.Interop.Outlook;

namespace Outlook
{
    public sealed class OutlookApplication : _Application
    {
        /// <summary>The explorer window while it is open.</summary>
        internal ExplorerWindow Explorer { get; set; }

        public object ActiveWindow()
        {
            return Explorer == null ? null : new Explorer(Explorer.Text);
        }
    }

    /// <summary>Outlook's Explorer object: the window showing a folder.</summary>
    public sealed class Explorer
    {
        internal Explorer(string caption)
        {
            Caption = caption;
        }

        public string Caption { get; private set; }
    }

    /// <summary>The control Outlook passes to an add-in's ribbon callback.</summary>
    internal sealed class RibbonControl : AddinExpress.MSO.IRibbonControl
    {
        public RibbonControl(string id, object context)
        {
            Id = id;
            Context = context;
        }

        public string Id { get; private set; }

        public object Context { get; private set; }

        public string Tag
        {
            get { return string.Empty; }
        }
    }
}
