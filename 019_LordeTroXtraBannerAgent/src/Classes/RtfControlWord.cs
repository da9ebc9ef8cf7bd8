/*
 * Marks an RTF control word, stored as trimmed text by RtfObject.
 */
namespace LordeTro.XtraBanner.Agent.Classes
{
    public class RtfControlWord: RtfObject
    {
        public RtfControlWord(string name): base(name)
        { }
    }
}
