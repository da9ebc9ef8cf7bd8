/*
 * Converts Exchange transport email bodies between plain text, RTF and HTML, and pulls embedded
 * content out of messages. ConvertToHtml rewrites a Text or Rtf body in place as HTML, and
 * ConvertFromHtml turns that HTML back into the body's declared format, calling ConvertHtmlToRtf
 * for Rtf. ConvertHtmlToRtf repoints image sources using XtraBannerAgent.ImagePaths before passing
 * the markup to the shared SautinSoft converter. Both conversions log content before and after
 * through GlobalFunctions and return false instead of throwing. The second region parses RTF
 * bodies with RtfReader to save embedded Package objects, copies regular attachments to disk, and
 * uses ReadFully to drain streams.
 */
namespace LordeTro.XtraBanner.Agent.Classes {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using LordeTro.Shared.Infrastructure;

    using Microsoft.Exchange.Data.TextConverters;
    using Microsoft.Exchange.Data.Transport.Email;

    using SautinSoft;

    using LordeTro.Shared.Infrastructure.HtmlParser;

internal static class MessageConverter 
{
    #region Conversion HTML To RTF

        /// <summary>
        /// A single converter is built when the type is initialised, using the serial from
        /// application settings. Every ConvertHtmlToRtf call shares it, so concurrent calls use the
        /// same object. It keeps alignment, images, linked CSS and nested tables, and it emits ANSI
        /// RTF.
        /// </summary>
        private static readonly SautinSoft.HtmlToRtf HtmlToRtfConvertor =
            new SautinSoft.HtmlToRtf()
            {
                Serial = Properties.Settings.Default.SautinSerial,
                PreserveAlignment = true,
                PreserveImages = true,
                PreserveHttpCss = true,
                InputFormat = SautinSoft.HtmlToRtf.eInputFormat.HTML,
                OutputFormat = SautinSoft.HtmlToRtf.eOutputFormat.ANSI,
                PreserveNestedTables = true,
                TableAutoFit = true,
                PreserveTables = true
            };

        /// <summary>
        /// Rewrites the body as HTML in place. A Text body goes through TextToHtml in the message's
        /// own encoding. An Rtf body goes through RtfToHtml with de-encapsulation on, so RTF that
        /// wraps HTML yields the inner HTML. Any other format, including HTML, is left untouched,
        /// but Html is still logged as the result and true is returned.
        /// </summary>
        internal static bool ConvertToHtml(EmailMessage message)
        {
            try
            {
                GlobalFunctions.WriteToLogFileDebug("ConvertToHtml", message.Subject, "Handle Text/Rtf formats by converting it to html.");
                // The encoding is read before the streams are opened because TextToHtml needs it
                // to decode the original bytes.
                var inputEncoding = message.GetMessageEncoding();
                var newBodyFormat = BodyFormat.None;
                GlobalFunctions.WriteToLogFileDebug("ConvertToHtml", message.Subject, $"Message Before Convestion: {Environment.NewLine}{message.GetMessageContent()}");

                if (message.Body.BodyFormat == BodyFormat.Text)
                {
                    var converter = new TextToHtml()
                        {
                            InputEncoding = inputEncoding,
                            HeaderFooterFormat = HeaderFooterFormat.Html
                        };
                    // The converter reads the old body from one stream and writes the new body to
                    // the other. Nesting keeps the read stream open until writing has finished.
                    using (var readStream = message.Body.GetContentReadStream())
                    {
                        using (var writeStream = message.Body.GetContentWriteStream())
                        {
                            converter.Convert(readStream, writeStream);
                        }
                    }
                }
                else if (message.Body.BodyFormat == BodyFormat.Rtf)
                {
                    var converter = new RtfToHtml
                    {
                        HeaderFooterFormat = HeaderFooterFormat.Html,
                        EnableHtmlDeencapsulation = true,
                        NormalizeHtml = true
                    };
                    using (var readStream = message.Body.GetContentReadStream())
                    {
                        using (var writeStream = message.Body.GetContentWriteStream())
                        {
                            converter.Convert(readStream, writeStream);
                        }
                    }
                }
                newBodyFormat = BodyFormat.Html;
                GlobalFunctions.WriteToLogFileDebug("ConvertToHtml", message.Subject, $"Message converted to: {newBodyFormat.ToString()}");
                GlobalFunctions.WriteToLogFileDebug("ConvertToHtml", message.Subject, $"Message After Convestion: {Environment.NewLine}{message.GetMessageContent()}");

                return true;
            }
            catch (Exception ex)
            {
                // The exception is logged with the subject and swallowed, so callers see only a
                // false result.
                Logger.Instance.WriteException(ex, "ConvertToHtml [" + message.Subject + "]");
                return false;
            }
        }

