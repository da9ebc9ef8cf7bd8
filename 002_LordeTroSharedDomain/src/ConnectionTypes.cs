/*
 * Flag values for the kinds of remote connection. ExchangeAny combines the three Exchange bits as
 * 1|2|4 = 7, and MsOnline = 8 stays outside it. Also holds the Exchange connect choices and the
 * ObjectClasses that AdFunctions matches against objectClass.
 */
using System;

namespace LordeTro.Shared.Domain
{

    [Flags]
    enum ConnectionTypes
    {
        None = 0,
        Exchange = 1,
        Exchange2007Snapin = 2,
        ExchangeOnline = 4,
        ExchangeAny = Exchange | Exchange2007Snapin | ExchangeOnline,
        MsOnline = 8
    }

    enum ExchangeConnectionOption
    {
        ExchangeAutoConnectAndPrompt,
        ExchangeConnectToSpecificServer,
    }

    public enum ObjectClasses
    {
        Unknown,
        User,
        Group,
        Contact,
        Computer,
        DynamicDistributionList,
        OrganizationUnit,
        Container,
        Domain,
        BuiltIn,
        Policy
    }
}
