/*
 * Keeps one shared object that holds a placeholder dictionary and a data source provider, and uses
 * them to fill `[[key]]` tokens in a signature body with values read for a user. Callers set
 * `ConfiguredPlaceHolders` and `DataSourceProvider`, then call `ConnectToDataSource`, then either
 * `PreloadPlacholderValues` or `ModifySignatureBody`, and finally `Dispose`. Both filling methods
 * make the same checks on the configuration, the connection and the user's account. They then walk
 * the placeholders in `PlaceHolderOrder` order, asking the provider for the property named by each
 * entry's `PlaceHolderValue`. Failures are logged through `Logger` and rethrown, except in
 * `DisconnectFromDataSource`, which only logs them.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.Protocols;
using System.Linq;
using LordeTro.Shared.Infrastructure;
using LordeTro.Signatures.Common.Interfaces;
using LordeTro.Signatures.Common.Models;

namespace LordeTro.Signatures.Common.Classes
{
    /// <summary>
    /// Singleton class for the <see cref="LordeTro.Signatures.Common.Classes.PlaceHolderModifer"/> object.
    /// </summary>
    public class PlaceHolderModifer : IDisposable
    {
        #region Singleton Pattern

        /// <summary>
        /// Internal instance of the Singleton implementation of the <see cref="LordeTro.Signatures.Common.Classes.PlaceHolderModifer"/>. This 
        /// can be accessed through the public static property <seealso cref="LordeTro.Signatures.Common.Classes.PlaceHolderModifer.Instance"/>.
        /// </summary>
        private static volatile PlaceHolderModifer _instance = null;

        /// <summary>
        /// Returns the Singleton instance of the <see cref="LordeTro.Signatures.Common.Classes.PlaceHolderModifer"/> object.
        /// </summary>
        public static PlaceHolderModifer Instance
        {
            // Double-checked locking: the outer test skips the lock once the instance exists, and
            // the test repeated inside the lock stops two threads that both saw null from each
            // creating an instance.
            get
            {
                if (null == _instance)
                {
                    lock (SyncRoot)
                    {
                        // The assignment expression stores the new instance and also yields it as
                        // the return value.
                        return null == _instance ? _instance = new PlaceHolderModifer() : _instance;
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// This object is used to synchronize access to the instance of <see cref="LordeTro.Signatures.Common.Classes.PlaceHolderModifer"/>.
        /// </summary>
        private static readonly object SyncRoot = new object();

        /// <summary>
        /// Private constructor to prevent users from constructing the <see cref="LordeTro.Signatures.Common.Classes.PlaceHolderModifer"/> object.
        /// </summary>
        private PlaceHolderModifer()
        {
        }

        #endregion

        /// <summary>
        /// Contains the configured place holders dictionary.
        /// </summary>
        public DataSourceUserAttributes ConfiguredPlaceHolders { get; set; }

        /// <summary>
        /// Contains the configured data source provider.
        /// </summary>
        public IDataSourceProvider DataSourceProvider { get; set; }

        /// <summary>
        /// Specifies whether the data source provider is connected.
        /// </summary>
        public bool IsDataSourceConnected { get; private set; }

        /// <summary>
        /// Disposes the <see cref="LordeTro.Signatures.Common.Classes.PlaceHolderModifer"/> object.
        /// </summary>
        public void Dispose()
        {
            // Disconnecting comes first, while `DataSourceProvider` is still reachable through
            // this instance.
            DisconnectFromDataSource();

            // Clearing the static field makes the next `Instance` read build a fresh object whose
            // placeholders and provider are null and must be set again.
            _instance = null;
        }

        /// <summary>
        /// Connects to the specified data source provider.
        /// </summary>
        /// <param name="userName">The user name to connect with.</param>
        /// <param name="password">The password of the specified user name.</param>
        public void ConnectToDataSource(string userName, string password)
        {
            // Any failure here, including the argument checks, sets `IsDataSourceConnected` to
            // false before logging and rethrowing.
            try
            {
                // Only the user name is checked; the password is passed to the provider as given,
                // even if it is null or empty.
                if (string.IsNullOrEmpty(userName))
                    throw new DataSourceProviderInvalidUserNameException();

                if (null != DataSourceProvider)
                {
                    DataSourceProvider.Connect(userName, password);

                    // The flag is set only after `Connect` returns without throwing.
                    IsDataSourceConnected = true;
                }
                else
                    throw new DataSourceProviderNotConfiguredException();
            }
            catch (Exception ex)
            {
                IsDataSourceConnected = false;

                Logger.Instance.WriteException(ex, "ConnectToDataSource: ", EventSeverity.Error);

                throw;
            }
        }

        /// <summary>
        /// Disconnects from the specified data source provider.
        /// </summary>
        public void DisconnectFromDataSource()
        {
            try
            {
                // `Disconnect` runs only when the provider reports itself connected; otherwise
                // `IsDataSourceConnected` is left unchanged.
                if (null != DataSourceProvider)
                    if (DataSourceProvider.ProviderConnected)
                    {
                        DataSourceProvider.Disconnect();

                        IsDataSourceConnected = false;
                    }
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so `Dispose` can go on to clear the instance even
                // if disconnecting fails.
                IsDataSourceConnected = false;

                Logger.Instance.WriteException(ex, "DisconnectFromDataSource: ", EventSeverity.Error);
            }
        }

        /// <summary>
        /// Preloads placeholder values.
        /// </summary>
        /// <param name="userIdentifier">The user identifier to use when querying against the configured data source provider.</param>
        /// <returns>A valid dictionary with the preloaded place holder values.</returns>
        public Dictionary<String, PlaceHolderPreloadedValue> PreloadPlacholderValues(String userIdentifier)
        {
            try
            {
                var preloadedPlaceHolders = new Dictionary<String, PlaceHolderPreloadedValue>();

                if (string.IsNullOrEmpty(userIdentifier))
                    throw new DataSourceProviderInvalidUserIdentifierException();

                if (null == ConfiguredPlaceHolders)
                    throw new Exception("No Place Holders Dictionary was configured. Cannot continue.");

                if (null == DataSourceProvider)
                    throw new Exception("No Data Source Provider was configured. Cannot continue.");

                // Both this object's flag and the provider's own `ProviderConnected` must be true,
                // so a provider disconnected directly, without this class, is also rejected.
                if (!IsDataSourceConnected || !DataSourceProvider.ProviderConnected)
                    throw new DataSourceProviderNotConnectedException();

                // The four account checks run in this order, each as a separate provider call; the
                // first one that fails throws, and later ones are skipped.
                if (!DataSourceProvider.UserExists(userIdentifier))
                    throw new Exception("The requested user was not found in the data source.");
                if (DataSourceProvider.IsAccountExpired(userIdentifier))
                    throw new Exception("The requested user was found in the data source but has expired.");
                if (DataSourceProvider.IsAccountLocked(userIdentifier))
                    throw new Exception("The requested user was found in the data source but is currently locked out.");
                if (DataSourceProvider.IsUserDisabled(userIdentifier))
                    throw new Exception("The requested user was found in the data source but is currently disabled.");

                // Keys come from a dictionary and are therefore unique, so the `Add` below cannot
                // hit a duplicate key.
                foreach (var placeHolderDictionaryEntry in ConfiguredPlaceHolders.OrderBy(pho => pho.Value.PlaceHolderOrder))
                {
                    var item = placeHolderDictionaryEntry;

                    // A null property value is stored as an empty string and is paired with the
                    // entry's read-only flag.
                    var preloadedPlaceHolderValue = new PlaceHolderPreloadedValue(DataSourceProvider.GetUserProperty(userIdentifier, ConfiguredPlaceHolders[item.Key].PlaceHolderValue) ?? String.Empty, ConfiguredPlaceHolders[item.Key].PlaceHolderIsReadOnly);

                    preloadedPlaceHolders.Add(item.Key, preloadedPlaceHolderValue);
                }

                return preloadedPlaceHolders;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "PreloadPlacholderValues: ", EventSeverity.Error);

                throw;
            }
        }

        /// <summary>
        /// Modifies the specified signature body.
        /// </summary>
        /// <param name="userIdentifier">The user identifier to use when querying against the configured data source provider.</param>
        /// <param name="signatureBodyToModify">The signature body blob to be modified.</param>
        /// <returns>A valid modfied signature.</returns>
        public string ModifySignatureBody(String userIdentifier, String signatureBodyToModify)
        {
            try
            {
                if (string.IsNullOrEmpty(userIdentifier))
                    throw new DataSourceProviderInvalidUserIdentifierException();

                if (string.IsNullOrEmpty(signatureBodyToModify))
                    throw new Exception("Signature Body to Modify cannot be null or empty.");

                if (null == ConfiguredPlaceHolders)
                    throw new Exception("No Place Holders Dictionary was configured. Cannot continue.");

                if (null == DataSourceProvider)
                    throw new Exception("No Data Source Provider was configured. Cannot continue.");

                if (!IsDataSourceConnected || !DataSourceProvider.ProviderConnected)
                    throw new DataSourceProviderNotConnectedException();

                if (!DataSourceProvider.UserExists(userIdentifier))
                    throw new Exception("The requested user was not found in the data source.");
                if (DataSourceProvider.IsAccountExpired(userIdentifier))
                    throw new Exception("The requested user was found in the data source but has expired.");
                if (DataSourceProvider.IsAccountLocked(userIdentifier))
                    throw new Exception("The requested user was found in the data source but is currently locked out.");
                if (DataSourceProvider.IsUserDisabled(userIdentifier))
                    throw new Exception("The requested user was found in the data source but is currently disabled.");

                // `phValueWithSeparator` holds the text last put in for a filled placeholder, and
                // `phSeparator` holds the formatted separator at its end, so that a later empty
                // placeholder can remove that trailing separator.
                var modifiedSignatureBody = signatureBodyToModify;
                string phValueWithSeparator = string.Empty;
                string phSeparator = string.Empty;

                // This is a lazy query; `ElementAtOrDefault` below enumerates it again, and
                // `index` counts both skipped and filled entries, so `index - 1` is always the
                // previous entry in this order.
                var sortedDictionary = ConfiguredPlaceHolders.OrderBy(pho => pho.Value.PlaceHolderOrder);
                var index = 0;

                foreach (var placeHolderDictionaryEntry in sortedDictionary)
                {
                    var phValue = DataSourceProvider.GetUserProperty(userIdentifier, ConfiguredPlaceHolders[placeHolderDictionaryEntry.Key].PlaceHolderValue);
                    // An empty or all-whitespace value removes the token entirely.
                    if (string.IsNullOrEmpty(phValue) || phValue.Trim() == "")
                    {
                        modifiedSignatureBody = modifiedSignatureBody.Replace(String.Format("[[{0}]]", placeHolderDictionaryEntry.Key), String.Empty);

                        // If the previous filled placeholder ended with a separator, that
                        // separator is cut from its text in the body. For example, "John" with
                        // separator " | " was put in as "John | "; when the next value is empty,
                        // "John | " becomes "John". Both variables are then cleared, so only one
                        // separator is removed. `Replace` acts on every matching occurrence in the
                        // body.
                        if (!string.IsNullOrEmpty(phValueWithSeparator) && !string.IsNullOrEmpty(phSeparator))
                        {
                            modifiedSignatureBody = modifiedSignatureBody.Replace(phValueWithSeparator, phValueWithSeparator.Substring(0, phValueWithSeparator.Length - phSeparator.Length));
                            phSeparator = string.Empty;
                            phValueWithSeparator = string.Empty;
                        }

                        index++;

                        continue;
                    }

                    // The final text for a placeholder is the prefix, then the value, then its own
                    // separator.
                    var phPrefix = string.Empty;
                    var phValueAppended = string.Empty;
                    var phPostfix = string.Empty;

                    // The prefix is added only when it is configured. Rtl and Ltr wrap it in a
                    // span with that `dir`, and NoDirection adds it as plain text.
                    if (!string.IsNullOrEmpty(ConfiguredPlaceHolders[placeHolderDictionaryEntry.Key].PlaceHolderPrefix))
                    {
                        if (ConfiguredPlaceHolders[placeHolderDictionaryEntry.Key].PlaceHolderPrefixTextDirection == TextDirection.Rtl)
                            phPrefix = String.Format("<span dir='rtl'>{0}</span>", ConfiguredPlaceHolders[placeHolderDictionaryEntry.Key].PlaceHolderPrefix);
                        else if (ConfiguredPlaceHolders[placeHolderDictionaryEntry.Key].PlaceHolderPrefixTextDirection == TextDirection.Ltr)
                            phPrefix = String.Format("<span dir='ltr'>{0}</span>", ConfiguredPlaceHolders[placeHolderDictionaryEntry.Key].PlaceHolderPrefix);
                        else if (ConfiguredPlaceHolders[placeHolderDictionaryEntry.Key].PlaceHolderPrefixTextDirection == TextDirection.NoDirection)
                            phPrefix = String.Format("{0}", ConfiguredPlaceHolders[placeHolderDictionaryEntry.Key].PlaceHolderPrefix);
                    }

                    // A value that starts with "|" gets the previous entry's separator put in
                    // front of it. This happens only when no filled placeholder has come before
                    // it, or when the last empty one removed a separator, and there is a previous
                    // entry. For example, if the previous value was empty, "|Sales" with the
                    // previous separator " - " and NoDirection becomes " - Sales".
                    if (phValue.StartsWith("|"))
                    {
                        if (string.IsNullOrEmpty(phValueWithSeparator) && index - 1 >= 0)
                        {
                            // This is the previous entry's configuration, whether or not that
                            // entry was filled.
                            var previousSeparator = sortedDictionary.ElementAtOrDefault(index - 1).Value;

                            if (!string.IsNullOrEmpty(previousSeparator.PlaceHolderSeparator))
                            {
                                // Every "|" in the value is removed, not only the leading one. If
                                // the previous entry has no separator, this step is skipped and
                                // the value keeps its "|".
                                phValue = phValue.Replace("|", string.Empty);

                                if (previousSeparator.PlaceHolderSeparatorTextDirection == TextDirection.Rtl)
                                    phValue = String.Format("<span dir='rtl'>{0}</span>{1}", previousSeparator.PlaceHolderSeparator, phValue);
                                else if (previousSeparator.PlaceHolderSeparatorTextDirection == TextDirection.Ltr)
                                    phValue = String.Format("<span dir='ltr'>{0}</span>{1}", previousSeparator.PlaceHolderSeparator, phValue);
                                else if (previousSeparator.PlaceHolderSeparatorTextDirection == TextDirection.NoDirection)
                                    phValue = String.Format("{0}{1}", previousSeparator.PlaceHolderSeparator, phValue);
                            }
                        }
                    }

                    // The value is wrapped according to its own text direction, in the same way as
                    // the prefix.
                    if (ConfiguredPlaceHolders[placeHolderDictionaryEntry.Key].PlaceHolderValueTextDirection == TextDirection.Rtl)
                        phValueAppended = String.Format("<span dir='rtl'>{0}</span>", phValue);
                    else if (ConfiguredPlaceHolders[placeHolderDictionaryEntry.Key].PlaceHolderValueTextDirection == TextDirection.Ltr)
                        phValueAppended = String.Format("<span dir='ltr'>{0}</span>", phValue);
                    else if (ConfiguredPlaceHolders[placeHolderDictionaryEntry.Key].PlaceHolderValueTextDirection == TextDirection.NoDirection)
                        phValueAppended = String.Format("{0}", phValue);

                    // `phSeparator` remembers the formatted separator so that a following empty
                    // placeholder can remove it; without a separator, it is cleared.
                    if (!string.IsNullOrEmpty(ConfiguredPlaceHolders[placeHolderDictionaryEntry.Key].PlaceHolderSeparator))
                    {
                        if (ConfiguredPlaceHolders[placeHolderDictionaryEntry.Key].PlaceHolderSeparatorTextDirection == TextDirection.Rtl)
                            phPostfix = String.Format("<span dir='rtl'>{0}</span>", ConfiguredPlaceHolders[placeHolderDictionaryEntry.Key].PlaceHolderSeparator);
                        else if (ConfiguredPlaceHolders[placeHolderDictionaryEntry.Key].PlaceHolderSeparatorTextDirection == TextDirection.Ltr)
                            phPostfix = String.Format("<span dir='ltr'>{0}</span>", ConfiguredPlaceHolders[placeHolderDictionaryEntry.Key].PlaceHolderSeparator);
                        else if (ConfiguredPlaceHolders[placeHolderDictionaryEntry.Key].PlaceHolderSeparatorTextDirection == TextDirection.NoDirection)
                            phPostfix = String.Format("{0}", ConfiguredPlaceHolders[placeHolderDictionaryEntry.Key].PlaceHolderSeparator);

                        phSeparator = phPostfix;
                    }
                    else
                        phSeparator = string.Empty;

                    var finalPhValue = String.Format("{0}{1}{2}", phPrefix, phValueAppended, phPostfix);
                    // This is stored even when there is no separator, so after any filled entry it
                    // is non-empty, and the "|" branch above is skipped for the next entry.
                    phValueWithSeparator = finalPhValue;

                    // Every occurrence of `[[key]]` is replaced. A key that does not appear in the
                    // body leaves it unchanged, and tokens whose key is not in the dictionary stay
                    // as they are.
                    modifiedSignatureBody = modifiedSignatureBody.Replace(String.Format("[[{0}]]", placeHolderDictionaryEntry.Key), finalPhValue);

                    index++;
                }

                return modifiedSignatureBody;
            }
            catch (Exception ex)
            {
                // The error is logged with the method name and rethrown unchanged.
                Logger.Instance.WriteException(ex, "ModifySignatureBody: ", EventSeverity.Error);

                throw;
            }
        }
    }
}
