using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Net;
using System.Net.NetworkInformation;
using System.Security;
using System.Security.Authentication;

using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;
using LordeTro.Shared.Infrastructure.Models;
using LordeTro.Shared.Domain.Properties;

namespace LordeTro.Shared.Domain.PowerShell
{
    /// <summary>
    /// Runs PowerShell commands for the mail server and directory connections. Instances are kept
    /// per name in a shared dictionary, and each instance owns one runspace that it reuses across
    /// calls. The _connectionTypes flags record which connections were made; most run methods check
    /// those flags before they execute anything.
    /// </summary>
    public sealed class PowerShellExecutor
    {
        private const int MaxScriptLengthToLog = 300;
        private const string PowershellSnapinExchange2007 = "Microsoft.Exchange.Management.PowerShell.Admin";
        private const string PowershellSnapinExchange2010 = "Microsoft.Exchange.Management.PowerShell.E2010";
        /// <summary>
        /// This field is static, so every named instance shares it. Connecting as a user under one
        /// instance lets ConnectMsolService skip reconnecting that same user under another
        /// instance.
        /// </summary>
        private static string _lastConnectedMsolUser = string.Empty;
        /// <summary>
        /// This dictionary is guarded by locking on itself in GetInstance and RemoveInstance. Any
        /// other access to it must take the same lock.
        /// </summary>
        private static readonly Dictionary<string, PowerShellExecutor> Instances = new Dictionary<string, PowerShellExecutor>();

        readonly LordeTroPowerShellHost _myHost;
        private ConnectionTypes _connectionTypes;
        private DataEndEventHandler _dataEndEventHandler;
        private DataReadyEventHandler _dataReadyEventHandler;

        /// <summary>
        ///     State of the "Microsoft.Exchange.Management.PowerShell.Admin" PowerShell Console Snap-in.
        /// </summary>
        private ExchangeCompatibilitySnapinState _isExchange2007SnapinLoaded;

        private Pipeline _pipeline;
        private PSCredential _psCredential;

        /// <summary>
        ///     Current Powershell Runspace
        /// </summary>
        private Runspace _runspace;

        /// <summary>
        ///     Powershell Runspace Configuration used to load Powershell Console Snap-Ins
        /// </summary>
        private RunspaceConfiguration _runSpaceConfig;

        private const string DefaultInstanceName = "default";
        private readonly object _syncRoot = new object();

        /// <summary>
        /// The constructor is private, so instances can only be created through GetInstance.
        /// </summary>
        private PowerShellExecutor(UiMode workMode, IUserInteraction userInteraction)
        {
            WorkMode = workMode;
            UserInteraction = userInteraction;
            _myHost = new LordeTroPowerShellHost(this);
        }

        public IUserInteraction UserInteraction { get; set; }

        /// <summary>
        ///     Work Mode used. Tells the Executor if it has to display progress bars and messages or not.
        /// </summary>
        internal UiMode WorkMode { get; private set; }

        internal bool ShouldExit { private get; set; }
        internal int ExitCode { private get; set; }

        public Collection<object> Errors { get; private set; }

        public bool IsExchangeConnected
        {
            get { return (_connectionTypes & ConnectionTypes.ExchangeAny) != 0; }
        }

        public bool IsExchangeOnlineConnected
        {
            get { return (_connectionTypes & ConnectionTypes.ExchangeOnline) == ConnectionTypes.ExchangeOnline; }
        }

        public bool IsMsonlineConnected
        {
            get { return (_connectionTypes & ConnectionTypes.MsOnline) == ConnectionTypes.MsOnline; }
        }

        public bool IsSnapinAvailable
        {
            get
            {
                return ((_connectionTypes & ConnectionTypes.Exchange2007Snapin) == ConnectionTypes.Exchange2007Snapin) &&
                       _isExchange2007SnapinLoaded == ExchangeCompatibilitySnapinState.Initialized;
            }
        }

        /// <summary>
        ///     Sets PS execution policy
        /// </summary>
        public void SetExecutionPolicy()
        {
            Logger.Instance.WriteToLogFile("Set Execution Policy: RemoteSigned for current process");

            try
            {
                // The execution policy is set for the current process scope only. Because
                // checkConnection is false, this works before any Exchange connection exists. Any
                // failure is only logged.
                var command = new CmdletCommand("", "Set-ExecutionPolicy", "Set-ExecutionPolicy",
                    ExchangeVersions.ExchangeServer2010Sp1);
                command.CmdletParameters["ExecutionPolicy"].CmdletParameterValue = "RemoteSigned";
                command.CmdletParameters["Scope"].CmdletParameterValue = "Process";
                command.CmdletParameters["Force"].CmdletParameterValue = true;
                command.CmdletParameters["ErrorAction"].CmdletParameterValue = "SilentlyContinue";

                RunCmdletCommand(command, false);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "SetExecutionPolicy");
            }
        }

