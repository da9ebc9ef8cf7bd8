using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Security.Authentication;
using System.Threading;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Helpers;
using LordeTro.Shared.Domain.Models;
using LordeTro.Shared.Domain.PowerShell;
using Microsoft.Win32;
using Xunit;

namespace Shared.Tests
{
    /// <summary>
    /// PowerShellExecutor against the Exchange stand-in (stubs/System.Management.Automation and its
    /// ExchangeStore.xml, server ex01.contoso.local). The store is one per process, so each test
    /// changes only values of its own.
    /// </summary>
    public class DomainTests
    {
        private const ExchangeVersions Version = ExchangeVersions.ExchangeServer2010Sp1;

        private static PowerShellExecutor ConnectedExecutor()
        {
            var executor = PowerShellExecutor.GetInstance("test-" + Guid.NewGuid());
            executor.ConnectExchangeOnPremise("ex01.contoso.local");
            return executor;
        }

        private static PsObj GetMailbox(PowerShellExecutor executor, string identity)
        {
            var result = executor.RunCmdletCommand(new CmdletCommand(identity, "Get-MailBox", "Get-MailBox", Version));
            return new PsObj(result.Single());
        }

        [Fact]
        public void PowerShellExecutor_ConnectOnPremise_RunsCmdletCommand_SetThenGetShowsChange()
        {
            var executor = ConnectedExecutor();
            Assert.True(executor.IsExchangeConnected);

            var set = new CmdletCommand("jsmith", "Set Custom Attributes", "Set-MailBox", Version);
            var floor = "Floor " + Guid.NewGuid().ToString("N").Substring(0, 6);
            set.CmdletParameters["CustomAttribute3"].CmdletParameterValue = floor;
            executor.RunCmdletCommand(set);
            Assert.Null(executor.Errors);

            var mailbox = GetMailbox(executor, "CN=John Smith,CN=Users,DC=contoso,DC=local");
            Assert.Equal(floor, mailbox["CustomAttribute3"]);
            Assert.Equal("SMTP:john.smith@contoso.com|smtp:jsmith@contoso.local", mailbox["EmailAddresses"]);
        }

        [Fact]
        public void RunCmdletCommand_SendsNullAsClear_AndLeavesMarkedParametersOut()
        {
            var executor = ConnectedExecutor();
            var set = new CmdletCommand("salesdesk", "Message Size Restrictions", "Set-Mailbox", Version);
            set.CmdletParameters["MaxSendSize"].CmdletParameterValue = "10 MB";
            set.CmdletParameters["MaxReceiveSize"].CmdletParameterValue = null;
            executor.RunCmdletCommand(set);

            var mailbox = GetMailbox(executor, "sales@contoso.com");
            Assert.Equal("10 MB", mailbox["MaxSendSize"]);
            Assert.Null(mailbox["MaxReceiveSize"]);
            Assert.Equal("unlimited", mailbox["ProhibitSendQuota"]);
        }

        [Fact]
        public void RunCmdletCommand_UnknownObject_ReportsErrorAndNoOutput()
        {
            var executor = ConnectedExecutor();
            var result = executor.RunCmdletCommand(new CmdletCommand("nobody", "Get-MailBox", "Get-MailBox", Version));
            Assert.Empty(result);
            Assert.Contains("couldn't be found", executor.Errors.Single().ToString());
        }

        [Fact]
        public void RunCmdletCommand_UnknownCmdlet_ThrowsCommandNotFoundMessage()
        {
            var executor = ConnectedExecutor();
            var ex = Assert.Throws<ApplicationException>(() => executor.RunCmdletCommand(new CmdletCommand("jsmith", "Do", "Get-NoSuchThing", Version)));
            Assert.Contains("is not recognized", ex.Message);
        }

        [Fact]
        public void RunCmdletCommand_WithoutConnection_IsRefused()
        {
            var executor = PowerShellExecutor.GetInstance("test-" + Guid.NewGuid());
            Assert.False(executor.IsExchangeConnected);
            Assert.Throws<ApplicationException>(() => executor.RunCmdletCommand(new CmdletCommand("jsmith", "Get-MailBox", "Get-MailBox", Version)));
        }

        [Fact]
        public void ConnectExchangeOnPremise_UnknownServer_Throws()
        {
            var executor = PowerShellExecutor.GetInstance("test-" + Guid.NewGuid());
            var ex = Assert.Throws<ApplicationException>(() => executor.ConnectExchangeOnPremise("nosuch.contoso.local"));
            Assert.Contains("nosuch.contoso.local", ex.Message);
            Assert.False(executor.IsExchangeConnected);
        }

