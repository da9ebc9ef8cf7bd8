/*
 * Holds one saved server connection: its identity, display name, type, server, primary and
 * secondary credentials, and the flags for saving passwords and connecting automatically.
 */
namespace LordeTro.ExchangeTasks.Models
{
    using System;

    public class ConnectionSettings
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public ConnectionType ConnectionType { get; set; }


        public string ServerName { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// XmlSerializer skips this property, so the password is left out of any XML written for
        /// this object.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string Password { get; set; }

        public bool SavePassword { get; set; }

        public bool AutoConnection { get; set; }

        public string SecondaryUserName { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public string SecondaryPassword { get; set; }

        public bool SecondarySavePassword { get; set; }
    }
}