        /// <summary>
        /// Reads the body as HTML but takes the target format from BodyFormat, so it acts on bodies
        /// whose content is HTML while their declared format is still Text or Rtf. Text goes
        /// through HtmlToText. For Rtf, ConvertHtmlToRtf produces a string, and that string is then
        /// written into the body. Other formats are left unchanged.
        /// </summary>
        internal static bool ConvertFromHtml(EmailMessage message)
        {
            try
            {
                GlobalFunctions.WriteToLogFileDebug("ConvertFromHtml", message.Subject, "Handle Text/Rtf formats by converting it to from html.");
                var newBodyFormat = BodyFormat.None;
                var inputEncoding = message.GetMessageEncoding();
                GlobalFunctions.WriteToLogFileDebug("ConvertFromHtml", message.Subject, $"Message Before Convestion: {Environment.NewLine}{message.GetMessageContent()}");

                if (message.Body.BodyFormat == BodyFormat.Text)
                {
                    GlobalFunctions.WriteToLogFileDebug("ConvertFromHtml", message.Subject, "Convert Html to Text");
                    var converter = new HtmlToText
                    {
                        InputEncoding = inputEncoding,
                        HeaderFooterFormat = HeaderFooterFormat.Text
                    };

                    using (var readStream = message.Body.GetContentReadStream())
                    {
                        using (var writeStream = message.Body.GetContentWriteStream())
                        {
                            converter.Convert(readStream, writeStream);
                        }
                    }
                }
                else if (message.Body.BodyFormat == BodyFormat.Rtf)
                {
                    GlobalFunctions.WriteToLogFileDebug("ConvertFromHtml", message.Subject, "Convert Html to Rtf");
                    // The RTF is built as a complete string from the message content before the
                    // write stream below is opened, so nothing is read from the body while it is
                    // being written.
                    var output = ConvertHtmlToRtf(message);
                    GlobalFunctions.WriteToLogFileDebug("ConvertFromHtml", message.Subject, $"Content: {Environment.NewLine}{output}");

                    // Here TextToText only passes through the RTF string that was already
                    // produced; it does not convert any markup.
                    var converter = new TextToText()
                    {
                        InputEncoding = inputEncoding
                    };

                    using (var writeStream = message.Body.GetContentWriteStream())
                    {
                        using (TextReader reader = new StringReader(output))
                        {
                            converter.Convert(reader, writeStream);
                            reader.Close();
                        }

                        writeStream.Close();
                    }
                }

                // BodyFormat is read again only for the log line, because the method itself never
                // changes the declared format.
                newBodyFormat = message.Body.BodyFormat;
                GlobalFunctions.WriteToLogFileDebug("ConvertFromHtml", message.Subject, $"Message converted to: {newBodyFormat.ToString()}");
                GlobalFunctions.WriteToLogFileDebug("ConvertFromHtml", message.Subject, $"Message After Convestion: {Environment.NewLine}{message.GetMessageContent()}");
            
                return true;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "ConvertFromHtml [" + message.Subject + "]");
                return false;
            }
        }

