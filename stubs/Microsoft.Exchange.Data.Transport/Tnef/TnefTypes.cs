// Stand-in for the TNEF enumerations and property tag of the Exchange transport service
// (Microsoft.Exchange.Data.ContentTypes.Tnef in Microsoft.Exchange.Data.Transport.dll). The
// attribute tag values are those of the TNEF format ([MS-OXTNEF]); the reader reports any of them.
namespace Microsoft.Exchange.Data.ContentTypes.Tnef
{
    public enum TnefAttributeTag
    {
        Owner = 0x00060000,
        SentFor = 0x00060001,
        Delegate = 0x00060002,
        OriginalMessageClass = 0x00070006,
        DateStart = 0x00030006,
        DateEnd = 0x00030007,
        AidOwner = 0x00050008,
        RequestResponse = 0x00040009,
        From = 0x00008000,
        Subject = 0x00018004,
        DateSent = 0x00038005,
        DateReceived = 0x00038006,
        MessageStatus = 0x00068007,
        MessageClass = 0x00078008,
        MessageId = 0x00018009,
        ParentId = 0x0001800A,
        ConversationId = 0x0001800B,
        Body = 0x0002800C,
        Priority = 0x0004800D,
        AttachData = 0x0006800F,
        AttachTitle = 0x00018010,
        AttachMetaFile = 0x00068011,
        AttachCreateDate = 0x00038012,
        AttachModifyDate = 0x00038013,
        DateModified = 0x00038020,
        AttachTransportFilename = 0x00069001,
        AttachRenderData = 0x00069002,
        MapiProperties = 0x00069003,
        RecipientTable = 0x00069004,
        Attachment = 0x00069005,
        TnefVersion = 0x00089006,
        OemCodepage = 0x00069007
    }

    public enum TnefAttributeLevel
    {
        Message = 1,
        Attachment = 2
    }

    public enum TnefComplianceMode
    {
        Loose = 0
    }

    [System.Flags]
    public enum TnefWriterFlags
    {
        /// <summary>Do not write the TNEF version and OEM code page attributes on start (the caller copies them).</summary>
        NoStandardAttributes = 1
    }

    public enum TnefPropertyId : short
    {
        AttachFilename = 0x3704,
        AttachContentId = 0x3712
    }

    public enum TnefPropertyType : short
    {
        String8 = 0x001E
    }

    /// <summary>A MAPI property tag: the property id in the high 16 bits, its type in the low 16.</summary>
    public struct TnefPropertyTag
    {
        public TnefPropertyTag(int tag)
        {
            ToInt32 = tag;
        }

        public TnefPropertyTag(TnefPropertyId id, TnefPropertyType type)
        {
            ToInt32 = ((ushort)id << 16) | (ushort)type;
        }

        public TnefPropertyId Id => (TnefPropertyId)(short)(ToInt32 >> 16);

        internal int ToInt32 { get; }

        internal int Type => ToInt32 & 0xFFFF;

        internal bool IsNamed => ((ToInt32 >> 16) & 0xFFFF) >= 0x8000;

        public override string ToString() => "0x" + ToInt32.ToString("X8");
    }
}
