/*
 * Contract for an Exchange object that tasks run against, exposing identity and naming properties,
 * recipient type details, server version and state flags. GetProperty reads a named property as a
 * string, as the policy dialog does for its ActiveSync and OWA policy names.
 * GetRecipientProperties takes the connection to load the object's recipient data through.
 */
using System;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Models;

namespace LordeTro.ExchangeTasks.Interfaces
{
    /// <summary>
    /// Represent an object selected to execute Exchange tasks on
    /// </summary>
    public interface IExchangeObject
    {
        string Id { get; set; }
        string DisplayName { get; set; }
        ObjectClasses Type { get; set; }
        string ExObjectName { get; set; }
        string ExObjectIdentity { get; set; }
        string ExchangeAlias { get; set; }
        RecipientType RecipientDisplayType { get; set; }
        RecipientTypeDetails RecipientTypeDetails { get; set; }
        ExchangeVersions ServerVersion { get; set; }
        string OriginalDistinguishedName { get; set; }

        string GetProperty(string propertyName);
        bool IsLegacyExchange { get; }
        bool IsHiddenFromGal { get; }
        bool IsArchiveEnabled { get; }
        bool ForceUpgrade { get; set; }
        void GetRecipientProperties(IExchangeConnection exchangeConnection);
    }
}
