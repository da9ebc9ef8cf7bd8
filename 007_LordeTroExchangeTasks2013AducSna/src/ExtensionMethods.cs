/*
 * Turns a directory property value into a RecipientType by parsing it as an integer and matching
 * it against four fixed codes; a missing, non-numeric or unlisted value yields Invalid.
 */
using System;
using System.DirectoryServices;

using LordeTro.Shared.Domain;

namespace LordeTro.ExchangeTasks2013.AducSnapin
{
  public static class ExtensionMethods
  {
    public static RecipientType ToRecipientType(this PropertyValueCollection adProperty)
    {
      if (adProperty == null || adProperty.Value == null)
      {
        return RecipientType.Invalid;
      }

      int msExchRecipientTypeDetails;

      // The value is parsed from its string form, so a number held as text still matches;
      // non-numeric text or a number outside Int32 range returns Invalid instead of throwing.
      if (Int32.TryParse(adProperty.Value.ToString(), out msExchRecipientTypeDetails) == false)
      {
        return RecipientType.Invalid;
      }

      switch (msExchRecipientTypeDetails)
      {
        case 1073741824:
          {
            return RecipientType.Group;
          }
        case 6:
          {
            return RecipientType.User;
          }
        case 1073741833:
          {
            return RecipientType.Contact;
          }
        case 1:
          {
            return RecipientType.Computer;
          }
      }

      // Any code not in the switch lands here; for example, 2 returns Invalid.
      return RecipientType.Invalid;
    }
  }
}
