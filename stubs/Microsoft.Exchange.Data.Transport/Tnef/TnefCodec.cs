// Part of the stand-in for the Exchange transport service's TNEF support
// (Microsoft.Exchange.Data.ContentTypes.Tnef). Internal: the TNEF stream as a list of attributes,
// read through MimeKit's TnefReader, and the MAPI property lists inside them, so that bodies and
// attachments can be changed and the stream written out again ([MS-OXTNEF]).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Exchange.Data.ContentTypes.Tnef
{
    internal static class TnefTags
    {
        internal const int Signature = 0x223E9F78;
        internal const int TnefVersion = 0x00089006;
        internal const int OemCodepage = 0x00069007;
        internal const int MessageClass = 0x00078008;
        internal const int Body = 0x0002800C;
        internal const int MapiProperties = 0x00069003;
        internal const int AttachRenderData = 0x00069002;
        internal const int AttachTitle = 0x00018010;
        internal const int AttachData = 0x0006800F;
        internal const int Attachment = 0x00069005;

        internal const int TypeString8 = 0x001E;
        internal const int TypeUnicode = 0x001F;
        internal const int TypeBinary = 0x0102;
        internal const int TypeObject = 0x000D;
        internal const int MultiValued = 0x1000;

        internal const int PropMessageClass = 0x001A;
        internal const int PropBody = 0x1000;
        internal const int PropRtfCompressed = 0x1009;
        internal const int PropBodyHtml = 0x1013;
        internal const int PropInternetCodepage = 0x3FDE;
        internal const int PropAttachDataBin = 0x3701;
        internal const int PropAttachExtension = 0x3703;
        internal const int PropAttachFilename = 0x3704;
        internal const int PropAttachMethod = 0x3705;
        internal const int PropAttachLongFilename = 0x3707;
        internal const int PropAttachMimeTag = 0x370E;
    }

    internal sealed class TnefAttribute
    {
        internal TnefAttribute(int level, int tag, byte[] value)
        {
            Level = level;
            Tag = tag;
            Value = value;
        }

        internal int Level { get; }

        internal int Tag { get; }

        internal byte[] Value { get; set; }

        internal static void Write(Stream output, int level, int tag, byte[] value)
        {
            var writer = new BinaryWriter(output, Encoding.ASCII, true);
            writer.Write((byte)level);
            writer.Write(tag);
            writer.Write(value.Length);
            writer.Write(value);
            writer.Write(Checksum(value));
            writer.Flush();
        }

        internal static ushort Checksum(byte[] value)
        {
            var sum = 0;
            foreach (var b in value)
            {
                sum += b;
            }
            return (ushort)sum;
        }
    }

    /// <summary>A whole TNEF stream, read with MimeKit and kept as raw attributes.</summary>
    internal sealed class TnefDocument
    {
        internal int AttachmentKey { get; private set; }

        internal List<TnefAttribute> Attributes { get; } = new List<TnefAttribute>();

        internal static TnefDocument Load(byte[] data)
        {
            var document = new TnefDocument();
            using (var reader = new MimeKit.Tnef.TnefReader(new MemoryStream(data, false), 0, MimeKit.Tnef.TnefComplianceMode.Loose))
            {
                document.AttachmentKey = reader.AttachmentKey;
                while (reader.ReadNextAttribute())
                {
                    var value = Slice(data, reader.AttributeRawValueStreamOffset, reader.AttributeRawValueLength);
                    document.Attributes.Add(new TnefAttribute((int)reader.AttributeLevel, (int)reader.AttributeTag, value));
                }
            }
            return document;
        }

        internal static byte[] Slice(byte[] data, int offset, int length)
        {
            length = Math.Max(0, Math.Min(length, data.Length - offset));
            var value = new byte[length];
            Buffer.BlockCopy(data, offset, value, 0, length);
            return value;
        }

        internal byte[] Save()
        {
            var output = new MemoryStream();
            var writer = new BinaryWriter(output);
            writer.Write(TnefTags.Signature);
            writer.Write((ushort)AttachmentKey);
            writer.Flush();
            foreach (var attribute in Attributes)
            {
                TnefAttribute.Write(output, attribute.Level, attribute.Tag, attribute.Value);
            }
            return output.ToArray();
        }

        /// <summary>The code page of 8-bit strings: the internet code page, else the OEM code page attribute, else 1252.</summary>
        internal Encoding Codepage
        {
            get
            {
                var codepage = 1252;
                var oem = Attributes.FirstOrDefault(a => a.Tag == TnefTags.OemCodepage);
                if (oem != null && oem.Value.Length >= 4 && BitConverter.ToInt32(oem.Value, 0) > 0)
                {
                    codepage = BitConverter.ToInt32(oem.Value, 0);
                }
                var cpid = MessageProperties?.Find(TnefTags.PropInternetCodepage);
                if (cpid != null && cpid.Values.Count > 0 && cpid.Values[0].Length >= 4 && BitConverter.ToInt32(cpid.Values[0], 0) > 0)
                {
                    codepage = BitConverter.ToInt32(cpid.Values[0], 0);
                }
                try
                {
                    return Encoding.GetEncoding(codepage);
                }
                catch (Exception)
                {
                    return Encoding.GetEncoding(1252);
                }
            }
        }

        internal TnefAttribute MessagePropertiesAttribute =>
            Attributes.FirstOrDefault(a => a.Level == 1 && a.Tag == TnefTags.MapiProperties);

        internal MapiPropertyList MessageProperties
        {
            get
            {
                var attribute = MessagePropertiesAttribute;
                return attribute == null ? null : MapiPropertyList.Parse(attribute.Value);
            }
        }

        /// <summary>Stores the property in the message's MAPI properties, adding the attribute when there is none.</summary>
        internal void SetMessageProperty(MapiProperty property)
        {
            var attribute = MessagePropertiesAttribute;
            var list = attribute == null ? new MapiPropertyList() : MapiPropertyList.Parse(attribute.Value);
            list.Set(property);
            if (attribute == null)
            {
                // Message attributes come before the first attachment attribute.
                var firstAttachment = Attributes.FindIndex(a => a.Level == 2);
                attribute = new TnefAttribute(1, TnefTags.MapiProperties, list.ToArray());
                Attributes.Insert(firstAttachment < 0 ? Attributes.Count : firstAttachment, attribute);
            }
            else
            {
                attribute.Value = list.ToArray();
            }
        }

        /// <summary>The attributes of each attachment, each list starting at its AttachRenderData attribute.</summary>
        internal List<List<TnefAttribute>> Attachments
        {
            get
            {
                var attachments = new List<List<TnefAttribute>>();
                foreach (var attribute in Attributes.Where(a => a.Level == 2))
                {
                    if (attribute.Tag == TnefTags.AttachRenderData || attachments.Count == 0)
                    {
                        attachments.Add(new List<TnefAttribute>());
                    }
                    attachments[attachments.Count - 1].Add(attribute);
                }
                return attachments;
            }
        }
    }

    internal sealed class MapiProperty
    {
        internal int Tag { get; set; }

        internal Guid PropertySet { get; set; }

        internal int? NameId { get; set; }

        internal string Name { get; set; }

        /// <summary>The value bytes: the data of each variable-length value, or each fixed-width value as stored.</summary>
        internal List<byte[]> Values { get; } = new List<byte[]>();

        internal int Id => (Tag >> 16) & 0xFFFF;

        internal int Type => Tag & 0xFFFF;

        internal bool IsNamed => Id >= 0x8000;

        internal static bool IsVariable(int type)
        {
            type &= ~TnefTags.MultiValued;
            return type == TnefTags.TypeString8 || type == TnefTags.TypeUnicode || type == TnefTags.TypeBinary || type == TnefTags.TypeObject;
        }

        /// <summary>The stored width of a fixed-width value (16-bit values are padded to 4 bytes).</summary>
        internal static int FixedWidth(int type)
        {
            switch (type & ~TnefTags.MultiValued)
            {
                case 0x0001:
                    return 0;
                case 0x0002:
                case 0x0003:
                case 0x0004:
                case 0x000A:
                case 0x000B:
                    return 4;
                case 0x0005:
                case 0x0006:
                case 0x0007:
                case 0x0014:
                case 0x0040:
                    return 8;
                case 0x0048:
                    return 16;
                default:
                    throw new FormatException("Unknown MAPI property type 0x" + type.ToString("X4") + ".");
            }
        }

        internal string GetString(Encoding codepage)
        {
            if (Values.Count == 0)
            {
                return null;
            }
            var data = Values[0];
            switch (Type)
            {
                case TnefTags.TypeUnicode:
                    return Encoding.Unicode.GetString(data).TrimEnd('\0');
                case TnefTags.TypeString8:
                    return codepage.GetString(data).TrimEnd('\0');
                default:
                    throw new InvalidOperationException("Property 0x" + Tag.ToString("X8") + " is not a string.");
            }
        }

        internal static MapiProperty Create(int tag, object value, Encoding codepage)
        {
            var property = new MapiProperty { Tag = tag };
            property.Values.Add(EncodeValue(tag & 0xFFFF & ~TnefTags.MultiValued, value, codepage));
            return property;
        }

        /// <summary>The bytes of one value of the given type, before any length prefix and padding.</summary>
        internal static byte[] EncodeValue(int type, object value, Encoding codepage)
        {
            switch (type)
            {
                case TnefTags.TypeString8:
                    return codepage.GetBytes(Convert.ToString(value) + "\0");
                case TnefTags.TypeUnicode:
                    return Encoding.Unicode.GetBytes(Convert.ToString(value) + "\0");
                case TnefTags.TypeBinary:
                case TnefTags.TypeObject:
                    return (byte[])value;
                case 0x0002:
                    return Pad(BitConverter.GetBytes(Convert.ToInt16(value)));
                case 0x000B:
                    return Pad(BitConverter.GetBytes((short)(Convert.ToBoolean(value) ? 1 : 0)));
                case 0x0003:
                case 0x000A:
                    return BitConverter.GetBytes(Convert.ToInt32(value));
                case 0x0004:
                    return BitConverter.GetBytes(Convert.ToSingle(value));
                case 0x0005:
                    return BitConverter.GetBytes(Convert.ToDouble(value));
                case 0x0006:
                case 0x0014:
                    return BitConverter.GetBytes(Convert.ToInt64(value));
                case 0x0007:
                    return BitConverter.GetBytes(((DateTime)value).ToOADate());
                case 0x0040:
                    return BitConverter.GetBytes(((DateTime)value).ToFileTimeUtc());
                case 0x0048:
                    return ((Guid)value).ToByteArray();
                default:
                    throw new NotSupportedException("Cannot write MAPI property type 0x" + type.ToString("X4") + ".");
            }
        }

        private static byte[] Pad(byte[] twoBytes) => new[] { twoBytes[0], twoBytes[1], (byte)0, (byte)0 };

        internal void WriteTo(BinaryWriter writer)
        {
            writer.Write(Tag);
            if (IsNamed)
            {
                writer.Write(PropertySet.ToByteArray());
                if (Name == null)
                {
                    writer.Write(0);
                    writer.Write(NameId ?? 0);
                }
                else
                {
                    var name = Encoding.Unicode.GetBytes(Name + "\0");
                    writer.Write(1);
                    writer.Write(name.Length);
                    writer.Write(name);
                    writer.Write(new byte[(4 - name.Length % 4) % 4]);
                }
            }
            var multi = (Type & TnefTags.MultiValued) != 0;
            if (multi || IsVariable(Type))
            {
                writer.Write(Values.Count);
            }
            foreach (var value in Values)
            {
                if (IsVariable(Type))
                {
                    writer.Write(value.Length);
                    writer.Write(value);
                    writer.Write(new byte[(4 - value.Length % 4) % 4]);
                }
                else
                {
                    writer.Write(value);
                }
            }
        }
    }

    /// <summary>The MAPI properties of a MapiProperties or Attachment attribute.</summary>
    internal sealed class MapiPropertyList
    {
        internal List<MapiProperty> Properties { get; } = new List<MapiProperty>();

        internal MapiProperty Find(int id) => Properties.FirstOrDefault(p => !p.IsNamed && p.Id == id);

        internal void Set(MapiProperty property)
        {
            var index = Properties.FindIndex(p => !p.IsNamed && p.Id == property.Id);
            if (index < 0)
            {
                Properties.Add(property);
            }
            else
            {
                Properties[index] = property;
            }
        }

        internal void Remove(int id) => Properties.RemoveAll(p => !p.IsNamed && p.Id == id);

        internal static MapiPropertyList Parse(byte[] data)
        {
            var list = new MapiPropertyList();
            var reader = new BinaryReader(new MemoryStream(data, false));
            var count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                var property = new MapiProperty { Tag = reader.ReadInt32() };
                if (property.IsNamed)
                {
                    property.PropertySet = new Guid(reader.ReadBytes(16));
                    if (reader.ReadInt32() == 0)
                    {
                        property.NameId = reader.ReadInt32();
                    }
                    else
                    {
                        var length = reader.ReadInt32();
                        property.Name = Encoding.Unicode.GetString(reader.ReadBytes(length)).TrimEnd('\0');
                        reader.ReadBytes((4 - length % 4) % 4);
                    }
                }
                var variable = MapiProperty.IsVariable(property.Type);
                var values = (property.Type & TnefTags.MultiValued) != 0 || variable ? reader.ReadInt32() : 1;
                for (var v = 0; v < values; v++)
                {
                    if (variable)
                    {
                        var length = reader.ReadInt32();
                        property.Values.Add(reader.ReadBytes(length));
                        reader.ReadBytes((4 - length % 4) % 4);
                    }
                    else
                    {
                        property.Values.Add(reader.ReadBytes(MapiProperty.FixedWidth(property.Type)));
                    }
                }
                list.Properties.Add(property);
            }
            return list;
        }

        internal byte[] ToArray()
        {
            var output = new MemoryStream();
            var writer = new BinaryWriter(output);
            writer.Write(Properties.Count);
            foreach (var property in Properties)
            {
                property.WriteTo(writer);
            }
            writer.Flush();
            return output.ToArray();
        }
    }

    /// <summary>Compressed RTF ([MS-OXRTFCP]): read through MimeKit, written in its uncompressed ("MELA") form.</summary>
    internal static class CompressedRtf
    {
        internal static byte[] Decompress(byte[] compressed)
        {
            var output = new MemoryStream();
            using (var filtered = new MimeKit.IO.FilteredStream(new MemoryStream(compressed, false)))
            {
                filtered.Add(new MimeKit.Tnef.RtfCompressedToRtf());
                filtered.CopyTo(output);
            }
            return output.ToArray();
        }

        internal static byte[] Wrap(byte[] rtf)
        {
            var output = new MemoryStream();
            var writer = new BinaryWriter(output);
            writer.Write(rtf.Length + 12);
            writer.Write(rtf.Length);
            writer.Write(0x414C454D);
            writer.Write(0);
            writer.Write(rtf);
            writer.Flush();
            return output.ToArray();
        }
    }
}
