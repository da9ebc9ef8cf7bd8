// Stand-in for TnefReader and TnefPropertyReader of the Exchange transport service
// (Microsoft.Exchange.Data.ContentTypes.Tnef), reading through MimeKit's TNEF reader. As in
// Exchange, a legacy attribute that stands for a MAPI property (AttachTitle, Subject, ...) is
// offered to the property reader as that one property.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Microsoft.Exchange.Data.ContentTypes.Tnef
{
    public class TnefReader : IDisposable
    {
        private readonly byte[] _data;
        private MimeKit.Tnef.TnefReader _reader;

        public TnefReader(Stream inputStream, int defaultMessageCodepage, TnefComplianceMode complianceMode)
        {
            if (inputStream == null)
            {
                throw new ArgumentNullException(nameof(inputStream));
            }
            var buffer = new MemoryStream();
            inputStream.CopyTo(buffer);
            _data = buffer.ToArray();
            _reader = new MimeKit.Tnef.TnefReader(new MemoryStream(_data, false), defaultMessageCodepage,
                MimeKit.Tnef.TnefComplianceMode.Loose);
            PropertyReader = new TnefPropertyReader(this);
        }

        public int AttachmentKey => Inner.AttachmentKey;

        public TnefAttributeTag AttributeTag => (TnefAttributeTag)(int)Inner.AttributeTag;

        public TnefAttributeLevel AttributeLevel => (TnefAttributeLevel)(int)Inner.AttributeLevel;

        /// <summary>The properties of the current attribute.</summary>
        public TnefPropertyReader PropertyReader { get; }

        internal byte[] RawValue { get; private set; }

        internal MimeKit.Tnef.TnefReader Inner => _reader ?? throw new ObjectDisposedException(nameof(TnefReader));

        internal Encoding Codepage
        {
            get
            {
                try
                {
                    return Encoding.GetEncoding(Inner.MessageCodepage > 0 ? Inner.MessageCodepage : 1252);
                }
                catch (Exception)
                {
                    return Encoding.GetEncoding(1252);
                }
            }
        }

        internal bool IsPropertyAttribute =>
            Inner.AttributeTag == MimeKit.Tnef.TnefAttributeTag.MapiProperties
            || Inner.AttributeTag == MimeKit.Tnef.TnefAttributeTag.Attachment;

        public bool ReadNextAttribute()
        {
            if (!Inner.ReadNextAttribute())
            {
                RawValue = null;
                return false;
            }
            RawValue = TnefDocument.Slice(_data, Inner.AttributeRawValueStreamOffset, Inner.AttributeRawValueLength);
            PropertyReader.Reset();
            return true;
        }

        public void Close() => Dispose();

        public void Dispose()
        {
            _reader?.Dispose();
            _reader = null;
        }
    }

    public class TnefPropertyReader
    {
        private static readonly Dictionary<int, int> LegacyProperties = new Dictionary<int, int>
        {
            { (int)TnefAttributeTag.AttachTitle, (TnefTags.PropAttachFilename << 16) | TnefTags.TypeString8 },
            { (int)TnefAttributeTag.Subject, (0x0037 << 16) | TnefTags.TypeString8 },
            { (int)TnefAttributeTag.MessageClass, (TnefTags.PropMessageClass << 16) | TnefTags.TypeString8 },
            { (int)TnefAttributeTag.Body, (TnefTags.PropBody << 16) | TnefTags.TypeString8 },
            { (int)TnefAttributeTag.AttachData, (TnefTags.PropAttachDataBin << 16) | TnefTags.TypeBinary },
            { (int)TnefAttributeTag.AttachMetaFile, (0x3709 << 16) | TnefTags.TypeBinary }
        };

        private readonly TnefReader _owner;
        private int _positioned;
        private int _legacyTag;

        internal TnefPropertyReader(TnefReader owner)
        {
            _owner = owner;
        }

        internal void Reset()
        {
            _positioned = 0;
            _legacyTag = 0;
        }

        public bool ReadNextProperty()
        {
            if (_owner.IsPropertyAttribute)
            {
                if (!_owner.Inner.TnefPropertyReader.ReadNextProperty())
                {
                    return false;
                }
                _positioned++;
                return true;
            }
            if (_positioned > 0 || !LegacyProperties.TryGetValue((int)_owner.AttributeTag, out var tag))
            {
                _legacyTag = 0;
                return false;
            }
            _legacyTag = tag;
            _positioned = 1;
            return true;
        }

        public TnefPropertyTag PropertyTag
        {
            get
            {
                if (!_owner.IsPropertyAttribute)
                {
                    return new TnefPropertyTag(_legacyTag);
                }
                var tag = _owner.Inner.TnefPropertyReader.PropertyTag;
                return new TnefPropertyTag(((ushort)tag.Id << 16) | (ushort)tag.TnefType);
            }
        }

        public string ReadValueAsString()
        {
            if (_owner.IsPropertyAttribute)
            {
                return _owner.Inner.TnefPropertyReader.ReadValueAsString();
            }
            if (_legacyTag == 0 || (_legacyTag & 0xFFFF) != TnefTags.TypeString8)
            {
                throw new InvalidOperationException("The current attribute holds no string property.");
            }
            return _owner.Codepage.GetString(_owner.RawValue).TrimEnd('\0');
        }

        /// <summary>The properties from the current one (or the first, when none is current) to the end.</summary>
        internal List<MapiProperty> TakeRemaining()
        {
            var remaining = new List<MapiProperty>();
            if (_owner.IsPropertyAttribute)
            {
                var all = MapiPropertyList.Parse(_owner.RawValue).Properties;
                remaining.AddRange(all.GetRange(Math.Max(0, _positioned - 1), all.Count - Math.Max(0, _positioned - 1)));
                _positioned = all.Count + 1;
            }
            else if (_positioned <= 1 && LegacyProperties.TryGetValue((int)_owner.AttributeTag, out var tag))
            {
                var property = new MapiProperty { Tag = tag };
                property.Values.Add(_owner.RawValue);
                remaining.Add(property);
                _positioned = 2;
            }
            return remaining;
        }
    }
}
