/*
 * Base for RTF pieces: requires non-null text and stores it with surrounding whitespace trimmed.
 */
using System;

namespace LordeTro.XtraBanner.Agent.Classes
{
    public class RtfObject
    {
        public RtfObject(string text)
        {
            if (text == null)
                throw new ArgumentNullException("text");
            Text = text.Trim();
        }

        public string Text { get; private set; }
    }
}
