/*
 * Marks a run of RTF text, stored trimmed by RtfObject.
 */
namespace LordeTro.XtraBanner.Agent.Classes
{
    public class RtfText : RtfObject
    {
        public RtfText(string text): base(text)
        { }
    }
}
