// Stand-in for the EWS Managed API (Microsoft.Exchange.WebServices.dll): ExchangeService with its
// credentials and autodiscover, and the exceptions 003 catches. There is no Exchange server to be
// found here, so autodiscover fails as it does when no autodiscover endpoint answers.
using System;

namespace Microsoft.Exchange.WebServices.Data
{
    /// <summary>Decides whether autodiscover may follow a redirection to the given URL.</summary>
    public delegate bool AutodiscoverRedirectionUrlValidationCallback(string redirectionUrl);

    public abstract class ExchangeCredentials
    {
    }

    /// <summary>User name and password sent to the Exchange web services.</summary>
    public sealed class WebCredentials : ExchangeCredentials
    {
        public WebCredentials(string username, string password)
        {
        }
    }

    public class ExchangeService
    {
        public ExchangeCredentials Credentials { get; set; }

        /// <summary>
        /// Looks for the EWS endpoint of the mailbox. No autodiscover endpoint exists for any
        /// domain here, so this always fails the way the real API does when none answers.
        /// </summary>
        public void AutodiscoverUrl(string emailAddress, AutodiscoverRedirectionUrlValidationCallback validateRedirectionUrlCallback)
        {
            if (string.IsNullOrEmpty(emailAddress))
                throw new ArgumentException("emailAddress");
            throw new AutodiscoverLocalException("The Autodiscover service couldn't be located.");
        }
    }

    /// <summary>Raised when autodiscover cannot find the service.</summary>
    public class AutodiscoverLocalException : Exception
    {
        public AutodiscoverLocalException(string message) : base(message)
        {
        }
    }

    /// <summary>Raised by the server when the account used is locked out.</summary>
    public sealed class AccountIsLockedException : Exception
    {
    }
}

namespace Microsoft.Exchange.WebServices.Autodiscover
{
    /// <summary>
    /// The autodiscover client of the EWS Managed API. 003 imports this namespace but calls none of
    /// its members, so the class is empty.
    /// </summary>
    public class AutodiscoverService
    {
    }
}
