/*
 * Keeps the list of remote connection settings, writes it through Program.XmlProvider after each
 * change, and keeps a credential store entry for each connection in step with its online flag.
 * AddConnection and UpdateConnection save a protected password under a key made of the prefix plus
 * the connection's Guid when the connection is online, and delete that key when it is not. Each
 * method that changes the list ends with SaveResults. GetResult reads the stored collection back,
 * gives entries without a Guid a new one, and fills in the passwords of online connections from
 * the store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using LordeTro.Shared.Domain.Exchange.RemotePowerShell;

namespace LordeTro.ExchangeTasks2013.AducSnapin.Models
{
    public sealed class OnlineConnectionCollection
    {
        /// <summary>
        /// Used both as the start of each credential key and as the start of logged messages, so a
        /// key is this text followed by the Guid in its default hyphenated form.
        /// </summary>
        private const string NODE_DISPLAY_NAME_PREFIX = "ExchangeTasks2013:";
        /// <summary>
        /// The field is readonly, so the list itself cannot be replaced, but any caller can still
        /// change its contents without SaveResults being called.
        /// </summary>
        public readonly List<OnlineConnection> SettingsCollection = new List<OnlineConnection>();
        public OnlineConnectionCollection()
        {

        }
        /// <summary>
        /// Добавить новое подключение
        /// </summary>
        /// <param name="onlineConnection">Объект подключения</param>
        internal Guid AddConnection(OnlineConnection onlineConnection)
        {
            // A credential failure is only logged and not thrown, so the connection is still added
            // and saved even when storing or deleting its password failed.
            if (onlineConnection.IsOnline)
            {
                try
                {
                    CredentialStore.Save(string.Concat(NODE_DISPLAY_NAME_PREFIX, onlineConnection.Guid), onlineConnection.UserName, PasswordProtector.Protect(onlineConnection.Password));
                }
                catch (Exception ex)
                {
                    Program.Logger.Log(ex, string.Concat(NODE_DISPLAY_NAME_PREFIX, ex.Message), Shared.Infrastructure.EventSeverity.Error);
                }
            }
            else
            {
                try
                {
                    CredentialStore.Delete(string.Concat(NODE_DISPLAY_NAME_PREFIX, onlineConnection.Guid));
                }
                catch (Exception ex)
                {
                    Program.Logger.Log(ex, string.Concat(NODE_DISPLAY_NAME_PREFIX, ex.Message), Shared.Infrastructure.EventSeverity.Error);
                }

            }
            // No check is made for an entry that already has this Guid, so adding the same
            // connection twice gives two entries.
            SettingsCollection.Add(onlineConnection);
            SaveResults();
            return onlineConnection.Guid;
        }
        /// <summary>
        /// Выполняется при редактировании конфигурации подключения
        /// </summary>
        /// <param name="guid">Идентификатор конфигурации</param>
        /// <param name="computerName">Наименование сервера</param>
        /// <param name="isOnline">Состояние подключения</param>
        /// <param name="userName">Имя пользователя</param>
        /// <param name="password">Пароль</param>
        /// <param name="adminCredentialsRequired">Запрашивать права администратора при подключении</param>
        internal void UpdateConnection(string guid, string computerName, bool isOnline, string userName, string password, bool adminCredentialsRequired)
        {
            // Matches by comparing strings, so the guid argument must be in the lowercase
            // hyphenated form that Guid.ToString() produces; any other format finds nothing, and
            // the method returns without changing or saving anything.
            var onlineConnection = SettingsCollection.Find(c => c.Guid.ToString() == guid);
            if (onlineConnection == null)
            {
                return;
            }
            onlineConnection.ComputerName = computerName;
            onlineConnection.IsOnline = isOnline;
            onlineConnection.UserName = userName;
            onlineConnection.Password = password;
            onlineConnection.AdminCredentialsRequired = adminCredentialsRequired;
            if (onlineConnection.IsOnline)
            {
                try
                {
                    // The guid parameter gives the same key that AddConnection used, because the
                    // Find above only matches when it equals the connection's Guid string.
                    CredentialStore.Save(string.Concat(NODE_DISPLAY_NAME_PREFIX, guid), userName, PasswordProtector.Protect(password));
                }
                catch (Exception ex)
                {

                    Program.Logger.Log(ex, string.Concat(NODE_DISPLAY_NAME_PREFIX, ex.Message), Shared.Infrastructure.EventSeverity.Error);
                }
            }
            else
            {
                try
                {
                    CredentialStore.Delete(string.Concat(NODE_DISPLAY_NAME_PREFIX, guid));
                }
                catch (Exception ex)
                {

                    Program.Logger.Log(ex, string.Concat(NODE_DISPLAY_NAME_PREFIX, ex.Message), Shared.Infrastructure.EventSeverity.Error);
                }
            }
            SaveResults();
        }
        /// <summary>
        /// Выполняется при удалении сохраненной конфигурации
        /// </summary>
        /// <param name="guid">Идентификатор конфигурации</param>
        internal void RemoveConfiguration(string guid)
        {
            // An unknown guid leaves the list untouched and skips the save.
            var onlineConnection = SettingsCollection.Find(c => c.Guid.ToString() == guid);
            if (onlineConnection != null)
            {
                var result = SettingsCollection.Remove(onlineConnection);
                SaveResults();
            }
        }
        /// <summary>
        /// Сохранение списка всех сохраненных конфигураций
        /// </summary>
        private void SaveResults()
        {
            // The whole collection is written on each call, and the change notification comes only
            // after the write.
            Program.XmlProvider.Save(this);
            Program.XmlProvider.OnChanged();
        }
        /// <summary>
        /// Загрузка списка всех конфигураций
        /// </summary>
        /// <returns>Список конфигураций</returns>
        internal static OnlineConnectionCollection GetResult()
        {
            // When nothing is stored, the loop is skipped and the final call returns null.
            if (Program.XmlProvider.ElementAtOrNull() != null)
            {
                bool isSomebodyOffline = false;
                foreach (var conn in Program.XmlProvider.ElementAtOrNull().SettingsCollection)
                {
                    // An entry without a Guid gets a new one so that it has its own credential
                    // key. The flag then raises OnChanged, but this method does not call Save
                    // itself.
                    if (conn.Guid == Guid.Empty)
                    {
                        conn.SetGuid(Guid.NewGuid());
                        isSomebodyOffline = true;
                    }
                    if (conn.IsOnline)
                    {
                        try
                        {
                            var storedPassword = CredentialStore.Load(string.Concat(NODE_DISPLAY_NAME_PREFIX, conn.Guid));
                            conn.Password = PasswordProtector.Unprotect(storedPassword);
                        }
                        catch (Exception ex)
                        {
                            // If the password cannot be loaded, it is set to empty so that the
                            // connection still appears in the list.
                            conn.Password = string.Empty;
                            Program.Logger.Log(ex, string.Concat(NODE_DISPLAY_NAME_PREFIX, ex.Message), Shared.Infrastructure.EventSeverity.Error);
                        }
                    }
                }
                if (isSomebodyOffline)
                {
                    Program.XmlProvider.OnChanged();
                }
            }
            return Program.XmlProvider.ElementAtOrNull();
        }
    }
}