        /// <summary>
        ///     Check if the active session is broken
        /// </summary>
        /// <returns>true if broken</returns>
        public bool IsPssessionBroken()
        {
            if (!IsExchangeConnected)
                return false;

            Collection<PSObject> result = RunCommand("Get-PsSession");
            if (result == null)
                return false;

            bool retVal = false;
            foreach (PSObject psObject in result)
            {
                // Only sessions that expose a Runspace member are considered. The result reflects
                // the last such session in the list, not whether any of them is broken.
                Runspace rs = psObject.Members["Runspace"] == null ? null : psObject.Members["Runspace"].Value as Runspace;
                if (rs != null)
                    retVal = rs.RunspaceStateInfo.State == RunspaceState.Broken;
            }

            return retVal;
        }

        /// <summary>
        ///     Get an instance of this class
        /// </summary>    
        public static PowerShellExecutor GetInstance(string instanceName)
        {
            // Asking twice for the same name returns the same object. A new instance always starts
            // in Console mode with a NullUserInteraction. Callers that want progress shown must
            // set UserInteraction themselves or pass a progress object to ConnectMsolService.
            lock (Instances)
            {
                PowerShellExecutor instance;

                if (!Instances.TryGetValue(instanceName, out instance))
                {
                    instance = new PowerShellExecutor(UiMode.Console, new NullUserInteraction());
                    Instances.Add(instanceName, instance);
                }

                return instance;
            }
        }

        /// <summary>
        ///     Removes the PowerShell instance
        /// </summary>
        /// <param name="instanceName"></param>
        /// <see cref="Instance" />
        public static void RemoveInstance(string instanceName)
        {
            lock (Instances)
            {
                PowerShellExecutor instance;

                if (Instances.TryGetValue(instanceName, out instance))
                {
                    // The runspace is disposed before the entry is removed. A caller still holding
                    // the old reference keeps an executor whose runspace has been disposed.
                    instance.Dispose();
                    Instances.Remove(instanceName);
                }
            }
        }

        /// <summary>
        ///     Removes the PowerShell instance
        /// </summary>
        /// <see cref="Instance" />
        public static void RemoveInstance()
        {
            RemoveInstance(DefaultInstanceName);
        }

        public static PowerShellExecutor Instance
        {
            get { return GetInstance(DefaultInstanceName); }
        }

        /// <summary>
        ///     Connects to the local Exchange server using console snap-ins. Ignores UserInteraction.
        /// </summary>
        /// <returns>true if connected, false, if not</returns>
        public bool ConnectExchangeLocal()
        {
            Logger.Instance.WriteToLogFile("ConnectExchangeLocal: Connecting to local Exchange server using PS snapins");
            // The connection is tried in a fixed order: the 2007 snap-in, then the 2010 snap-in,
            // then a remote connection to this machine's FQDN. The first one that succeeds returns
            // true, and each failure is logged before the next step is tried.
            try
            {
                InitializeEx2007SnapIn();
                return true;
            }
            catch (Exception ex) { Logger.Instance.WriteException(ex, "ConnectExchangeLocal (2007)", EventSeverity.Information); }

            try
            {
                InitializeEx2010SnapIn();
                return true;
            }
            catch (Exception ex) { Logger.Instance.WriteException(ex, "ConnectExchangeLocal (2010)", EventSeverity.Information); }

            //  In case the user doesn't have enough rights to call InitializeEx201(0|7)SnapIn, it might also be
            //  a Exchange 8.0 remote PS connection
            string machineName = "";

            try
            {
                //  compose the fqdn of the local machine
                string dn = IPGlobalProperties.GetIPGlobalProperties().DomainName;
                string hn = Dns.GetHostName();

                // Example: host "srv1" in domain "corp.local" gives "srv1.corp.local". When the
                // host name already contains the domain, it is used as it is.
                if (!hn.Contains(dn))
                {
                    machineName = hn + "." + dn;
                }
                else
                {
                    machineName = hn;
                }

                // No credentials are passed here, so the remote connection runs as the current
                // process identity.
                ConnectExchangeOnPremise(machineName);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, string.Format("ConnectExchangeLocal (Remote {0})", machineName),
                    EventSeverity.Warning);
            }

