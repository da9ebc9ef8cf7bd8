// Stand-in for SharedData and SharedDataItem of the MMC 3.0 SDK (Microsoft.ManagementConsole.dll):
// the clipboard-format data an extension asks of the node or object it extends. The console
// (stubs/mmc) fills the items it knows, such as DSOBJECTNAMES for directory objects.
using System.Collections.Generic;

namespace Microsoft.ManagementConsole
{
    public sealed class SharedData
    {
        private readonly List<SharedDataItem> _items = new List<SharedDataItem>();

        public void Add(SharedDataItem item)
        {
            _items.Add(item);
        }

        internal IEnumerable<SharedDataItem> Items
        {
            get { return _items; }
        }
    }

    public sealed class SharedDataItem
    {
        private byte[] _data;

        public SharedDataItem(string clipboardFormatId)
        {
            ClipboardFormatId = clipboardFormatId;
        }

        public string ClipboardFormatId { get; private set; }

        /// <summary>The data the console gave for this format, or null if it has none.</summary>
        public byte[] GetData()
        {
            return _data;
        }

        internal void SetData(byte[] data)
        {
            _data = data;
        }
    }
}
