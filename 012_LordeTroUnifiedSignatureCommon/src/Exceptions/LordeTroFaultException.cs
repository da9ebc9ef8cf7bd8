using System.Runtime.Serialization;

namespace LordeTro.Exceptions
{
    /// <summary>
    /// The detail of a WCF fault (FaultException&lt;LordeTroFaultException&gt;) that the services
    /// send back: a message meant to be shown to the user.
    /// </summary>
    [DataContract]
    public class LordeTroFaultException
    {
        public LordeTroFaultException()
        {
        }

        public LordeTroFaultException(string displayMessage)
        {
            DisplayMessage = displayMessage;
        }

        [DataMember]
        public string DisplayMessage { get; set; }

        public override string ToString()
        {
            return DisplayMessage;
        }
    }
}
