namespace LordeTro.XtraBanner.CpServiceHost.ConfigurationPoint {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal interface ITransportRulesServiceCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ITransportRulesService/NotifyUpdate")]
        void NotifyUpdate(LordeTro.XtraBanner.Common.NotificationType notificationType, string siteId);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ObjectClasses", Namespace="http://schemas.datacontract.org/2004/07/LordeTro.Shared.Domain")]
    internal enum ObjectClasses : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        User = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Group = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Contact = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Computer = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DynamicDistributionList = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OrganizationUnit = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Container = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Domain = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BuiltIn = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Policy = 10,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RecipientType", Namespace="http://schemas.datacontract.org/2004/07/LordeTro.Shared.Domain")]
    internal enum RecipientType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UserMailbox = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MailUser = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MailContact = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MailUniversalDistributionGroup = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MailUniversalSecurityGroup = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DynamicDistributionGroup = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NonExchangeUser = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NonExchangeContact = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NonExchangeGroup = 9,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="UniqueIdFormat", Namespace="http://schemas.datacontract.org/2004/07/LordeTro.Shared.Domain")]
    internal enum UniqueIdFormat : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DistinguishedName = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LoginName = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DomainBackSlashLoginName = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SmtpAddress = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ObjectGuid = 4,
    }
}
