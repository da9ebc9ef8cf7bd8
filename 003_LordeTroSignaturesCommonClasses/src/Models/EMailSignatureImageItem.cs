namespace LordeTro.Signatures.Common.Models
{
    /// <summary>
    /// An image copied into a signature folder: where it came from, the reference written into the
    /// HTML, the VML shape title and the file name listed in filelist.xml.
    /// </summary>
    public class EMailSignatureImageItem
    {
        public EMailSignatureImageItem(string emailSignatureImageItemOldUri, string emailSignatureImageItemNewUri,
            string emailSignatureImageItemNewTitle, string emailSignatureImageItemNewFileName)
        {
            EmailSignatureImageItemOldUri = emailSignatureImageItemOldUri;
            EmailSignatureImageItemNewUri = emailSignatureImageItemNewUri;
            EmailSignatureImageItemNewTitle = emailSignatureImageItemNewTitle;
            EmailSignatureImageItemNewFileName = emailSignatureImageItemNewFileName;
        }

        public string EmailSignatureImageItemOldUri { get; private set; }
        public string EmailSignatureImageItemNewUri { get; private set; }
        public string EmailSignatureImageItemNewTitle { get; private set; }
        public string EmailSignatureImageItemNewFileName { get; private set; }
    }
}
