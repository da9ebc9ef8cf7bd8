/*
 * Holds one connection's identifier, name, user name, password flags and connection state as a
 * plain object for XmlSerializer.
 */
using System;
using System.Xml.Serialization;

namespace LordeTro.ExchangeTasks2013.AducSnapin.Models
{
    public sealed class OnlineConnection
    {
        #region Properties

        public Guid Id { get; set; }

        public string Name { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// XmlSerializer skips this property, so the password is neither written to nor read from
        /// the XML.
        /// </summary>
        [XmlIgnore]
        public string EncryptedPassword { get; set; }

        public bool SavePassword { get; set; }

        public bool AutoConnection { get; set; }

        public bool IsConnected { get; set; }

        #endregion
    }
}
