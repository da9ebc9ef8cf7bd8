/*
 * Keeps the list of saved connection settings, persists it through the application settings, and
 * stores each connection's passwords in the credential manager rather than in those settings.
 * AddConnection, UpdateConnection and RemoveConnection change the in-memory list and then call
 * SaveSettings, which writes the whole collection back. LoadSettings reads the saved collection,
 * gives an identifier to any connection that lacks one, and refills the password fields from the
 * credential manager. Credential entries are keyed by the prefix plus the connection's Guid, with
 * "-Secondary" appended for the second credential.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LordeTro.ExchangeTasks;
using LordeTro.ExchangeTasks.Models;
using LordeTro.Shared.Domain.Helpers;
using LordeTro.Shared.Infrastructure;
using LordeTro.ExchangeTasks2013.AducSnapin.Properties;

namespace LordeTro.ExchangeTasks2013.AducSnapin.Models
{
    public sealed class ConnectionCollection
    {
        /// <summary>
        /// Prefixed to every credential key, e.g. "ExchangeTasks2013:" + id for the primary entry
        /// and "ExchangeTasks2013:" + id + "-Secondary" for the second one.
        /// </summary>
        private const string CredManPrefix = "ExchangeTasks2013:";

        public readonly List<ConnectionSettings> SettingsCollection = new List<ConnectionSettings>();

        /// <summary>
        /// True when at least one connection has any of the four listed types; false for an empty
        /// list.
        /// </summary>
        internal bool ContainsOnPremiseConnection
        {
            get { return SettingsCollection.Any(b => b.ConnectionType == ConnectionType.OnPremise || b.ConnectionType == ConnectionType.DirSyncNativeSchema || b.ConnectionType == ConnectionType.DirSyncExtendedSchema || b.ConnectionType == ConnectionType.Hybrid); }
        }

        /// <summary>
        /// Writes or deletes both credential entries before the connection joins the list, then
        /// persists and returns its Id. A credential manager failure is only logged, so the
        /// connection is still added and saved.
        /// </summary>
        internal Guid AddConnection(ConnectionSettings connection)
        {
            if (connection.SavePassword)
            {
                try
                {
                    // The password is passed through DecryptBytes before being written;
                    // LoadSettings reverses this with EncryptString when it reads the entry back.
                    CredManUtils.WriteCred(CredManPrefix + connection.Id.ToString(), connection.UserName, CredManUtils.DecryptBytes(connection.Password));
                }
                catch (Exception ex)
                {
                    Logger.Instance.WriteException(ex, "ConnectionsSetting.AddConnection: credentials manager write", EventSeverity.Error);
                }
            }
            else
            {
                try
                {
                    CredManUtils.DeleteCred(CredManPrefix + connection.Id.ToString());
                }
                catch (Exception ex)
                {
                    Logger.Instance.WriteException(ex, "ConnectionsSetting.AddConnection: credentials manager delete", EventSeverity.Error);
                }
            }
            SavePassword(connection.SecondarySavePassword, connection.Id + "-Secondary", connection.SecondaryUserName, connection.SecondaryPassword);
            SettingsCollection.Add(connection);
            SaveSettings();
            return connection.Id;
        }

        /// <summary>
        /// Copies fields onto the object already in the list so its identity is kept. An Id not
        /// found in the list is ignored and nothing is saved.
        /// </summary>
        internal void UpdateConnection(ConnectionSettings newConnection)
        {
            ConnectionSettings connection = SettingsCollection.Find(b => b.Id == newConnection.Id);
            if (connection == null)
            {
                return;
            }
            connection.Name = newConnection.Name;
            connection.AutoConnection = newConnection.AutoConnection;
            connection.ConnectionType = newConnection.ConnectionType;
            connection.UserName = newConnection.UserName;
            connection.Password = newConnection.Password;
            connection.SavePassword = newConnection.SavePassword;
            connection.ServerName = newConnection.ServerName;
            // Id.ToString() gives the same key form AddConnection and LoadSettings use for the
            // primary entry.
            SavePassword(connection.SavePassword, newConnection.Id.ToString(), newConnection.UserName, newConnection.Password);

            connection.SecondaryUserName = newConnection.SecondaryUserName;
            connection.SecondaryPassword = newConnection.SecondaryPassword;
            connection.SecondarySavePassword = newConnection.SecondarySavePassword;
            SavePassword(connection.SecondarySavePassword, newConnection.Id + "-Secondary", newConnection.SecondaryUserName, newConnection.SecondaryPassword);

            SaveSettings();
        }

        /// <summary>
        /// Writes the credential under CredManPrefix + id when savePassword is set, otherwise
        /// deletes it. Errors are logged and swallowed, so the caller continues and settings are
        /// still saved.
        /// </summary>
        private void SavePassword(bool savePassword, string id, string userName, string password)
        {
            if (savePassword)
            {
                try
                {
                    CredManUtils.WriteCred(CredManPrefix + id, userName, CredManUtils.DecryptBytes(password));
                }
                catch (Exception ex)
                {
                    Logger.Instance.WriteException(ex, "ConnectionsSetting.UpdateConnection: credentials manager write", EventSeverity.Error);
                }
            }
            else
            {
                try
                {
                    CredManUtils.DeleteCred(CredManPrefix + id);
                }
                catch (Exception ex)
                {
                    Logger.Instance.WriteException(ex, "ConnectionsSetting.UpdateConnection: credentials manager delete", EventSeverity.Error);
                }
            }
        }

        /// <summary>
        /// Matches on the Guid's default string form, so id must look like
        /// "3f2504e0-4f89-11d3-9a0c-0305e82c3301". An uppercase or braced form won't match, and the
        /// call then does nothing.
        /// </summary>
        internal void RemoveConnection(string id)
        {
            ConnectionSettings connection = SettingsCollection.Find(b => b.Id.ToString() == id);
            if (connection != null)
            {
                SettingsCollection.Remove(connection);
                SaveSettings();
            }
        }

        private void SaveSettings()
        {
            // Assigns this instance as the saved collection, so the settings hold whatever the
            // list contains when Save runs.
            Settings.Default.ConnectionCollection = this;
            Settings.Default.Save();
        }

        /// <summary>
        /// Returns null when nothing has been saved yet, so callers must handle that case.
        /// </summary>
        internal static ConnectionCollection LoadSettings()
        {
            if (Settings.Default.ConnectionCollection != null)
            {
                bool saveSettings = false;
                foreach (ConnectionSettings connection in Settings.Default.ConnectionCollection.SettingsCollection)
                {
                    // Entries saved with an empty Guid get a fresh one so that credential keys are
                    // unique. The settings are saved once after the loop only if this happened.
                    if (connection.Id == Guid.Empty)
                    {
                        connection.Id = Guid.NewGuid();
                        saveSettings = true;
                    }

                    if (connection.SavePassword)
                    {
                        try
                        {
                            string cs = CredManUtils.ReadCred(CredManPrefix + connection.Id);
                            connection.Password = CredManUtils.EncryptString(cs);
                        }
                        catch (Exception ex)
                        {
                            // A failed read clears the password to empty rather than keeping the
                            // value from settings, so the user has to enter it again.
                            connection.Password = string.Empty;
                            Logger.Instance.WriteException(ex, "ConnectionsSetting.LoadSettings: credentials manager read", EventSeverity.Error);
                        }
                    }

                    if (connection.SecondarySavePassword)
                    {
                        try
                        {
                            string cs = CredManUtils.ReadCred(CredManPrefix + connection.Id + "-Secondary");
                            connection.SecondaryPassword = CredManUtils.EncryptString(cs);
                        }
                        catch (Exception ex)
                        {
                            connection.SecondaryPassword = string.Empty;
                            Logger.Instance.WriteException(ex, "ConnectionsSetting.LoadSettings: credentials manager read", EventSeverity.Error);
                        }
                    }

                }
                if (saveSettings)
                {
                    Settings.Default.Save();
                }
            }
            return Settings.Default.ConnectionCollection;
        }
    }
}
