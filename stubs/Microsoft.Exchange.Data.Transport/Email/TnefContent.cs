// Part of the stand-in for the Exchange transport service's EmailMessage
// (Microsoft.Exchange.Data.Transport.Email). Internal: the body and attachments that a message
// carries inside its TNEF part (winmail.dat), read and rewritten in place.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Exchange.Data.ContentTypes.Tnef;

namespace Microsoft.Exchange.Data.Transport.Email
{
    internal sealed class TnefContent
    {
        private readonly MimeKit.MimePart _part;

        internal TnefContent(MimeKit.MimePart part)
        {
            _part = part;
        }

        internal TnefDocument Load()
        {
            var data = new MemoryStream();
            _part.Content?.DecodeTo(data);
            return TnefDocument.Load(data.ToArray());
        }

        internal void Save(TnefDocument document)
        {
            _part.Content = new MimeKit.MimeContent(new MemoryStream(document.Save()));
            if (_part.ContentTransferEncoding != MimeKit.ContentEncoding.Binary)
            {
                _part.ContentTransferEncoding = MimeKit.ContentEncoding.Base64;
            }
        }

        // ----- body -----

        /// <summary>The body property the message holds, richest first: compressed RTF, HTML, plain text.</summary>
        internal BodyFormat FindBodyFormat(out int tag)
        {
            var document = Load();
            var properties = document.MessageProperties;
            var rtf = properties?.Find(TnefTags.PropRtfCompressed);
            if (rtf != null && rtf.Values.Count > 0)
            {
                tag = rtf.Tag;
                return BodyFormat.Rtf;
            }
            var html = properties?.Find(TnefTags.PropBodyHtml);
            if (html != null && html.Values.Count > 0)
            {
                tag = html.Tag;
                return BodyFormat.Html;
            }
            var text = properties?.Find(TnefTags.PropBody);
            if (text != null && text.Values.Count > 0)
            {
                tag = text.Tag;
                return BodyFormat.Text;
            }
            if (document.Attributes.Any(a => a.Level == 1 && a.Tag == TnefTags.Body))
            {
                tag = TnefTags.Body;
                return BodyFormat.Text;
            }
            tag = 0;
            return BodyFormat.None;
        }

        /// <summary>The name of the charset the body bytes are handed out in.</summary>
        internal string CharsetOf(BodyFormat format, int tag)
        {
            if (format == BodyFormat.Rtf || (tag & 0xFFFF) == TnefTags.TypeUnicode)
            {
                return "utf-8";
            }
            return Load().Codepage.WebName;
        }

        internal byte[] ReadBody(BodyFormat format, int tag)
        {
            var document = Load();
            if (tag == TnefTags.Body)
            {
                var legacy = document.Attributes.First(a => a.Level == 1 && a.Tag == TnefTags.Body).Value;
                return TrimNull(legacy, 1);
            }
            var property = document.MessageProperties.Find((tag >> 16) & 0xFFFF);
            var value = property.Values[0];
            if (format == BodyFormat.Rtf)
            {
                return CompressedRtf.Decompress(value);
            }
            switch (property.Type)
            {
                case TnefTags.TypeUnicode:
                    return Encoding.UTF8.GetBytes(Encoding.Unicode.GetString(TrimNull(value, 2)));
                case TnefTags.TypeString8:
                    return TrimNull(value, 1);
                default:
                    return value;
            }
        }

        internal void WriteBody(BodyFormat format, int tag, byte[] bytes)
        {
            var document = Load();
            if (tag == TnefTags.Body)
            {
                var legacy = document.Attributes.First(a => a.Level == 1 && a.Tag == TnefTags.Body);
                legacy.Value = bytes.Concat(new byte[] { 0 }).ToArray();
                Save(document);
                return;
            }
            var type = tag & 0xFFFF;
            object value;
            if (format == BodyFormat.Rtf)
            {
                value = CompressedRtf.Wrap(bytes);
            }
            else if (type == TnefTags.TypeUnicode)
            {
                value = Encoding.UTF8.GetString(bytes);
            }
            else if (type == TnefTags.TypeString8)
            {
                value = document.Codepage.GetString(bytes);
            }
            else
            {
                value = bytes;
            }
            document.SetMessageProperty(MapiProperty.Create(tag, value, document.Codepage));
            Save(document);
        }

        private static byte[] TrimNull(byte[] value, int width)
        {
            var length = value.Length;
            while (length >= width && value.Skip(length - width).Take(width).All(b => b == 0))
            {
                length -= width;
            }
            return value.Take(length).ToArray();
        }

        // ----- attachments -----

        internal int AttachmentCount => Load().Attachments.Count;

        internal string MessageClass
        {
            get
            {
                var document = Load();
                var legacy = document.Attributes.FirstOrDefault(a => a.Level == 1 && a.Tag == TnefTags.MessageClass);
                if (legacy != null)
                {
                    return document.Codepage.GetString(legacy.Value).TrimEnd('\0');
                }
                return document.MessageProperties?.Find(TnefTags.PropMessageClass)?.GetString(document.Codepage);
            }
        }

