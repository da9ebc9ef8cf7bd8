// Stand-in for the commercial SautinSoft HTML-to-RTF converter (class SautinSoft.HtmlToRtf in
// SautinSoft.HtmlToRtf.dll), with the members parts 011 and 019 call. It converts the HTML it is
// given for real (see RtfRenderer and TextRenderer). Output formats: RTF writes non-ASCII text as
// \uN escapes (with an ANSI fallback), ANSI writes it in the ANSI code page (\'hh escapes) where
// it fits, PlainText writes plain text. Serial is the licence serial the real product asks for;
// the callers take it from their own settings, and the stand-in only keeps it.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SautinSoft
{
    public class HtmlToRtf
    {
        public enum eInputFormat
        {
            HTML
        }

        public enum eOutputFormat
        {
            RTF,
            ANSI,
            PlainText
        }

        /// <summary>An image the real converter can hand back to the caller; the callers pass an empty list and never read it.</summary>
        public class SautinImage
        {
        }

        public string Serial { get; set; }

        /// <summary>The folder (or file: URI) that relative image paths are read from.</summary>
        public string BaseURL { get; set; }

        public eInputFormat InputFormat { get; set; } = eInputFormat.HTML;

        public eOutputFormat OutputFormat { get; set; } = eOutputFormat.RTF;

        public bool PreserveAlignment { get; set; } = true;

        public bool PreserveImages { get; set; } = true;

        public bool PreserveHttpCss { get; set; } = true;

        public bool PreserveTables { get; set; } = true;

        /// <summary>Kept as set; a table inside a table cell is always written as tab-separated lines.</summary>
        public bool PreserveNestedTables { get; set; } = true;

        public bool TableAutoFit { get; set; }

        public string ConvertString(string htmlString)
        {
            if (string.IsNullOrEmpty(htmlString))
            {
                return string.Empty;
            }
            var root = HtmlDom.Parse(htmlString);
            if (OutputFormat == eOutputFormat.PlainText)
            {
                return new TextRenderer().Render(root);
            }
            return new RtfRenderer(this, OutputFormat == eOutputFormat.ANSI).Render(root);
        }

        /// <summary>Converts as ConvertString; images are embedded in the RTF, so the list is left as it is.</summary>
        public string ConvertString(string htmlString, List<SautinImage> imageList) => ConvertString(htmlString);

        /// <summary>Writes the converted document to the file (RTF in ASCII, plain text in UTF-8).</summary>
        public void ConvertStringToFile(string htmlString, string outputFile)
        {
            var output = ConvertString(htmlString);
            File.WriteAllText(outputFile, output, OutputFormat == eOutputFormat.PlainText ? Encoding.UTF8 : Encoding.ASCII);
        }
    }
}