            Logger.Instance.WriteToLogFile("ConnectExchangeLocal: Could not connect to local Exchange server using PS snapins", EventSeverity.Warning);
            return false;
        }

        /// <summary>
        ///     Connects to the Exchange On Premise, automatically finding the right Exchange Server
        /// </summary>
        public void ConnectExchangeOnPremise()
        {
            //  enforced that cmdlet is full credentials

            Logger.Instance.WriteToLogFile("Connecting to Exchange server with auto-discovery");

            //  check if Exchange 2007 snap-in connection is possible
            //  at least one test in a PS session with snap-in loaded failed with DCOM connection access denied
            //  so we try this anyway first 

            ConnectExchange2007();

            //  connect using Exchange 2010 PS cmdlet
            try
            {
                var command = new CmdletCommand("", "Connect-ExchangeServer", "Connect-ExchangeServer", ExchangeVersions.ExchangeServer2010Sp1);
                command.CmdletParameters["Auto"].CmdletParameterValue = true;
                // This marker string tells BuildCmdlet to leave the parameter out entirely. With
                // -Auto, neither a server nor a credential is sent.
                command.CmdletParameters["ServerFQDN"].CmdletParameterValue = "RemoveParameterFromParametersCollection";
                command.CmdletParameters["Credential"].CmdletParameterValue = "RemoveParameterFromParametersCollection";

                RunCmdletCommand(command, false);

                if (Errors != null && Errors.Count > 0)
                    throw new ApplicationException(Errors[0].ToString());

                _connectionTypes |= ConnectionTypes.Exchange;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "ConnectExchangeOnPremise", EventSeverity.Warning);
                throw;
            }
        }

        /// <summary>
        ///     Connect to the Exchange environment
        /// </summary>
        /// <param name="serverName">Exchange server name</param>
        /// <param name="userName">User name</param>
        /// <param name="password">User password</param>
        public void ConnectExchangeOnPremise(string serverName, string userName = "", string password = "")
        {
            // A user name without a password is rejected before any connection attempt. A password
            // without a user name is accepted and simply sends no credential.
            if ((userName != "") && (password == ""))
                throw new AuthenticationException("Password is blank!");

            //  enforced that cmdlet is full credentials

            Logger.Instance.WriteToLogFile(string.Format("Connect Exchange server {0}, User: {1}", serverName, userName));

            //  check if Exchange 2007 snap-in connection is possible
            //  at least one test in a PS session with snap-in loaded failed with DCOM connection access denied
            //  so we try this anyway first 
            //  Exchange 2007 has to be connected as full credential
            ConnectExchange2007();

            //  connect using Exchange 2010 PS cmdlet
            try
            {
                var command = new CmdletCommand("", "Connect-ExchangeServer", "Connect-ExchangeServer", ExchangeVersions.ExchangeServer2010Sp1);
                command.CmdletParameters["Auto"].CmdletParameterValue = false;
                command.CmdletParameters["ServerFQDN"].CmdletParameterValue = serverName;
                // A credential is attached only when both the user name and the password are
                // non-empty. Otherwise the marker value drops the parameter.
                if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(password))
                {
                    PSCredential cred = PsHelpers.GetPsCredential(userName, password);
                    command.CmdletParameters["Credential"].CmdletParameterValue = cred;
                }
                else
                {
                    command.CmdletParameters["Credential"].CmdletParameterValue = "RemoveParameterFromParametersCollection";
                }

                RunCmdletCommand(command, false);

                // Errors belong to the last synchronous run, so they are read immediately after
                // it. Any error fails the connect, and an authentication failure anywhere in the
                // list becomes an AuthenticationException. In both cases the message is taken from
                // the first error.
                if (Errors != null)
                {
                    if (Errors.Count > 0)
                    {
                        foreach (object error in Errors)
                        {
                            if (error.ToString().Contains("(Authentication Failure)"))
                            {
                                throw new AuthenticationException(Errors[0].ToString());
                            }
                        }

                        throw new ApplicationException(Errors[0].ToString());
                    }
                }

                // The Exchange flag is added only when the run produced no errors.
                _connectionTypes |= ConnectionTypes.Exchange;
            }
            catch (AuthenticationException authEx)
            {
                Logger.Instance.WriteException(authEx, "ConnectExchangeOnPremise", EventSeverity.Warning);
                throw authEx;
            }
            catch (ApplicationException appEx)
            {
                Logger.Instance.WriteException(appEx, "ConnectExchangeOnPremise", EventSeverity.Warning);
                throw appEx;
            }
            catch (RuntimeException rtEx)
            {
                Logger.Instance.WriteException(rtEx, "ConnectExchangeOnPremise", EventSeverity.Warning);
                throw rtEx;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "ConnectExchangeOnPremise", EventSeverity.Error);
                throw;
            }
        }

        public void ConnectExchangeOnline(string userName, string password)
        {
            try
            {
                Logger.Instance.WriteToLogFile("Connect Exchange Online " + userName);

                //  enforced that cmdlet is full credentials
                PSCredential cred = PsHelpers.GetPsCredential(userName, password);
                var command = new CmdletCommand("", "ConnectExchangeOnline", "ConnectExchangeOnline", ExchangeVersions.ExchangeServer2010Sp1);
                command.CmdletParameters["Credential"].CmdletParameterValue = cred;

                RunCmdletCommand(command, false);

                if (Errors != null)
                {
                    if (Errors.Count > 0)
                    {
                        // Both "Access is denied." and a credential prompt in the first error are
                        // treated as bad credentials. Any other error becomes an
                        // ApplicationException.
                        if ((Errors[0].ToString().Contains("Access is denied.")) ||
                            (Errors[0].ToString().Contains("PromptForCredential")))
                        {
                            throw new AuthenticationException(Errors[0].ToString());
                        }
                        throw new ApplicationException(Errors[0].ToString());
                    }
                }

                // This is an assignment, not an OR. Connecting to Exchange Online drops every
                // other connection flag, including MsOnline.
                _connectionTypes = ConnectionTypes.ExchangeOnline;
            }
            catch (ParameterBindingException bindingException)
            {
                Logger.Instance.WriteException(bindingException, "ConnectExchangeOnline");
                throw new Exception(Resources.MESSAGE_ONLINE_CONNECTION_FAILED);
            }
        }

        /// <param name="userName">Tenant UserName</param>
        /// <param name="password">Tenant Password</param>
        /// <param name="connectionProgress">Allows the user to see wait messages</param>
        /// <param name="checkExchangeConnection">Allows the user to bypass Exchange connections</param>
        public void ConnectMsolService(string userName, string password, IUserInteraction connectionProgress = null,
            bool checkExchangeConnection = true)
        {
            //  The MsolService connection is bonded to the exchange connection
            //  So if it's connected to Exchange Online it should be also connected to Msol Service otherwise
            //  it will not give administrative permissions.
            if (IsMsonlineConnected && _psCredential != null)
            {
                // When the same user is already connected, nothing else runs, including the
                // progress display.
                if (_lastConnectedMsolUser == userName)
                {
                    return;
                }
            }

            try
            {
                if (connectionProgress != null)
                    UserInteraction = connectionProgress;

                // UserInteraction is assumed non-null here; it is never null after construction
                // unless a caller sets it to null. The finally block always hides the progress
                // indicator again, even when connecting throws.
                UserInteraction.ShowProgress(Resources.MESSAGE_CONNECTING_MSONLINE, string.Empty, string.Empty, false, 0, 0, true);

                SecureString ss = new SecureString();
                // Each character of the password is copied into a SecureString because
                // PSCredential requires one.
                foreach (char c in password) ss.AppendChar(c);

                _psCredential = new PSCredential(userName, ss);
                ConnectMsolService(checkExchangeConnection);
            }
            finally
            {
                UserInteraction.ShowProgress(string.Empty, string.Empty, string.Empty, false, 0, 0, false);
            }
        }

        /// <summary>
        ///     Connect to Msol service environment
        /// </summary>
        /// <param name="checkConnection">
        ///     Check for MSOL connection, also connect if needed
        /// </param>
        private void ConnectMsolService(bool checkConnection = true)
        {
            // This method requires _psCredential to be set by the public overload beforehand. It
            // reconnects when the user changed or when the MsOnline flag is missing.
            if ((_lastConnectedMsolUser != _psCredential.UserName) || !IsMsonlineConnected)
            {
                //  enforced that cmdlet is full credentials
                Logger.Instance.WriteToLogFile("Connect Msol Service " + _psCredential.UserName);

                var command = new CmdletCommand("", "ConnectMsolService", "ConnectMsolService", ExchangeVersions.ExchangeServer2010Sp1);
                command.CmdletParameters["Credential"].CmdletParameterValue = _psCredential;

                // With checkConnection true, this throws unless some Exchange connection flag is
                // already set. This is why the directory connection normally follows an Exchange
                // connection.
                RunCmdletCommand(command, checkConnection);

                if (Errors != null && Errors.Count > 0)
                {
                    _connectionTypes &= ~ConnectionTypes.MsOnline;
                    throw new ApplicationException(Errors[0].ToString());
                }

                // The user is recorded only once connected, so a refused user is tried again.
                _lastConnectedMsolUser = _psCredential.UserName;
                _connectionTypes |= ConnectionTypes.MsOnline;
            }
        }

        /// <summary>
        ///     Execute a PS command (.ps1 script)
        /// </summary>
        /// <param name="commandText">Path of the command (.ps1 script)</param>
        public Collection<PSObject> RunCommand(string commandText)
        {
            InitRunspace(false);
            Pipeline pipeline = _runspace.CreatePipeline();
            pipeline.Commands.Add(new Command(commandText, true));
            Collection<PSObject> psObject = pipeline.Invoke();

            if (pipeline.Error != null && pipeline.Error.Count > 0)
            {
                // Errors is replaced on every run: it becomes null when there are none. Callers
                // must read it before starting another command.
                Errors = pipeline.Error.ReadToEnd();
            }
            else Errors = null;
            pipeline.Dispose();

            return psObject;
        }

        public Collection<PSObject> RunExchangeCommand(string commandText)
        {
            // This call is refused unless some Exchange connection flag is set, even though
            // RunCommand itself needs no connection.
            if ((_connectionTypes & ConnectionTypes.ExchangeAny) == 0)
            {
                //  There isn't a valid Exchange Connection throw an exception
                throw new ApplicationException(Resources.MESSAGE_NOT_CONNECTED);
            }

            return RunCommand(commandText);
        }

        public void RunExchangeCommandVoid(string commandText)
        {
            RunExchangeCommand(commandText);
        }

        public string RunExchangeCommandString(string commandText)
        {
            return string.Join(Environment.NewLine, RunExchangeCommand(commandText).Select(o => Convert.ToString(o)));
        }

        /// <summary>
        ///     Execute an Msol command
        /// </summary>
        /// <param name="command">
        ///     Powershell command available in the standard Console as cmdlet and with a compatibility fxt file
        /// </param>
        public Collection<PSObject> RunMsolCmdlet(CmdletCommand command)
        {
            // This reconnects only if the user or the MsOnline flag changed, and it still requires
            // an existing Exchange connection.
            ConnectMsolService();
            Collection<PSObject> psObject = RunCmdletCommand(command, false);

            return psObject;
        }

        /// <summary>
        ///     Execute a Powershel Command
        /// </summary>
        /// <param name="command">
        ///     Powershell command available in the standard Console as cmdlet and with a compatibility fxt file
        /// </param>
        public Collection<PSObject> RunCmdletCommand(CmdletCommand command, bool checkConnection = true)
        {
            if (checkConnection)
            {
                if ((_connectionTypes & ConnectionTypes.ExchangeAny) == 0)
                {
                    //  There isn't a valid Exchange Connection throw an exception
                    throw new ApplicationException(Resources.MESSAGE_NOT_CONNECTED);
                }
            }

            InitRunspace(false);

            Pipeline pipeline = _runspace.CreatePipeline();
            pipeline.Commands.Add(BuildCmdlet(command));
            try
            {
                Collection<PSObject> psObject = pipeline.Invoke();

                // A failed pipeline may report its reason without filling the Error stream. In
                // that case the reason becomes the single entry in Errors.
                if (pipeline.PipelineStateInfo.State == PipelineState.Failed)
                {
                    //  In some exceptions the state is Failed and there isn't an Error collection
                    Errors = new Collection<object> { pipeline.PipelineStateInfo.Reason };
                }
                else
                {
                    if (pipeline.Error != null && pipeline.Error.Count > 0)
                    {
                        Errors = pipeline.Error.ReadToEnd();
                    }
                    else Errors = null;
                }
                pipeline.Dispose();

                return psObject;
            }
            catch (MethodInvocationException ex)
            {
                //  Method invocation exception are thrown in cases where PromptForCredential window has it cancel button pressed
                Logger.Instance.WriteException(ex, "PowerShellExecutor");

                // Cancelling the credential prompt is recognised only by this message text. When
                // it matches, all connection flags are cleared, so later checked calls fail until
                // the caller reconnects.
                if (ex.Message.Contains("Exception calling \"PromptForCredential\""))
                {
                    _connectionTypes = ConnectionTypes.None;
                    throw new ApplicationException(Resources.MESSAGE_CONNECTION_FAILED);
                }
                //  if it wasn't cancelled we just throw it foward
                throw;
            }
            catch (CommandNotFoundException ex)
            {
                Logger.Instance.WriteException(ex, "PowerShellExecutor");
                throw new ApplicationException(Resources.MESSAGE_COMMAND_NOT_FOUND);
            }
        }

        /// <summary>
        ///     Execute a Powershell Command Asynchronously
        /// </summary>
        /// <param name="command">
        ///     Powershell command available in the standard Console as cmdlet and with a compatibility fxt file
        /// </param>
        /// <param name="checkConnection">validate the pssession connectivity or not </param>
        /// <param name="dataReadyEventHandler">
        ///     Function to be invoked when data is ready to read.
        /// </param>
        /// <param name="dataEndEventHandler">
        ///     Function to be invoked when data has finished being returned.
        /// </param>
        public void RunCmdletCommandAsync(CmdletCommand command, DataReadyEventHandler dataReadyEventHandler, DataEndEventHandler dataEndEventHandler,
            bool checkConnection = true)
        {
            if (checkConnection)
            {
                if ((_connectionTypes & ConnectionTypes.ExchangeAny) == 0)
                {
                    //  There isn't a valid Exchange Connection throw an exception
                    throw new ApplicationException(Resources.MESSAGE_NOT_CONNECTED);
                }
            }

            //  dispose any pending pipeline execution.
            if (_pipeline != null)
            {
                _pipeline.Dispose();
            }

            _dataReadyEventHandler = dataReadyEventHandler;
            _dataEndEventHandler = dataEndEventHandler;

            InitRunspace(false);

            _pipeline = _runspace.CreatePipeline();

            Command commandToBeAdded = BuildCmdlet(command);

            _pipeline.Commands.Add(commandToBeAdded);
            // These handlers are attached to the new pipeline only, so a disposed pipeline raises
            // no further events into this instance.
            _pipeline.Output.DataReady += OutputDataReady;
            _pipeline.StateChanged += PipelineStateChanged;

            // Errors is cleared now and set again from PipelineStateChanged when the run ends.
            // Until the end handler runs, Errors reflects no result.
            Errors = null;

            try
            {
                // Input is closed before invoking so that the pipeline does not wait for input
                // that never comes.
                _pipeline.Input.Close();
                _pipeline.InvokeAsync();
            }
            catch (MethodInvocationException ex)
            {
                //  Method invocation exception are thrown in cases where PromptForCredential window has it cancel button pressed
                Logger.Instance.WriteException(ex, "PowerShellExecutor");

                if (ex.Message.Contains("Exception calling \"PromptForCredential\""))
                {
                    _connectionTypes = ConnectionTypes.None;
                    throw new ApplicationException(Resources.MESSAGE_CONNECTION_FAILED);
                }
                //  if it wasn't cancelled we just throw it foward
                throw;
            }
            catch (CommandNotFoundException ex)
            {
                Logger.Instance.WriteException(ex, "PowerShellExecutor");
                throw new ApplicationException(Resources.MESSAGE_COMMAND_NOT_FOUND);
            }
        }

        /// <summary>
        ///     Execute a Powershell Command Asynchronously
        /// </summary>
        /// <param name="command">
        ///     Powershell command available in the standard Console as cmdlet and with a compatibility fxt file
        /// </param>
        /// <param name="checkConnection">validate the pssession connectivity or not </param>
        /// <param name="dataReadyEventHandler">
        ///     Function to be invoked when data is ready to read.
        /// </param>
        /// <param name="dataEndEventHandler">
        ///     Function to be invoked when data has finished being returned.
        /// </param>
        public void RunCommandAsync(string command, DataReadyEventHandler dataReadyEventHandler, DataEndEventHandler dataEndEventHandler,
            bool checkConnection = true)
        {
            if (checkConnection)
            {
                if ((_connectionTypes & ConnectionTypes.ExchangeAny) == 0)
                {
                    //  There isn't a valid Exchange Connection throw an exception
                    throw new ApplicationException(Resources.MESSAGE_NOT_CONNECTED);
                }
            }

            //  dispose any pending pipeline execution.
            if (_pipeline != null)
            {
                _pipeline.Dispose();
            }

            _dataReadyEventHandler = dataReadyEventHandler;
            _dataEndEventHandler = dataEndEventHandler;

            InitRunspace(false);

            _pipeline = _runspace.CreatePipeline();
            _pipeline.Commands.Add(new Command(command, true));
            _pipeline.Output.DataReady += OutputDataReady;
            _pipeline.StateChanged += PipelineStateChanged;

            Errors = null;

            try
            {
                // Input is closed before invoking so that the pipeline does not wait for input
                // that never comes.
                _pipeline.Input.Close();
                _pipeline.InvokeAsync();
            }
            catch (MethodInvocationException ex)
            {
                //  Method invocation exception are thrown in cases where PromptForCredential window has it cancel button pressed
                Logger.Instance.WriteException(ex, "PowerShellExecutor");

                if (ex.Message.Contains("Exception calling \"PromptForCredential\""))
                {
                    _connectionTypes = ConnectionTypes.None;
                    throw new ApplicationException(Resources.MESSAGE_CONNECTION_FAILED);
                }
                //  if it wasn't cancelled we just throw it foward
                throw;
            }
            catch (CommandNotFoundException ex)
            {
                Logger.Instance.WriteException(ex, "PowerShellExecutor");
                throw new ApplicationException(Resources.MESSAGE_COMMAND_NOT_FOUND);
            }
        }

        /// <summary>
        ///     Stops the asynchronous execution of the current pipeline.
        /// </summary>
        public void StopAsync()
        {
            if (_pipeline != null)
            {
                // This only requests a stop. Completion is still reported through
                // PipelineStateChanged on another thread.
                _pipeline.StopAsync();
            }
        }

        private void OutputDataReady(object sender, EventArgs e)
        {
            // This runs on a PowerShell thread and can race with disposal. It returns quietly once
            // no pipeline is set.
            if (_pipeline == null) return;

            Collection<PSObject> dataReady = _pipeline.Output.NonBlockingRead();
            if (_dataReadyEventHandler != null) _dataReadyEventHandler.Invoke(dataReady);
            // The end handler can be called here with the last chunk of data, and again from
            // PipelineStateChanged with null. Handlers must tolerate being called twice.
            if (_pipeline.Output.EndOfPipeline && _dataEndEventHandler != null)
            {
                _dataEndEventHandler.Invoke(dataReady);
            }
        }

        private void PipelineStateChanged(object sender, PipelineStateEventArgs e)
        {
            // On failure or a stop (StopAsync), the end handler always receives null, and the
            // reason or the connection-failed message is placed in Errors for the handler to read.
            if (e.PipelineStateInfo.State == PipelineState.Failed || e.PipelineStateInfo.State == PipelineState.Stopped)
            {
                if (_pipeline.PipelineStateInfo.Reason.Message.Contains("Exception calling \"PromptForCredential\""))
                {
                    _connectionTypes = ConnectionTypes.None;
                    Errors = new Collection<object> { Resources.MESSAGE_CONNECTION_FAILED };
                }
                else
                {
                    Errors = new Collection<object> { _pipeline.PipelineStateInfo.Reason };
                }

                _pipeline.Dispose();
                if (_dataEndEventHandler != null) _dataEndEventHandler.Invoke(null);
                return;
            }

            // Other intermediate states are ignored. Only Failed, Stopped and Completed end the run.
            if (e.PipelineStateInfo.State != PipelineState.Completed) return;

            // In both branches the pipeline is disposed and the end handler gets null. The only
            // difference is whether Errors holds the error stream or null.
            if (_pipeline.Error != null && _pipeline.Error.Count > 0)
            {
                Errors = _pipeline.Error.ReadToEnd();
                _pipeline.Dispose();
                if (_dataEndEventHandler != null) _dataEndEventHandler.Invoke(null);
            }
            else
            {
                Errors = null;
                _pipeline.Dispose();
                if (_dataEndEventHandler != null) _dataEndEventHandler.Invoke(null);
            }
        }

        /// <summary>
        /// Turns a CmdletCommand into a Command while applying version limits and filtering
        /// parameters. Each built command is logged. A command that does not fit the connected
        /// versions is swapped for a script whose text is the incompatible-version message, rather
        /// than causing a throw here.
        /// </summary>
        private Command BuildCmdlet(CmdletCommand psCommand)
        {
            if (psCommand == null)
                return new Command(Resources.MESSAGE_INCOMPATIBLE_VERSION, true);

            Command retCmdlet = new Command(psCommand.CmdletText, psCommand.IsScript);
            string cmdletLogEntry = psCommand.CmdletText;

            //  skip command if trying to use Ex2007 console snap-in, when is not connected to 2007
            if ((psCommand.ObjectServerVersion < ExchangeVersions.ExchangeServer2010Sp1) &&
                psCommand.RequiresSnapin &&
                ((_connectionTypes & ConnectionTypes.Exchange2007Snapin) != ConnectionTypes.Exchange2007Snapin))
            {
                return new Command(Resources.MESSAGE_INCOMPATIBLE_VERSION, true);
            }

            //  skip commmand, if source/target servers are not in the supported version range

            if ((psCommand.ObjectServerVersion <
                 psCommand.CmdletMinSupportedVersion) ||
                (psCommand.ObjectServerVersion >
                 psCommand.CmdletMaxSupportedVersion) ||
                // If ExchangeTasksServerVersion is lower than command supported version skip
                ((ExchangeVersions)
                    psCommand.CmdletParameters["ExchangeTasksServerVersion"].CmdletParameterValue <
                 psCommand.CmdletMinSupportedVersion) ||
                // If ExchangeTasksServerVersion is higher than command supported version skip
                ((ExchangeVersions)
                    psCommand.CmdletParameters["ExchangeTasksServerVersion"].CmdletParameterValue >
                 psCommand.CmdletMaxSupportedVersion))
            {
                return new Command(Resources.MESSAGE_INCOMPATIBLE_VERSION, true);
            }

            //  if both objectserver and cmdletexecutionservobjectserverver are 2007 and connect is done via
            //  csp, then we have to add snap-in
            if ((psCommand.ObjectServerVersion < ExchangeVersions.ExchangeServer2010Sp1) ||
                ((ExchangeVersions)psCommand.CmdletParameters["ExchangeTasksServerVersion"].CmdletParameterValue <
                 ExchangeVersions.ExchangeServer2010Sp1))
            {
                // Scripts are never prefixed with the snap-in name. Only plain cmdlets are, and
                // only when the 2007 snap-in is loaded and the command requires it.
                if (!psCommand.IsScript)
                {
                    if ((_connectionTypes & ConnectionTypes.Exchange2007Snapin) ==
                        ConnectionTypes.Exchange2007Snapin)
                    {
                        if (psCommand.RequiresSnapin)
                        {
                            // Prefixing the snap-in name, as in "Snapin\Get-Mailbox", selects that
                            // snap-in's cmdlet when another module exposes the same name.
                            retCmdlet = new Command(PowershellSnapinExchange2007 + "\\" + psCommand.CmdletText,
                                psCommand.IsScript);
                            cmdletLogEntry = PowershellSnapinExchange2007 + "\\" + psCommand.CmdletText;
                        }
                    }
                }
            }

            foreach (var cmdletParameter in psCommand.CmdletParameters)
            {
                // Values that are not strings give null here. They are still passed through, but
                // they appear as blank in the log entry.
                string parameterValue = cmdletParameter.Value.CmdletParameterValue as string;

                //  if the version of the tasks server is not in the limit for the cmdlet
                //  skip the parameter
                if ((psCommand.ObjectServerVersion < cmdletParameter.Value.CmdletParameterMinSupportedVersion) ||
                    (psCommand.ObjectServerVersion > cmdletParameter.Value.CmdletParameterMaxSupportedVersion))
                {
                    continue;
                }

                //  if the execution version of the tasks server is not on the limit for the parameter
                //  skip the parameter
                if (((ExchangeVersions)psCommand.CmdletParameters["ExchangeTasksServerVersion"].CmdletParameterValue <
                     cmdletParameter.Value.CmdletParameterMinSupportedVersion) ||
                    ((ExchangeVersions)psCommand.CmdletParameters["ExchangeTasksServerVersion"].CmdletParameterValue >
                     cmdletParameter.Value.CmdletParameterMaxSupportedVersion))
                {
                    continue;
                }

                // ExchangeTasksServerVersion exists only to drive these version checks and is
                // never passed to PowerShell.
                if (cmdletParameter.Value.CmdletParameterName == "ExchangeTasksServerVersion")
                    continue;

                //  add the parameter if it can be added
                if (parameterValue == "RemoveParameterFromParametersCollection")
                    continue;

                retCmdlet.Parameters.Add(cmdletParameter.Value.CmdletParameterName, cmdletParameter.Value.CmdletParameterValue);
                cmdletLogEntry += " -" + cmdletParameter.Value.CmdletParameterName
                                  + ":" + parameterValue;
            }

            // Only scripts are truncated. For example, a 450-character entry is logged as its
            // first 300 characters followed by the truncation suffix.
            if (psCommand.IsScript && cmdletLogEntry.Length > MaxScriptLengthToLog)
            {
                cmdletLogEntry = cmdletLogEntry.Substring(0, MaxScriptLengthToLog) + " ...(script truncated)";
            }

            Logger.Instance.WriteToLogFile(string.Format("{0}: {1}", psCommand.ObjectServerVersion, cmdletLogEntry));

            return retCmdlet;
        }

        /// <summary>
        ///     Add the Exchange 2007 Console Snap-ins
        /// </summary>
        private void InitializeEx2007SnapIn()
        {
            try
            {
                _runSpaceConfig = RunspaceConfiguration.Create();

                // Add the Exchange 2007 Snapin
                PSSnapInException warning;
                _runSpaceConfig.AddPSSnapIn(PowershellSnapinExchange2007, out warning);
                // The snap-in is part of the configuration fixed when a runspace is created. The
                // old runspace must therefore be thrown away so that InitRunspace builds a new one
                // from _runSpaceConfig.
                if (_runspace != null) _runspace.Dispose();
                _runspace = null;
                InitRunspace(true);
                _isExchange2007SnapinLoaded = ExchangeCompatibilitySnapinState.Initialized;
                // Loading the 2007 snap-in replaces all connection flags with this one.
                _connectionTypes = ConnectionTypes.Exchange2007Snapin;
            }
            catch (SystemException ex)
            {
                Logger.Instance.WriteException(ex, "PowerShellExecutor.InitializeEx2007SnapIn",
                    EventSeverity.Warning, true, false, 1);
                // The Failed state is recorded before rethrowing. Callers such as
                // ConnectExchange2007 catch the exception, so this state is what persists.
                _isExchange2007SnapinLoaded = ExchangeCompatibilitySnapinState.Failed;
                throw;
            }
        }

        /// <summary>
        ///     Add the Exchange 2010 Console Snap-ins
        /// </summary>
        private void InitializeEx2010SnapIn()
        {
            try
            {
                _runSpaceConfig = RunspaceConfiguration.Create();

                // Add the Exchange 2010 Snapin
                PSSnapInException warning;
                _runSpaceConfig.AddPSSnapIn(PowershellSnapinExchange2010, out warning);
                if (_runspace != null) _runspace.Dispose();
                _runspace = null;
                InitRunspace(true);
                // Unlike the 2007 path, this keeps any existing flags and adds ExchangeAny.
                _connectionTypes |= ConnectionTypes.ExchangeAny;
            }
            catch (SystemException ex)
            {
                Logger.Instance.WriteException(ex, "PowerShellExecutor.InitializeEx2010SnapIn",
                    EventSeverity.Warning, true, false, 1);
                throw;
            }
        }

        /// <summary>
        ///     Initializes a runspace. If the runspace already exists it doesn't
        ///     create another one, it only opens it if needed.
        /// </summary>
        /// <param name="loadExchange2007Snapin">use the exchange 2007 snap-in</param>
        private void InitRunspace(bool loadExchange2007Snapin)
        {
            lock (_syncRoot)
            {
                if (_runspace == null)
                {
                    // The snap-in configuration is used only when the runspace is created. A
                    // runspace that already exists keeps its original configuration whatever the
                    // argument says.
                    _runspace = loadExchange2007Snapin
                        ? RunspaceFactory.CreateRunspace(_myHost, _runSpaceConfig)
                        : RunspaceFactory.CreateRunspace(_myHost);
                }

                // An existing runspace is opened lazily. The lock keeps two threads from creating
                // or opening it at the same time.
                if (_runspace.RunspaceStateInfo.State != RunspaceState.Opened)
                    _runspace.Open();
            }
        }

        private bool ConnectExchange2007()
        {
            try
            {
                InitializeEx2007SnapIn();
                return true;
            }
            catch (SystemException ex)
            {
                Logger.Instance.WriteException(ex, "PowerShellExecutor.ConnectExchange2007", EventSeverity.Warning);
                // Only the 2007 snap-in flag is cleared, so the 2010 connection attempt that
                // follows still starts from the remaining flags.
                _connectionTypes = _connectionTypes & ~ConnectionTypes.Exchange2007Snapin;
                return false;
            }
        }

        private void Dispose()
        {
            // This takes the same lock as InitRunspace, so disposal cannot interleave with
            // creating or opening the runspace.
            lock (_syncRoot)
                if (_runspace != null)
                    _runspace.Dispose();
        }

        #region Delegates

        /// <summary>
        ///     Called when the Power Shell cmdlet ends its execution.
        /// </summary>
        /// <param name="data">data</param>
        public delegate void DataEndEventHandler(ICollection<PSObject> data);

        /// <summary>
        ///     Called when PowerShell has data ready for reading
        /// </summary>
        /// <param name="data">data</param>
        public delegate void DataReadyEventHandler(ICollection<PSObject> data);

        #endregion
    }
}