        internal string GetFileName(int index)
        {
            var document = Load();
            var attachment = document.Attachments[index];
            var properties = PropertiesOf(attachment);
            var name = properties?.Find(TnefTags.PropAttachLongFilename) ?? properties?.Find(TnefTags.PropAttachFilename);
            if (name != null && name.Values.Count > 0)
            {
                return name.GetString(document.Codepage);
            }
            var title = attachment.FirstOrDefault(a => a.Tag == TnefTags.AttachTitle);
            return title == null ? null : document.Codepage.GetString(title.Value).TrimEnd('\0');
        }

        internal void SetFileName(int index, string fileName)
        {
            var document = Load();
            var attachment = document.Attachments[index];
            var title = attachment.FirstOrDefault(a => a.Tag == TnefTags.AttachTitle);
            if (title != null)
            {
                title.Value = document.Codepage.GetBytes(fileName + "\0");
            }
            var properties = attachment.FirstOrDefault(a => a.Tag == TnefTags.Attachment);
            if (properties != null)
            {
                var list = MapiPropertyList.Parse(properties.Value);
                foreach (var id in new[] { TnefTags.PropAttachLongFilename, TnefTags.PropAttachFilename })
                {
                    var old = list.Find(id);
                    if (old != null)
                    {
                        list.Set(MapiProperty.Create(old.Tag, fileName, document.Codepage));
                    }
                }
                properties.Value = list.ToArray();
            }
            Save(document);
        }

        internal int GetAttachMethod(int index)
        {
            var method = PropertiesOf(Load().Attachments[index])?.Find(TnefTags.PropAttachMethod);
            return method != null && method.Values.Count > 0 && method.Values[0].Length >= 4 ? BitConverter.ToInt32(method.Values[0], 0) : 1;
        }

        internal byte[] GetData(int index)
        {
            var attachment = Load().Attachments[index];
            var data = attachment.FirstOrDefault(a => a.Tag == TnefTags.AttachData);
            if (data != null)
            {
                return data.Value;
            }
            var property = PropertiesOf(attachment)?.Find(TnefTags.PropAttachDataBin);
            return property != null && property.Values.Count > 0 ? property.Values[0] : new byte[0];
        }

        internal void SetData(int index, byte[] bytes)
        {
            var document = Load();
            var attachment = document.Attachments[index];
            var data = attachment.FirstOrDefault(a => a.Tag == TnefTags.AttachData);
            if (data != null)
            {
                data.Value = bytes;
            }
            else
            {
                // Put the data before the attachment's property attribute, or at its end.
                var properties = attachment.FirstOrDefault(a => a.Tag == TnefTags.Attachment);
                var at = properties != null ? document.Attributes.IndexOf(properties) : document.Attributes.IndexOf(attachment.Last()) + 1;
                document.Attributes.Insert(at, new TnefAttribute(2, TnefTags.AttachData, bytes));
            }
            Save(document);
        }

        /// <summary>Appends a file attachment (render data, title, data, properties) and returns its index.</summary>
        internal int AddAttachment(string fileName, string contentType)
        {
            var document = Load();
            var codepage = document.Codepage;
            var renderData = new byte[14];
            BitConverter.GetBytes((ushort)1).CopyTo(renderData, 0);
            BitConverter.GetBytes(-1).CopyTo(renderData, 2);
            document.Attributes.Add(new TnefAttribute(2, TnefTags.AttachRenderData, renderData));
            document.Attributes.Add(new TnefAttribute(2, TnefTags.AttachTitle, codepage.GetBytes(fileName + "\0")));
            document.Attributes.Add(new TnefAttribute(2, TnefTags.AttachData, new byte[0]));
            var properties = new MapiPropertyList();
            properties.Set(MapiProperty.Create((TnefTags.PropAttachMethod << 16) | 0x0003, 1, codepage));
            properties.Set(MapiProperty.Create((TnefTags.PropAttachLongFilename << 16) | TnefTags.TypeString8, fileName, codepage));
            properties.Set(MapiProperty.Create((TnefTags.PropAttachFilename << 16) | TnefTags.TypeString8, fileName, codepage));
            properties.Set(MapiProperty.Create((TnefTags.PropAttachExtension << 16) | TnefTags.TypeString8, Path.GetExtension(fileName) ?? string.Empty, codepage));
            properties.Set(MapiProperty.Create((TnefTags.PropAttachMimeTag << 16) | TnefTags.TypeString8, contentType, codepage));
            document.Attributes.Add(new TnefAttribute(2, TnefTags.Attachment, properties.ToArray()));
            Save(document);
            return document.Attachments.Count - 1;
        }

        private static MapiPropertyList PropertiesOf(List<TnefAttribute> attachment)
        {
            var properties = attachment.FirstOrDefault(a => a.Tag == TnefTags.Attachment);
            return properties == null ? null : MapiPropertyList.Parse(properties.Value);
        }
    }
}
