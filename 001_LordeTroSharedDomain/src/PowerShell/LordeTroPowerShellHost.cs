using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Management.Automation;
using System.Management.Automation.Host;
using System.Reflection;
using System.Security;
using System.Threading;
using LordeTro.Shared.Infrastructure;

namespace LordeTro.Shared.Domain.PowerShell
{
    /// <summary>
    /// The PowerShell host of a PowerShellExecutor. Its user interface goes through the executor's
    /// IUserInteraction: progress records become ShowProgress calls, and in GraphicalUi mode nothing is
    /// written to the console and prompts take their default answer.
    /// </summary>
    internal sealed class LordeTroPowerShellHost : PSHost
    {
        private readonly PowerShellExecutor _executor;
        private readonly Guid _instanceId = Guid.NewGuid();
        private readonly LordeTroPowerShellHostUserInterface _ui;

        public LordeTroPowerShellHost(PowerShellExecutor executor)
        {
            _executor = executor;
            _ui = new LordeTroPowerShellHostUserInterface(executor);
        }

        public override string Name { get { return "LordeTroPowerShellHost"; } }

        public override Version Version { get { return Assembly.GetExecutingAssembly().GetName().Version; } }

        public override Guid InstanceId { get { return _instanceId; } }

        public override PSHostUserInterface UI { get { return _ui; } }

        public override CultureInfo CurrentCulture { get { return Thread.CurrentThread.CurrentCulture; } }

        public override CultureInfo CurrentUICulture { get { return Thread.CurrentThread.CurrentUICulture; } }

        /// <summary>
        /// An "exit" in a script is recorded on the executor.
        /// </summary>
        public override void SetShouldExit(int exitCode)
        {
            _executor.ShouldExit = true;
            _executor.ExitCode = exitCode;
        }

        public override void EnterNestedPrompt()
        {
            throw new NotImplementedException("Nested prompts are not supported by this host.");
        }

        public override void ExitNestedPrompt()
        {
            throw new NotImplementedException("Nested prompts are not supported by this host.");
        }

        public override void NotifyBeginApplication()
        {
        }

        public override void NotifyEndApplication()
        {
        }
    }

    /// <summary>
    /// Output of the host: in Console mode to the console, always to the log; progress to the
    /// executor's IUserInteraction.
    /// </summary>
    internal sealed class LordeTroPowerShellHostUserInterface : PSHostUserInterface
    {
        private readonly PowerShellExecutor _executor;
        private readonly LordeTroPowerShellRawUserInterfaceConsole _rawUi = new LordeTroPowerShellRawUserInterfaceConsole();

        public LordeTroPowerShellHostUserInterface(PowerShellExecutor executor)
        {
            _executor = executor;
        }

        private bool IsConsole { get { return _executor.WorkMode == UiMode.Console; } }

        public override PSHostRawUserInterface RawUI { get { return _rawUi; } }

        public override string ReadLine()
        {
            return IsConsole ? Console.ReadLine() : string.Empty;
        }

        public override SecureString ReadLineAsSecureString()
        {
            var secure = new SecureString();
            foreach (char c in ReadLine() ?? string.Empty) secure.AppendChar(c);
            return secure;
        }

        public override void Write(string value)
        {
            if (IsConsole) Console.Write(value);
        }

        public override void Write(ConsoleColor foregroundColor, ConsoleColor backgroundColor, string value)
        {
            Write(value);
        }

        public override void WriteLine(string value)
        {
            Logger.Instance.WriteToLogFile(value, EventSeverity.Debug);
            if (IsConsole) Console.WriteLine(value);
        }

        public override void WriteErrorLine(string value)
        {
            Logger.Instance.WriteToLogFile(value, EventSeverity.Error);
            if (IsConsole) Console.Error.WriteLine(value);
        }

        public override void WriteDebugLine(string message)
        {
            Logger.Instance.WriteToLogFile(message, EventSeverity.Debug);
        }

        public override void WriteVerboseLine(string message)
        {
            Logger.Instance.WriteToLogFile(message, EventSeverity.Debug);
        }

        public override void WriteWarningLine(string message)
        {
            Logger.Instance.WriteToLogFile(message, EventSeverity.Warning);
            if (IsConsole) Console.WriteLine("WARNING: " + message);
        }

        public override void WriteProgress(long sourceId, ProgressRecord record)
        {
            if (_executor.UserInteraction == null || record == null) return;
            _executor.UserInteraction.ShowProgress(record.Activity, record.StatusDescription, record.CurrentOperation, true,
                record.PercentComplete, record.SecondsRemaining, record.RecordType != ProgressRecordType.Completed);
        }

        public override Dictionary<string, PSObject> Prompt(string caption, string message, Collection<FieldDescription> descriptions)
        {
            var answers = new Dictionary<string, PSObject>();
            if (IsConsole && !string.IsNullOrEmpty(message)) Console.WriteLine(message);
            foreach (var field in descriptions)
            {
                if (IsConsole) Console.Write(field.Name + ": ");
                answers[field.Name] = new PSObject(ReadLine() ?? string.Empty);
            }
            return answers;
        }

        /// <summary>
        /// Without a console no credential can be asked for, and null stands for a cancelled prompt.
        /// </summary>
        public override PSCredential PromptForCredential(string caption, string message, string userName, string targetName)
        {
            return PromptForCredential(caption, message, userName, targetName, PSCredentialTypes.Default, PSCredentialUIOptions.Default);
        }

        public override PSCredential PromptForCredential(string caption, string message, string userName, string targetName,
            PSCredentialTypes allowedCredentialTypes, PSCredentialUIOptions options)
        {
            if (!IsConsole) return null;
            Console.WriteLine(message);
            if (string.IsNullOrEmpty(userName))
            {
                Console.Write("User: ");
                userName = Console.ReadLine();
            }
            Console.Write("Password for " + userName + ": ");
            return string.IsNullOrEmpty(userName) ? null : new PSCredential(userName, ReadLineAsSecureString());
        }

        /// <summary>
        /// In GraphicalUi mode the default choice is taken.
        /// </summary>
        public override int PromptForChoice(string caption, string message, Collection<ChoiceDescription> choices, int defaultChoice)
        {
            if (!IsConsole) return defaultChoice;
            Console.WriteLine(message);
            for (int i = 0; i < choices.Count; i++) Console.WriteLine("[{0}] {1}", i, choices[i].Label);
            int answer;
            return int.TryParse(Console.ReadLine(), out answer) && answer >= 0 && answer < choices.Count ? answer : defaultChoice;
        }
    }
}
