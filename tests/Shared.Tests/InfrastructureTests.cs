using System;
using System.IO;
using System.Text;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Helpers;
using LordeTro.Shared.Infrastructure.HtmlParser;
using Xunit;

namespace Shared.Tests
{
    public class InfrastructureTests
    {
        [Fact]
        public void Logger_WritesAtOrAboveMinimumSeverity_AndEventViewerToFile()
        {
            var logger = Logger.Instance;
            logger.LogDir = Path.Combine(Path.GetTempPath(), "LoggerTest" + Guid.NewGuid().ToString("N"));
            logger.LogFile = "_Test";
            logger.UniqueLogFilePerDay = true;
            logger.MinimumSeverity = EventSeverity.Warning;

            logger.WriteToLogFile("dropped", EventSeverity.Information);
            logger.WriteException(new InvalidOperationException("boom", new ArgumentException("inner")), "Caller:");
            logger.WriteToEventViewer("to the event log", EventSeverity.Information, 7);

            Assert.EndsWith("_Test_" + DateTime.Now.ToString("yyyyMMdd") + ".log", logger.LogFilePath);
            var text = File.ReadAllText(logger.LogFilePath);
            Assert.DoesNotContain("dropped", text);
            Assert.Contains("Caller: System.InvalidOperationException: boom System.ArgumentException: inner", text);
            Assert.Contains("[EventLog Application/", text);
            Assert.Contains(", 7] to the event log", text);
        }

        [Fact]
        public void Validators_AcceptAndReject()
        {
            Assert.True(General.ValidateEmail("john.doe@mail.example.com"));
            Assert.False(General.ValidateEmail("john doe@example"));
            Assert.True(General.ValidateFqdn("mail.example.com"));
            Assert.False(General.ValidateFqdn("-bad.example.com"));
            Assert.True(General.ValidateIpAddress("10.1.2.3"));
            Assert.False(General.ValidateIpAddress("not-an-ip"));
            Assert.True(General.ValidatePort("65535"));
            Assert.False(General.ValidatePort("0"));
            Assert.False(General.ValidatePort("65536"));
        }

        [Fact]
        public void GZip_RoundTrips()
        {
            var raw = Encoding.UTF8.GetBytes(new string('x', 5000) + "end");
            var packed = General.GZipCompress(raw);
            Assert.True(packed.Length < raw.Length);
            Assert.Equal(raw, General.GZipDecompress(packed));
        }

        [Fact]
        public void WildcardToRegex_MatchesWholeNameOnly()
        {
            var regex = new System.Text.RegularExpressions.Regex(General.WildcardToRegex("*.t?t"));
            Assert.Matches(regex, "notes.txt");
            Assert.DoesNotMatch(regex, "notes.txt.bak");
            Assert.DoesNotMatch(regex, "notes_txt");
        }

        [Fact]
        public void HtmlParser_FindsTagsWithAttributes_AndSkipsComments()
        {
            var html = "<p>x</p><!-- <img src=\"hidden.png\"> --><IMG Src='a.png' alt=logo /><img src=\"b.png\">";
            var parser = new HtmlParser(html);
            HtmlTag tag;

            Assert.True(parser.ParseNext("img", out tag));
            Assert.Equal("a.png", tag.Attributes["src"]);
            Assert.Equal("logo", tag.Attributes["alt"]);
            Assert.Equal("<IMG Src='a.png' alt=logo />", tag.StringValue);
            Assert.True(parser.ParseNext("img", out tag));
            Assert.Equal("b.png", tag.Attributes["src"]);
            Assert.False(parser.ParseNext("img", out tag));

            parser.Reset(html);
            Assert.True(parser.ParseNext("img", out tag, skipComments: false));
            Assert.Equal("hidden.png", tag.Attributes["src"]);
        }
    }
}
