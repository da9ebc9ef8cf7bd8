// Stand-in for TnefWriter of the Exchange transport service
// (Microsoft.Exchange.Data.ContentTypes.Tnef): writes a TNEF stream attribute by attribute, with
// MAPI properties written in the [MS-OXTNEF] encoding. The output stream is closed with the writer.
using System;
using System.IO;
using System.Text;

namespace Microsoft.Exchange.Data.ContentTypes.Tnef
{
    public class TnefWriter : IDisposable
    {
        private readonly Encoding _codepage;
        private Stream _output;
        private bool _open;
        private int _level;
        private int _tag;
        private MapiPropertyList _properties;
        private MapiProperty _property;

        public TnefWriter(Stream outputStream, int attachmentKey, int defaultMessageCodepage, TnefWriterFlags flags)
        {
            _output = outputStream ?? throw new ArgumentNullException(nameof(outputStream));
            var codepage = defaultMessageCodepage > 0 ? defaultMessageCodepage : 1252;
            _codepage = Encoding.GetEncoding(codepage);
            var writer = new BinaryWriter(_output, Encoding.ASCII, true);
            writer.Write(TnefTags.Signature);
            writer.Write((ushort)attachmentKey);
            writer.Flush();
            if ((flags & TnefWriterFlags.NoStandardAttributes) == 0)
            {
                TnefAttribute.Write(_output, 1, TnefTags.TnefVersion, BitConverter.GetBytes(0x00010000));
                var oem = new byte[8];
                BitConverter.GetBytes(codepage).CopyTo(oem, 0);
                TnefAttribute.Write(_output, 1, TnefTags.OemCodepage, oem);
            }
        }

        /// <summary>Starts an attribute; MapiProperties and Attachment attributes then take properties.</summary>
        public void StartAttribute(TnefAttributeTag tag, TnefAttributeLevel level)
        {
            FinishAttribute();
            _open = true;
            _level = (int)level;
            _tag = (int)tag;
            _properties = new MapiPropertyList();
        }

        /// <summary>Copies the reader's properties, from its current one on, into the current attribute.</summary>
        public void WriteAllProperties(TnefPropertyReader reader)
        {
            RequirePropertyAttribute();
            _property = null;
            _properties.Properties.AddRange(reader.TakeRemaining());
        }

        public void StartProperty(TnefPropertyTag tag)
        {
            RequirePropertyAttribute();
            if (tag.IsNamed)
            {
                throw new ArgumentException("A named property needs its property set and id.", nameof(tag));
            }
            _property = new MapiProperty { Tag = tag.ToInt32 };
            _properties.Properties.Add(_property);
        }

        public void StartProperty(TnefPropertyTag tag, Guid propertySetGuid, int namedPropertyId)
        {
            RequirePropertyAttribute();
            _property = new MapiProperty { Tag = tag.ToInt32, PropertySet = propertySetGuid, NameId = namedPropertyId };
            _properties.Properties.Add(_property);
        }

        public void WritePropertyValue(object value)
        {
            if (_property == null)
            {
                throw new InvalidOperationException("No property has been started.");
            }
            if ((_property.Type & TnefTags.MultiValued) == 0 && _property.Values.Count > 0)
            {
                throw new InvalidOperationException("A single-valued property takes one value.");
            }
            _property.Values.Add(MapiProperty.EncodeValue(_property.Type & ~TnefTags.MultiValued, value, _codepage));
        }

        /// <summary>Copies the reader's current attribute as it is.</summary>
        public void WriteAttribute(TnefReader reader)
        {
            FinishAttribute();
            if (reader.RawValue == null)
            {
                throw new InvalidOperationException("The reader is not on an attribute.");
            }
            TnefAttribute.Write(_output, (int)reader.AttributeLevel, (int)reader.AttributeTag, reader.RawValue);
        }

        public void Close() => Dispose();

        public void Dispose()
        {
            if (_output == null)
            {
                return;
            }
            FinishAttribute();
            _output.Flush();
            _output.Close();
            _output = null;
        }

        private void RequirePropertyAttribute()
        {
            if (!_open || (_tag != (int)TnefAttributeTag.MapiProperties && _tag != (int)TnefAttributeTag.Attachment))
            {
                throw new InvalidOperationException("Properties go into a MapiProperties or Attachment attribute.");
            }
        }

        private void FinishAttribute()
        {
            if (_output == null)
            {
                throw new ObjectDisposedException(nameof(TnefWriter));
            }
            if (!_open)
            {
                return;
            }
            var isPropertyAttribute = _tag == (int)TnefAttributeTag.MapiProperties || _tag == (int)TnefAttributeTag.Attachment;
            TnefAttribute.Write(_output, _level, _tag, isPropertyAttribute ? _properties.ToArray() : new byte[0]);
            _open = false;
            _property = null;
        }
    }
}