        /// <summary>
        /// Builds an RTF string from the message content. Each img src is split on '-' and its
        /// second piece is looked up in XtraBannerAgent.ImagePaths. For example, "cid:logo-abc"
        /// gives the key "abc", and "a-b-c" gives "b". Sources with no dash, or with no entry in
        /// the dictionary, are logged and skipped. An empty result is logged as an error and still
        /// returned.
        /// </summary>
        internal static string ConvertHtmlToRtf(EmailMessage emailMessage)
        {
            GlobalFunctions.WriteToLogFileDebug("ConvertHtmlToRtf", emailMessage.Subject, "Mail type is RTF. Replacing CID images to file path");
            var mailContent = emailMessage.GetMessageContent();
            HtmlTag htmlTag = null;
            HtmlParser htmlParser = new HtmlParser(mailContent);
            // The parser holds the original string, so replacing text in mailContent inside the
            // loop does not change what the parser scans.
            while(htmlParser.ParseNext("img", out htmlTag, true)) 
            {
                string imageLocation;
                if ((htmlTag != null) && htmlTag.Attributes.TryGetValue("src", out imageLocation) && !string.IsNullOrEmpty(imageLocation))
                {
                    var imageNameParts = imageLocation.Split('-');
                    if (imageNameParts.Count() < 2) 
                    {
                        GlobalFunctions.WriteToLogFileDebug("ConvertHtmlToRtf", emailMessage.Subject, $"Image location {imageLocation} could not be splited");
                        continue;
                    }

                    string newImageLocation;
                    if (!XtraBannerAgent.ImagePaths.TryGetValue($"{imageNameParts[1]}", out newImageLocation)) 
                    {
                        GlobalFunctions.WriteToLogFileDebug("ConvertHtmlToRtf", emailMessage.Subject, $"Could not find {imageNameParts[1]} in dictionary");
                        continue;
                    }

                    GlobalFunctions.WriteToLogFileDebug("ConvertHtmlToRtf", emailMessage.Subject, $"Replacing image path from {imageLocation} to {newImageLocation}");
                    // Replace rewrites every occurrence of the whole src. A later tag with the
                    // same src then finds no match, which leaves the content unchanged.
                    mailContent = mailContent.Replace(imageLocation, newImageLocation);
                }
            }

            // The list is passed empty, so no images reach the converter through it.
            var templates = new List<SautinSoft.HtmlToRtf.SautinImage>();
            GlobalFunctions.WriteToLogFileDebug("ConvertHtmlToRtf", emailMessage.Subject, "Converting HTML content to RTF");
            mailContent = HtmlToRtfConvertor.ConvertString(mailContent, templates);

            if (string.IsNullOrEmpty(mailContent))
            {
                GlobalFunctions.WriteToLogFileDebug("ConvertHtmlToRtf", emailMessage.Subject, "Failed to convert mail content to RTF", EventSeverity.Error);
            }
            else
            {
                GlobalFunctions.WriteToLogFileDebug("ConvertHtmlToRtf", emailMessage.Subject, $"Mail content has been converted from HTML to RTF");
            }

            return mailContent;
        }
#endregion

