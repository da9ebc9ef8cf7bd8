// Stand-in for the Microsoft.Exchange.Data.Transport.Smtp namespace of the Exchange transport
// service. The agent imports the namespace but uses none of its types; this one type only makes
// the namespace exist.
namespace Microsoft.Exchange.Data.Transport.Smtp
{
    public abstract class SmtpReceiveAgent
    {
    }
}