        [Fact]
        public void ConnectExchangeOnline_WithCredential_RunsCmdlets_EmptyPasswordRefused()
        {
            var executor = PowerShellExecutor.GetInstance("test-" + Guid.NewGuid());
            Assert.Throws<AuthenticationException>(() => executor.ConnectExchangeOnline("admin@vx.onmicrosoft.com", ""));
            Assert.False(executor.IsExchangeConnected);

            executor.ConnectExchangeOnline("admin@vx.onmicrosoft.com", "Secret1");
            Assert.True(executor.IsExchangeOnlineConnected);
            Assert.Equal("John Smith", GetMailbox(executor, "jsmith")["Name"]);
        }

        [Fact]
        public void ConnectMsolService_AnotherUser_SignsInWithOwnCredential()
        {
            var executor = PowerShellExecutor.GetInstance("test-" + Guid.NewGuid());
            executor.ConnectMsolService("admin@vx.onmicrosoft.com", "Secret1", null, false);
            Assert.True(executor.IsMsonlineConnected);

            // A second user with a mistyped password is refused, also when tried again, and then signs in.
            Assert.Throws<RuntimeException>(() => executor.ConnectMsolService("helpdesk@vx.onmicrosoft.com", "", null, false));
            Assert.Throws<RuntimeException>(() => executor.ConnectMsolService("helpdesk@vx.onmicrosoft.com", "", null, false));
            executor.ConnectMsolService("helpdesk@vx.onmicrosoft.com", "Secret2", null, false);
            Assert.True(executor.IsMsonlineConnected);
        }

        [Fact]
        public void RunCommand_Script_AssignsVariablesAndRunsPipeline()
        {
            var executor = ConnectedExecutor();
            var result = executor.RunCommand("$UB_Department = 'Sales'; \r\nGet-Recipient -Filter \"Department -eq '$UB_Department'\" | Where-Object {$_.RecipientTypeDetails -like '*Mailbox'} | Select-Object Name,Alias");
            Assert.Null(executor.Errors);
            Assert.Equal(new[] { "John Smith", "Sales Desk" }, result.Select(r => new PsObj(r)["Name"]).OrderBy(n => n));
        }

        [Fact]
        public void RunCmdletCommandAsync_DeliversDataThenEnd()
        {
            var executor = ConnectedExecutor();
            var received = new List<PSObject>();
            var ended = new ManualResetEventSlim();
            var command = new CmdletCommand("*", "Get-MailboxPermission", "Get-MailboxPermission", Version);
            command.CmdletParameters["Identity"].CmdletParameterValue = "salesdesk";
            executor.RunCmdletCommandAsync(command, data => { lock (received) received.AddRange(data); }, data => ended.Set());
            Assert.True(ended.Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal("CONTOSO\\jsmith", new PsObj(received.Single())["User"]);
        }

        [Fact]
        public void RunCommandAsync_StopAsync_EndsRunWithStopReason()
        {
            var executor = ConnectedExecutor();
            var ended = new ManualResetEventSlim();
            // The first output stops the run before its second statement.
            executor.RunCommandAsync("Write-Output 1; Write-Output 2", data => executor.StopAsync(), data => { if (data == null) ended.Set(); });
            Assert.True(ended.Wait(TimeSpan.FromSeconds(10)));
            Assert.Contains("stopped", executor.Errors.Single().ToString());
        }

        [Fact]
        public void GroupPolicy_CheckPolicySetting_ReadsUserPolicyWhenLicensed()
        {
            GroupPolicy.GroupPolicyInit("SharedTests" + Guid.NewGuid().ToString("N"));
            var keyPath = GroupPolicy.GetPolicyKeyPath(@"\General");
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(keyPath))
                {
                    key.SetValue("Debug mode on", 1, RegistryValueKind.DWord);
                    key.SetValue("Configure Retention Policy", 0, RegistryValueKind.DWord);
                }
                Assert.Equal(GroupPolicySettings.Enabled, GroupPolicy.CheckPolicySetting(true, @"\General", "Debug mode on"));
                Assert.Equal(GroupPolicySettings.Disabled, GroupPolicy.CheckPolicySetting(true, @"\General", "Configure Retention Policy"));
                Assert.Equal(GroupPolicySettings.NotConfigured, GroupPolicy.CheckPolicySetting(true, @"\General", "Configure OWA Policy"));
                Assert.Equal(GroupPolicySettings.NotConfigured, GroupPolicy.CheckPolicySetting(false, @"\General", "Debug mode on"));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(keyPath, false);
            }
        }
    }
}