        #region RE&CONDITIONER
        /// <summary>
        /// Reads the body as RTF tokens and looks for an object group whose objclass text is
        /// Package. The hex objdata is turned into bytes, unwrapped by ExtractObjectData and parsed
        /// by PackagedObject.Extract, and the payload is written to a file named after its display
        /// name. That name is relative, so the file goes to the current directory and replaces any
        /// existing file there. The helpers advance the shared enumerator, so tokens consumed by a
        /// failed search are not revisited by the outer loop.
        /// </summary>
        public static void ExtractPackageObjects(EmailMessage message)
        {
            using (var sr = new StreamReader(message.Body.GetContentReadStream()))
            {
                var reader = new RtfReader(sr);
                var textNodes = reader.Read();
                IEnumerator<RtfObject> enumerator = textNodes.GetEnumerator();
                while (enumerator.MoveNext()) {
                    if (enumerator.Current.Text == "object" && RtfReader.MoveToNextControlWord(enumerator, "objclass")) {
                        if (RtfReader.GetNextText(enumerator) == "Package") {
                            if (RtfReader.MoveToNextControlWord(enumerator, "objdata")) {
                                var objectDataHex = RtfReader.GetNextTextAsByteArray(enumerator);
                                using (var objectDataBytes = new MemoryStream()) {
                                    RtfReader.ExtractObjectData(new MemoryStream(objectDataHex), objectDataBytes);

                                    // The stream is rewound so Extract reads from the start of the
                                    // bytes just written, not from where writing stopped.
                                    objectDataBytes.Position = 0;

                                    // got the description embedded in the object data...
                                    var po = PackagedObject.Extract(objectDataBytes);
                                    File.WriteAllBytes(ToFileName(po.DisplayName), po.Data);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces each character that is invalid in a file name with '_', one for one, so the
        /// length is kept. For example, "a/b:c" becomes "a_b_c" on Windows. A null name makes
        /// Select throw.
        /// </summary>
        private static string ToFileName(string name)
        {
            var invalidChars = Path.GetInvalidFileNameChars();
            return new string(name.Select(c => invalidChars.Contains(c) ? '_' : c).ToArray());
        }

        /// <summary>
        /// Decodes each attachment in turn into a string, reading its stream to the end in the
        /// message's encoding.
        /// </summary>
        internal static void GetAttachment(EmailMessage message)
        {
            foreach (var attachment in message.Attachments)
            {
                string attchmentContent;
                using (var sr = new StreamReader(attachment.GetContentReadStream(), message.GetMessageEncoding()))
                {
                    attchmentContent = sr.ReadToEnd();
                    sr.Close();
                }
            }            
        }

        /// <summary>
        /// Reads a stream to its end into an array exactly as long as the data. It starts with
        /// initialLength bytes (32768 if initialLength is below 1). It doubles the buffer whenever
        /// the buffer fills and a probe byte shows that more data remains. For example, with
        /// initialLength 4 and 6 bytes of data, 4 bytes are read, the probe returns the fifth, and
        /// the buffer grows to 8 with 5 filled. The next read returns 1 byte, the following read
        /// returns 0, and a 6-byte copy is returned.
        /// </summary>
        public static byte[] ReadFully(Stream stream, int initialLength)
    {
        // If we've been passed an unhelpful initial length, just
        // use 32K.
        if (initialLength < 1)
        {
            initialLength = 32768;
        }

        byte[] buffer = new byte[initialLength];
        int read = 0;

        int chunk;
        while ((chunk = stream.Read(buffer, read, buffer.Length - read)) > 0)
        {
            read += chunk;

            // If we've reached the end of our buffer, check to see if there's
            // any more information
            if (read == buffer.Length)
            {
                // Probing one byte tells a full buffer apart from the end of the stream without
                // knowing the length.
                int nextByte = stream.ReadByte();

                // End of stream? If so, we're done
                if (nextByte == -1)
                {
                    // When the data fills the buffer exactly, the buffer itself is returned
                    // without a shrinking copy.
                    return buffer;
                }

                // Nope. Resize the buffer, put in the byte we've just
                // read, and continue
                byte[] newBuffer = new byte[buffer.Length * 2];
                Array.Copy(buffer, newBuffer, buffer.Length);
                newBuffer[read] = (byte)nextByte;
                buffer = newBuffer;
                read++;
            }
        }
        // Buffer is now too big. Shrink it.
        byte[] ret = new byte[read];
        Array.Copy(buffer, ret, read);
        return ret;
    } 

    /// <summary>
    /// Walks the attachments from last to first. Each regular attachment with a file name is
    /// written to a file in a fixed archive folder, named from the subject and the attachment name
    /// with invalid characters replaced. PDFs smaller than 20480 bytes, recognised by a
    /// case-insensitive .pdf ending, are also gathered into a local list.
    /// </summary>
    public static void GetAttachment2(EmailMessage message)
        {
        ArrayList smallPdfAttachments = new ArrayList();
            for (int i = message.Attachments.Count - 1; i >= 0; i--)
            {
                Attachment attachment = message.Attachments[i];
                if ((attachment.AttachmentType == AttachmentType.Regular) & (attachment.FileName != null))
                {
                    FileStream StreamWriter = File.Create(Path.Combine("C:\\temp\\archive\\attachments\\", ToFileName(message.Subject + "-" + attachment.FileName)));
                    Stream pdfContent = attachment.GetContentReadStream();
                    // The stream's Length is used as the starting buffer size, so a stream that
                    // reports its exact length is read into one buffer with no resize.
                    byte[] pdf = ReadFully(pdfContent, (int)pdfContent.Length);
                    StreamWriter.Write(pdf, 0, pdf.Length);
                    StreamWriter.Close();
                    pdf = null;

                    // This check guards the Substring below, which would throw on names shorter
                    // than four characters.
                    if (attachment.FileName.Length >= 4)
                    {
                        // The non-short-circuit & evaluates both conditions every time.
                        if (((attachment.FileName.Substring(attachment.FileName.Length - 4, 4).ToLower() == ".pdf") & (pdfContent.Length < 1024 * 20)))
                        {
                            smallPdfAttachments.Add(attachment);
                        }
                    }

                    pdfContent.Close();
                    pdfContent = null;
                }
                attachment = null;
            }
        }

        #endregion
    }
}
