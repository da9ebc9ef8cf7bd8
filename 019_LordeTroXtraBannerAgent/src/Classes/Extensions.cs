/*
 * Extension methods that inspect an Exchange transport MailItem or EmailMessage and classify it
 * for the agent: effective sender, message type, reply kind, body format, charset encoding and
 * decoded body text. The classifiers log their result at information level and fall back to a
 * default (email message, new message, HTML) when nothing matches. GetMessageContent relies on
 * GetMessageEncoding, and either an unknown charset or an unreadable body stream makes it return
 * null, so callers must expect null. The only state the methods share is the logger.
 */
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Email;
using System;
using System.IO;
using System.Linq;
using System.Text;
using LordeTro.Shared.Infrastructure;
using LordeTro.Signatures.Common;
using LordeTro.XtraBanner.Common;

namespace LordeTro.XtraBanner.Agent.Classes {
    internal static class Extensions {
        /// <summary>
        /// A null item yields a default RoutingAddress rather than throwing.
        /// </summary>
        internal static RoutingAddress Sender(this MailItem mailItem) {
            if (mailItem == null) {
                return new RoutingAddress();
            }
            // "<>" is the SMTP null reverse path used by bounces; in that case the header Sender's
            // SMTP address is preferred, otherwise the "<>" envelope address is returned
            // unchanged.
            if (mailItem.FromAddress.ToString() == "<>") {
                if (mailItem.Message != null && mailItem.Message.Sender != null && !string.IsNullOrEmpty(mailItem.Message.Sender.SmtpAddress)) {
                    return new RoutingAddress(mailItem.Message.Sender.SmtpAddress);
                }
                else {
                    return mailItem.FromAddress;
                }
            }
            else {
                return mailItem.FromAddress;
            }
        }
        internal static EMessageType GetMessageType(this EmailMessage message) {
            EMessageType messageType = EMessageType.EmailMessage;
            // Order decides the result: an IPM.Note is always an email message, while any other
            // class with an embedded IPM.Task attachment becomes a task request before the meeting
            // check runs. For example, IPM.Appointment carrying an embedded task is reported as
            // TaskRequest.
            if (message.MapiMessageClass == "IPM.Note") {
                    messageType = EMessageType.EmailMessage;
            } else if (message.Attachments.Any(x => x.EmbeddedMessage != null && x.EmbeddedMessage.MapiMessageClass == "IPM.Task")) {
                messageType = EMessageType.TaskRequest;
            } else if (message.MapiMessageClass == "IPM.Schedule.Meeting.Request" || message.MapiMessageClass == "IPM.Appointment") {
                messageType = EMessageType.Appointment;
            } else {
                // Unmatched classes keep the EmailMessage default, so a warning is logged and then
                // the normal information entry as well.
                Logger.Instance.WriteToLogFile(string.Format("Mail Item message type could not be detected. treating as: {0}", messageType.GetEnumDescription()), EventSeverity.Warning);
            }            
            Logger.Instance.WriteToLogFile(string.Format("Mail Item detected as message type: {0}", messageType.GetEnumDescription()), EventSeverity.Information);
            return messageType;
        }

        internal static EResponseType GetResponseType(this EmailMessage message) {
            // Only the root MIME part's In-Reply-To header marks a reply, so a message without it
            // counts as new whatever its subject says.
            bool isReply = (message.MimeDocument.RootPart.Headers.FindFirst(Microsoft.Exchange.Data.Mime.HeaderId.InReplyTo) != null);
            EResponseType messageResponseType = EResponseType.NewMessage;
            if (isReply) {
                // The lowercased prefix check matches "FW:" and "Fw:", but "Fwd:" does not match
                // and yields SimpleReply.
                if (message.Subject.ToLower().StartsWith("fw:")) {
                    messageResponseType = EResponseType.ForwardedReply;
                } else {
                    messageResponseType = EResponseType.SimpleReply;
                }
            }
            else {
                messageResponseType = EResponseType.NewMessage;
            }            
            Logger.Instance.WriteToLogFile(string.Format("Mail Item detected as response type: {0}", messageResponseType.GetEnumDescription()), EventSeverity.Information);
            return messageResponseType;
        }

        internal static EMessageFormat GetMessageFormat(this EmailMessage message) {
            EMessageFormat messageFormat = EMessageFormat.Html;
            // Any other BodyFormat value keeps the Html default and logs a warning.
            if (message.Body.BodyFormat == BodyFormat.Html)     {
                messageFormat = EMessageFormat.Html;
            } else if (message.Body.BodyFormat == BodyFormat.Rtf)    {
                messageFormat = EMessageFormat.Rtf;
            } else if (message.Body.BodyFormat == BodyFormat.Text)  {            
                messageFormat = EMessageFormat.Text;
            } else {
                Logger.Instance.WriteToLogFile(string.Format("Mail Item message format could not be detected. treating as: {0}", messageFormat.GetEnumDescription()), EventSeverity.Warning);
            }
            Logger.Instance.WriteToLogFile(string.Format("Mail Item detected as message format: {0}", messageFormat.GetEnumDescription()), EventSeverity.Information);
            return messageFormat;
        }        
        internal static Encoding GetMessageEncoding(this EmailMessage message) {
            string strCharset = message.Body.CharsetName;
            Encoding encoding;
            // A missing charset name, or one the Exchange Charset table cannot map, gives null so
            // that content decoding is skipped.
            if (strCharset == null || !Microsoft.Exchange.Data.Globalization.Charset.TryGetEncoding(strCharset, out encoding)) {
                GlobalFunctions.WriteToLogFileDebug("GetMessageEncoding", message.Subject, "message is missing or contains invalid CharSet, skip processing.");
                return null;
            }
            return encoding;
        }
        internal static string GetMessageContent(this EmailMessage message) {
            Body body = message.Body;
            Stream stream;
            Encoding encoding = GetMessageEncoding(message);

            // The first stream only tests whether the body can be read. It is disposed on failure
            // even if one was returned.
            if (!body.TryGetContentReadStream(out stream) || encoding == null) {
                GlobalFunctions.WriteToLogFileDebug("GetMessageContent", message.Subject, "message body cannot be decoded, skip processing.");
                if (stream != null) {
                    stream.Dispose();
                }
                return null;
            }
            // The test stream is released and a fresh content stream is read to the end with the
            // resolved encoding; the using block disposes the reader.
            stream.Dispose();
            string strMessageBody;
            using (StreamReader reader = new StreamReader(message.Body.GetContentReadStream(), encoding))
            {
                strMessageBody = reader.ReadToEnd();
                reader.Close();
            }
            return strMessageBody;
        }
    }
}
