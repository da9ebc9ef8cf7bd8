/*
 * Fills [[key]] tokens in a signature body with per-user values read through an
 * IDataSourceProvider, wrapping each prefix, value and separator in direction spans. Callers take
 * the shared object from Instance, set DataSourceProvider and ConfiguredPlaceHolders, call
 * ConnectToDataSource, then call PreloadPlacholderValues or ModifySignatureBody. Both of those
 * reject the call unless this class's IsDataSourceConnected and the provider's ProviderConnected
 * are both true, and both refuse users that are missing, expired, locked or disabled. Connect,
 * preload and modify log and rethrow failures; DisconnectFromDataSource logs them and swallows
 * them.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.Protocols;
using System.Linq;
using LordeTro.Shared.Infrastructure;
using LordeTro.Signatures.Common.Classes;
using LordeTro.Signatures.Common.Interfaces;
using LordeTro.Signatures.Common.Models;

#region Place Holder Modifer Class

namespace LordeTro.Signatures.Common.Classes
{
    public class PlaceHolderModifer : IDisposable
    {
        /// <summary>
        /// A private constructor that is called when the code first tries to create an instance of this class, so throughout the application's life,
        /// only one instance of PlaceHolderModifer will ever be created and referenced.
        /// </summary>
        private PlaceHolderModifer()
        {
        }

        /// <summary>
        /// The instance to contain a singleton concurrent blocking instance of the entire PlaceHolderModifer class for its universal use and reference.
        /// </summary>
        private static volatile PlaceHolderModifer _instance;

        /// <summary>
        /// The objectindex to contain an object that protects (locks) thread(s) trying to use the singleton instance of the PlaceHolderModifer class.
        /// </summary>
        private static readonly object SyncRoot = new Object();

        /// <summary>
        /// Keyed placeholder configuration. Each key K matches the token [[K]] in the body, and its
        /// entry holds the provider property name (PlaceHolderValue), the order, the read-only
        /// flag, the prefix, the separator and their text directions.
        /// </summary>
        public DataSourceUserAttributes ConfiguredPlaceHolders { get; set; }

        /// <summary>
        /// Must be set before ConnectToDataSource; preload and modify both throw while it is null.
        /// </summary>
        public IDataSourceProvider DataSourceProvider { get; set; }

        /// <summary>
        /// Becomes true only when ConnectToDataSource returns without throwing. It is cleared when
        /// a connect fails, and when DisconnectFromDataSource reaches the provider's Disconnect or
        /// fails.
        /// </summary>
        public bool IsDataSourceConnected { get; private set; }

        /// <summary>
        /// The Dispose method that implements the IDisposable interface of the PlaceHolderModifer class. This will disconnect from the configured data source.
        /// </summary>
        public void Dispose()
        {
            DisconnectFromDataSource();
            // Clearing _instance makes the next Instance read build a new object with
            // DataSourceProvider and ConfiguredPlaceHolders unset, so callers must configure that
            // object again.
            _instance = null;
        }

        public void ConnectToDataSource(string userName, string password)
        {
            try
            {
                // Only the user name is checked; the password goes to the provider as given.
                if (string.IsNullOrEmpty(userName))
                    throw new DataSourceProviderInvalidUserNameException();

                if (DataSourceProvider != null)
                {
                    DataSourceProvider.Connect(userName, password);
                    // The flag is set only after Connect returns, so a provider that throws leaves
                    // it false through the catch below.
                    IsDataSourceConnected = true;
                }
                else
                    throw new DataSourceProviderNotConfiguredException();
            }
            catch (Exception ex)
            {
                IsDataSourceConnected = false;
                Logger.Instance.WriteException(ex, "ConnectToDataSource: ", EventSeverity.Error);
                // throw; rethrows the same exception with its original stack trace once it has
                // been logged.
                throw;
            }
        }

        public void DisconnectFromDataSource()
        {
            try
            {
                // Disconnect is called only while the provider reports itself connected. Otherwise
                // nothing is done, and later preload or modify calls still fail on the
                // ProviderConnected check.
                if (DataSourceProvider != null && DataSourceProvider.ProviderConnected)
                {
                    DataSourceProvider.Disconnect();
                    IsDataSourceConnected = false;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged but not rethrown, so a failing provider Disconnect does
                // not stop Dispose from clearing _instance.
                IsDataSourceConnected = false;
                Logger.Instance.WriteException(ex, "DisconnectFromDataSource: ", EventSeverity.Error);
            }
        }

        public Dictionary<string, PlaceHolderPreloadedValue> PreloadPlacholderValues(string userIdentifier)
        {
            try
            {
                var placeHolderPreloadedValues = new Dictionary<string, PlaceHolderPreloadedValue>();

				if (string.IsNullOrEmpty(userIdentifier))
					throw new DataSourceProviderInvalidUserIdentifierException();

                if (ConfiguredPlaceHolders == null)
                    throw new Exception("No Place Holders Dictionary was configured. Cannot continue.");

                if (DataSourceProvider == null)
                    throw new Exception("No Data Source Provider was configured. Cannot continue.");

                // Both flags are required. A provider connected through its own Connect, without
                // going through ConnectToDataSource, is still rejected here.
                if (!IsDataSourceConnected || !DataSourceProvider.ProviderConnected)
                    throw new DataSourceProviderNotConnectedException();

                // The account checks run in this order, and the first one that fails decides the
                // exception message: missing, expired, locked, disabled.
                if (!DataSourceProvider.UserExists(userIdentifier))
                    throw new Exception("The requested user was not found in the data source.");

                if (DataSourceProvider.IsAccountExpired(userIdentifier))
                    throw new Exception("The requested user was found in the data source but has expired.");

                if (DataSourceProvider.IsAccountLocked(userIdentifier))
                    throw new Exception("The requested user was found in the data source but is currently locked out.");

                if (DataSourceProvider.IsUserDisabled(userIdentifier))
                    throw new Exception("The requested user was found in the data source but is currently disabled.");

                // OrderBy keeps the enumeration order for entries with equal PlaceHolderOrder
                // values. Each entry's property is fetched from the provider under its
                // PlaceHolderValue name.
                foreach (var ph in ConfiguredPlaceHolders.OrderBy(pho => pho.Value.PlaceHolderOrder))
                {
                    // A null property becomes an empty string here. Unlike ModifySignatureBody,
                    // this keeps whitespace-only values as they are and applies no prefix,
                    // separator or direction span.
                    var phvalue = new PlaceHolderPreloadedValue(DataSourceProvider.GetUserProperty(userIdentifier, ConfiguredPlaceHolders[ph.Key].PlaceHolderValue) ?? string.Empty, ConfiguredPlaceHolders[ph.Key].PlaceHolderIsReadOnly);
					placeHolderPreloadedValues.Add(ph.Key, phvalue);
                }

                return placeHolderPreloadedValues;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "PreloadPlacholderValues: ", EventSeverity.Error);
                throw;
            }
        }

        public string ModifySignatureBody(string userIdentifier, string signatureBodyToModify)
        {
            try
            {
                string modifiedSignature;

                if (string.IsNullOrEmpty(userIdentifier))
                    throw new DataSourceProviderInvalidUserIdentifierException();

                if (string.IsNullOrEmpty(signatureBodyToModify))
                    throw new Exception("Signature Body to Modify cannot be null or empty.");

                if (ConfiguredPlaceHolders == null)
                    throw new Exception("No Place Holders Dictionary was configured. Cannot continue.");

                if (DataSourceProvider == null)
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

                modifiedSignature = signatureBodyToModify;

                // prevStringFormat holds the full rendered text of the last placeholder written
                // into the body, and prevStringSeparator holds its rendered separator. A following
                // empty placeholder uses them to find that text in the body and trim the separator
                // off its end.
                var prevStringFormat = string.Empty;
                var prevStringSeparator = string.Empty;

                // This is a deferred query. ElementAtOrDefault below enumerates it again, sorting
                // again, to reach position i - 1.
                var orderedPlaceHolders = ConfiguredPlaceHolders.OrderBy(pho => pho.Value.PlaceHolderOrder);

                var i = 0;
                foreach (var ph in orderedPlaceHolders)
                {
                    var phvalue = DataSourceProvider.GetUserProperty(userIdentifier, ConfiguredPlaceHolders[ph.Key].PlaceHolderValue);
                    // Null, empty and whitespace-only values all count as missing.
                    if (string.IsNullOrEmpty(phvalue) || phvalue.Trim() == "")
                    {
                        // Removing the token turns, for example, 'Alice | [[Phone]]' into 'Alice |
                        // ', and the block below then trims the dangling separator.
                        modifiedSignature = modifiedSignature.Replace(string.Format("[[{0}]]", ph.Key), string.Empty);

                        if (!string.IsNullOrEmpty(prevStringFormat) && !string.IsNullOrEmpty(prevStringSeparator))
                        {
                            // Cuts the separator's length off the end of the previous rendered
                            // text. With prevStringFormat 'Alice | ' and prevStringSeparator ' |
                            // ', every 'Alice | ' in the body becomes 'Alice'.
                            modifiedSignature = modifiedSignature.Replace(prevStringFormat, prevStringFormat.Substring(0, prevStringFormat.Length - prevStringSeparator.Length));
                            // Clearing both stops a second empty placeholder in a row from
                            // trimming again. It also allows the '|' rule below to apply to the
                            // next non-empty value.
                            prevStringSeparator = string.Empty;
                            prevStringFormat = string.Empty;
                        }
                        // i advances on both branches so it stays aligned with the position in
                        // orderedPlaceHolders.
                        i++;
                    }
                    else
                    {
                        string renderedPrefix = string.Empty;
                        string renderedValue = string.Empty;
                        string renderedSeparator = string.Empty;

                        // A prefix is rendered only when configured; an empty prefix adds nothing.
                        if (!string.IsNullOrEmpty(ConfiguredPlaceHolders[ph.Key].PlaceHolderPrefix))
                        {
                            if (ConfiguredPlaceHolders[ph.Key].PlaceHolderPrefixTextDirection == TextDirection.Rtl)
                                renderedPrefix = string.Format("<span dir='rtl'>{0}</span>", ConfiguredPlaceHolders[ph.Key].PlaceHolderPrefix);
                            else if (ConfiguredPlaceHolders[ph.Key].PlaceHolderPrefixTextDirection == TextDirection.Ltr)
                                renderedPrefix = string.Format("<span dir='ltr'>{0}</span>", ConfiguredPlaceHolders[ph.Key].PlaceHolderPrefix);
                            else if (ConfiguredPlaceHolders[ph.Key].PlaceHolderPrefixTextDirection == TextDirection.NoDirection)
                                renderedPrefix = string.Format("{0}", ConfiguredPlaceHolders[ph.Key].PlaceHolderPrefix);
                        }

                        // A value that starts with '|' after a trimmed separator asks for a
                        // separator in front of it. This needs prevStringFormat empty and a
                        // placeholder other than the first. Every '|' in the value is removed, and
                        // the separator of the placeholder at position i - 1 is prepended, wrapped
                        // by that placeholder's separator direction. If that placeholder has no
                        // separator, the value keeps its '|'.
                        if (phvalue.StartsWith("|") && string.IsNullOrEmpty(prevStringFormat) && i - 1 >= 0)
                        {
                            var previousPlaceHolder = orderedPlaceHolders.ElementAtOrDefault(i - 1).Value;
                            if (!string.IsNullOrEmpty(previousPlaceHolder.PlaceHolderSeparator))
                            {
                                phvalue = phvalue.Replace("|", string.Empty);
                                if (previousPlaceHolder.PlaceHolderSeparatorTextDirection == TextDirection.Rtl)
                                    phvalue = string.Format("<span dir='rtl'>{0}</span>{1}", previousPlaceHolder.PlaceHolderSeparator, phvalue);
                                else if (previousPlaceHolder.PlaceHolderSeparatorTextDirection == TextDirection.Ltr)
                                    phvalue = string.Format("<span dir='ltr'>{0}</span>{1}", previousPlaceHolder.PlaceHolderSeparator, phvalue);
                                else if (previousPlaceHolder.PlaceHolderSeparatorTextDirection == TextDirection.NoDirection)
                                    phvalue = string.Format("{0}{1}", previousPlaceHolder.PlaceHolderSeparator, phvalue);
                            }
                        }
        
                        // If the direction matches none of these cases, renderedValue stays empty and the
                        // value is dropped from the output. The prefix and separator blocks behave
                        // the same way.
                        if (ConfiguredPlaceHolders[ph.Key].PlaceHolderValueTextDirection == TextDirection.Rtl)
                            renderedValue = string.Format("<span dir='rtl'>{0}</span>", phvalue);
                        else if (ConfiguredPlaceHolders[ph.Key].PlaceHolderValueTextDirection == TextDirection.Ltr)
                            renderedValue = string.Format("<span dir='ltr'>{0}</span>", phvalue);
                        else if (ConfiguredPlaceHolders[ph.Key].PlaceHolderValueTextDirection == TextDirection.NoDirection)
                            renderedValue = string.Format("{0}", phvalue);

                        if (!string.IsNullOrEmpty(ConfiguredPlaceHolders[ph.Key].PlaceHolderSeparator))
                        {
                            if (ConfiguredPlaceHolders[ph.Key].PlaceHolderSeparatorTextDirection == TextDirection.Rtl)
                                renderedSeparator = string.Format("<span dir='rtl'>{0}</span>", ConfiguredPlaceHolders[ph.Key].PlaceHolderSeparator);
                            else if (ConfiguredPlaceHolders[ph.Key].PlaceHolderSeparatorTextDirection == TextDirection.Ltr)
                                renderedSeparator = string.Format("<span dir='ltr'>{0}</span>", ConfiguredPlaceHolders[ph.Key].PlaceHolderSeparator);
                            else if (ConfiguredPlaceHolders[ph.Key].PlaceHolderSeparatorTextDirection == TextDirection.NoDirection)
                                renderedSeparator = string.Format("{0}", ConfiguredPlaceHolders[ph.Key].PlaceHolderSeparator);
                            // The stored separator is the rendered form, including any span, so a
                            // later trim removes the span as well.
                            prevStringSeparator = renderedSeparator;
                        }
                        else
                        {
                            // With no separator there is nothing for a following empty placeholder
                            // to trim.
                            prevStringSeparator = string.Empty;
                        }

                        // With prefix 'T: ' and Ltr, value '123' and NoDirection, and separator '
                        // | ' and NoDirection, the result is "<span dir='ltr'>T: </span>123 | ".
                        var renderedPlaceHolder = string.Format("{0}{1}{2}", renderedPrefix, renderedValue, renderedSeparator);
                        prevStringFormat = renderedPlaceHolder;
                        // Replace substitutes every occurrence of the token, so a token repeated
                        // in the body gets the same text each time.
                        modifiedSignature = modifiedSignature.Replace(string.Format("[[{0}]]", ph.Key), renderedPlaceHolder);
                        i++;
                    }
                }

                return modifiedSignature;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "ModifySignatureBody: ", EventSeverity.Error);
                throw;
            }
        }

        /// <summary>
        /// An object oriented property that exposes a singleton instance of the entire PlaceHolderModifer class for use by the PlaceHolderModifer class and other classes.
        /// </summary>
        public static PlaceHolderModifer Instance
        {
            get
            {
                // Double-locking over a member in the class to ensure that only one thread gains access to the resource.
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        // Checked again inside the lock because another thread may have created
                        // the instance while this one waited. volatile on _instance lets threads
                        // reading outside the lock see the assigned reference.
                        if (_instance == null)
                            _instance = new PlaceHolderModifer();
                    }
                }

                return _instance;
            }
        }
    }
}

#endregion
