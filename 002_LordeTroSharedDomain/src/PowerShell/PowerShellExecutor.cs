using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Net;
using System.Net.NetworkInformation;
using System.Security;
using System.Security.Authentication;

using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;
using LordeTro.Shared.Infrastructure.Models;

namespace LordeTro.Shared.Domain.PowerShell
{
    /// <summary>
    /// Provides methods for running Exchange cmdlets (default/compatibilitty mode) 
    /// and Exchange PowerShell scripts (native).
    /// Not meant to be instantiated (thus no public constructor).
    /// </summary>
    public sealed class PowerShellExecutor
    {
        private const int MaxScriptLengthToLog = 300;
        private const string DefaultInstanceName = "default";
        private const string PowershellSnapinExchange2007 = "Microsoft.Exchange.Management.PowerShell.Admin";
        private const string PowershellSnapinExchange2010 = "Microsoft.Exchange.Management.PowerShell.E2010";
        
        private readonly LordeTroPowerShellHost _myHost;
        private readonly object _syncRoot = new object();

        private ConnectionTypes _connectionTypes;
        private DataEndEventHandler _dataEndEventHandler;
        private DataReadyEventHandler _dataReadyEventHandler;
        private ExchangeCompatibilitySnapinState _isExchange2007SnapinLoaded;
        private Pipeline _pipeline;
        private PSCredential _psCredential;
        private Runspace _runspace;
        private RunspaceConfiguration _runSpaceConfig;
        
        private static string _lastConnectedMsolUser = string.Empty;
        private static readonly Dictionary<string, PowerShellExecutor> Instances = new Dictionary<string, PowerShellExecutor>();
        private PowerShellExecutor(UiMode workMode, IUserInteraction userInteraction) 
        {
            WorkMode = workMode;
            UserInteraction = userInteraction;
            _myHost = new LordeTroPowerShellHost(this); 
        }

        public delegate void DataEndEventHandler(ICollection<PSObject> data);

        public delegate void DataReadyEventHandler(ICollection<PSObject> data);

        /// <summary>
        /// Interface maintained for compatibility with the legacy powershell GUI module
        /// </summary>
        public IUserInteraction UserInteraction { get; set; }

        internal UiMode WorkMode { get; private set; }

        internal bool ShouldExit { private get; set; }

        internal int ExitCode { private get; set; }

        public Collection<object> Errors { get; private set; }

        /// <summary>
        /// Returns True if a connection is open to an Exchange 2007/2010 server
        /// </summary>
        public bool IsExchangeConnected
        {
            // Any bit of ExchangeAny counts, so the 2007 snapin flag alone is enough to report a
            // connection.
            get { return ((_connectionTypes & ConnectionTypes.ExchangeAny) != 0); }
        }

        /// <summary>
        /// Returns True if a connection is open to a Exchange Online server
        /// </summary>
        public bool IsExchangeOnlineConnected
        {
            get { return ((_connectionTypes & ConnectionTypes.ExchangeOnline) == ConnectionTypes.ExchangeOnline); }
        }

        /// <summary>
        /// Returns True if a connection is open to a MSonline server
        /// </summary>
        public bool IsMsonlineConnected
        {
            get { return ((_connectionTypes & ConnectionTypes.MsOnline) == ConnectionTypes.MsOnline); }
        }

        /// <summary>
        /// Returns True if Exchange 2007 SP1 support is present for this executor
        /// To evaluate the availability of the compatibility snapin,
        /// connections to Exchange 2007 or 2010 server must be established
        /// </summary>
        public bool IsSnapinAvailable
        {
            get 
            {
                // Reports true only when the snapin flag is set and the state reached Initialized.
                return ((_connectionTypes & ConnectionTypes.Exchange2007Snapin) == ConnectionTypes.Exchange2007Snapin
                    && _isExchange2007SnapinLoaded == ExchangeCompatibilitySnapinState.Initialized);
            }
        }

        /// <summary>
        /// Sets execution policy to Remote Signed
        /// </summary>
        public void SetExecutionPolicy()
        {
            Logger.Instance.WriteToLogFile("Set Execution Policy: RemoteSigned for current process", EventSeverity.Information);
            try
            {
                // Built with an empty first argument and the 2010 SP1 version so BuildCmdlet's
                // version checks pass and the plain cmdlet name is used.
                CmdletCommand cmdlet = new CmdletCommand(string.Empty, "Set-ExecutionPolicy", "Set-ExecutionPolicy", ExchangeVersions.ExchangeServer2010Sp1);
                cmdlet.CmdletParameters["ExecutionPolicy"].CmdletParameterValue = "RemoteSigned";
                cmdlet.CmdletParameters["Scope"].CmdletParameterValue = "Process";
                cmdlet.CmdletParameters["Force"].CmdletParameterValue = true;
                cmdlet.CmdletParameters["ErrorAction"].CmdletParameterValue = "SilentlyContinue";
                // Runs without the connection check, because the policy has to be set before any
                // Exchange connection exists.
                RunCmdletCommand(cmdlet, false);

            }
            catch (Exception e)
            {
                Logger.Instance.WriteException(e, "SetExecutionPolicy");
            }
        }

        /// <summary>
        /// Returns True if existing PSSesion appears to be in broken state.
        /// False if a connection is not open to an Exchange server,
        /// psSesion is pointing to a valid open session,
        /// or an exception is thrown.
        /// </summary>        
        public bool IsPssessionBroken()
        {
            if (!IsExchangeConnected)
                return false;

            // Returns a collection even when the command writes errors; only an exception thrown
            // by RunCommand leaves the caller with nothing.
            ICollection<PSObject> result = RunCommand("Get-PsSession");

            // if exception was thrown, return false (as to not confuse the user)
            if (result == null)
                return false;

            bool isBroken = false;

            foreach (PSObject ps in result)
            {
                var runspace = ps.Members["Runspace"] == null ? null : ps.Members["Runspace"].Value as Runspace;

                if (runspace != null)
                {
                    // Only the last session in the result sets the answer: an earlier broken
                    // session followed by a healthy one reports false.
                    isBroken = runspace.RunspaceStateInfo.State == RunspaceState.Broken;
                }
            }

            return isBroken;
        }

        public static PowerShellExecutor GetInstance(string instanceName)
        {
            // Locks the shared dictionary, so callers on different threads asking for the same
            // name get one executor.
            lock (Instances)
            {
                PowerShellExecutor executor;
                if (!Instances.TryGetValue(instanceName, out executor))
                {
                    // A new executor always starts in console mode with a null user interaction;
                    // callers replace UserInteraction if they need prompts or progress.
                    executor = new PowerShellExecutor(UiMode.Console, new NullUserInteraction());
                    Instances.Add(instanceName, executor);
                }

                return executor;
            }
        }

        public static void RemoveInstance(string instanceName)
        {
            lock (Instances)
            {
                PowerShellExecutor executor;
                if (Instances.TryGetValue(instanceName, out executor))
                {
                    // Disposes the runspace before the entry is removed, so a later GetInstance
                    // with this name builds a new runspace.
                    executor.Dispose();
                    Instances.Remove(instanceName);
                }
            }
        }

        public static void RemoveInstance()
        {
            RemoveInstance(DefaultInstanceName);
        }

        public static PowerShellExecutor Instance
        {
            get { return GetInstance(DefaultInstanceName); }
        }

        /// <summary>
        /// Connects Exchange (any version) using local PS Snapins
        /// A SystemException will be raised in case of errors
        /// </summary>
        /// <returns></returns>
        public bool ConnectExchangeLocal()
        {
            Logger.Instance.WriteToLogFile("ConnectExchangeLocal: Connecting to local Exchange server using PS snapins");

            try
            {
                // Loading order matters: the 2007 snapin is tried first, then 2010, and a remote
                // connection to this machine comes last.
                InitializeEx2007SnapIn();
                return true;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "ConnectExchangeLocal (2007)", EventSeverity.Information);
            }

            try
            {
                InitializeEx2010SnapIn();
                return true;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "ConnectExchangeLocal (2010)", EventSeverity.Information);
            }

            // Ex 2007 and Ex 2010 load failed, try remote:
            string machineName = "";
            try
            {
                string domainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
                string hostName = Dns.GetHostName();
                // Builds a fully qualified name unless the host name already has the domain in it,
                // for example "srv" in "corp.local" becomes "srv.corp.local".
                if (!hostName.Contains(domainName))
                {
                    machineName = hostName + "." + domainName;
                }
                else
                {
                    // the (local) server is in the domain, so we can use simple hostname
                    machineName = hostName;
                }

                // even when loading a snapin locally we still need to connect to an Exchange server
                ConnectExchangeOnPremise(machineName);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "ConnectExchangeLocal (Remote " + machineName + ")", EventSeverity.Warning);
            }
            Logger.Instance.WriteToLogFile("ConnectExchangeLocal: Could not connect to local Exchange server using PS snapins", EventSeverity.Warning);
            
            return false;
        }

        /// <summary>
        /// Connect Exchange on premise server
        /// When credential is not provided, 'Impersonation' user is assumed
        /// </summary>
        public void ConnectExchangeOnPremise()
        {
            Logger.Instance.WriteToLogFile("Connecting to Exchange server with auto-discovery");

            // Loading the 2007 snapin replaces _connectionTypes and the runspace before the
            // connect cmdlet runs; a load failure only clears the snapin flag.
            bool ex2007SnapinLoaded = ConnectExchange2007();
            
            try
            {
                CmdletCommand cmdlet = new CmdletCommand(
                    string.Empty, 
                    "Connect-ExchangeServer", 
                    "Connect-ExchangeServer", 
                    ExchangeVersions.ExchangeServer2010Sp1);

                // Auto discovery 
                cmdlet.CmdletParameters["Auto"].CmdletParameterValue = true;

                // Remove ServerFQDN and Credential parameters, they will not be used
                cmdlet.CmdletParameters["ServerFQDN"].CmdletParameterValue = "RemoveParameterFromParametersCollection";
                cmdlet.CmdletParameters["Credential"].CmdletParameterValue = "RemoveParameterFromParametersCollection";

                RunCmdletCommand(cmdlet, false);
                // The Exchange flag is added only when the cmdlet wrote no errors.
                if (Errors != null && Errors.Count > 0)
                    throw new ApplicationException(Errors[0].ToString());
                _connectionTypes |= ConnectionTypes.Exchange;
            }
            catch (Exception e)
            {
                Logger.Instance.WriteException(e, "ConnectExchangeOnPremise", EventSeverity.Warning);
                throw;
            }
        }

        /// <summary>
        /// Connect Exchange on premise server
        /// When credential is not provided, 'Impersonation' user is assumed
        /// </summary>
        /// <param name="serverName">Server to which we are connecting</param>
        /// <param name="userName">Domain user to be used in the connection</param>
        /// <param name="password">Domain user password</param>
        /// <exception cref="AuthenticationException">Whe credentials provided possibly were wrong</exception>
        /// <exception cref="ApplicationException">For any errors related exclusively dto the connection to the exchange</exception>
        /// <exception cref="System.Management.Automation.RuntimeException">Exceptions when running powershell commands</exception>
        public void ConnectExchangeOnPremise(string serverName, string userName = "", string password = "")
        {
            // A user name with an empty password is rejected at once; an empty user name falls
            // back to impersonation.
            if (userName != "" && password == "")
                throw new AuthenticationException("Password is blank!");

            Logger.Instance.WriteToLogFile(string.Format("Connect Exchange server {0}, User: {1}", serverName, userName));

            bool ex2007SnapinLoaded = ConnectExchange2007();

            try
            {
                CmdletCommand cmdlet = new CmdletCommand(
                    string.Empty, 
                    "Connect-ExchangeServer", 
                    "Connect-ExchangeServer", 
                    ExchangeVersions.ExchangeServer2010Sp1);

                // Not autodiscovery
                cmdlet.CmdletParameters["Auto"].CmdletParameterValue = false;

                // Exchange server name
                cmdlet.CmdletParameters["ServerFQDN"].CmdletParameterValue = serverName;

                // Credential
                if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
                {
                    // use impersonation
                    cmdlet.CmdletParameters["Credential"].CmdletParameterValue = "RemoveParameterFromParametersCollection";
                }
                else
                {
                    PSCredential credential = PsHelpers.GetPsCredential(userName, password);
                    cmdlet.CmdletParameters["Credential"].CmdletParameterValue = credential;
                }

                var runCmdletCommand = RunCmdletCommand(cmdlet, false);
                if (Errors != null && Errors.Count > 0)
                {
                    foreach (var error in Errors)
                    {
                        // Any "(Authentication Failure)" entry turns the failure into an
                        // AuthenticationException, but the message always comes from the first
                        // error.
                        if (error.ToString().Contains("(Authentication Failure)"))
                            throw new AuthenticationException(Errors[0].ToString());
                    }

                    throw new ApplicationException(Errors[0].ToString());
                }
                // Reached only when the cmdlet wrote no errors, so the Exchange flag is never set
                // on a failed attempt.
                _connectionTypes |= ConnectionTypes.Exchange;
            }
            catch (AuthenticationException ae)
            {
                Logger.Instance.WriteException(ae, "ConnectExchangeOnPremise", EventSeverity.Warning);
                throw ae;
            }
            catch (ApplicationException ae)
            {
                Logger.Instance.WriteException(ae, "ConnectExchangeOnPremise", EventSeverity.Warning);
                throw ae;
            }
            catch (System.Management.Automation.RuntimeException re)
            {
                Logger.Instance.WriteException(re, "ConnectExchangeOnPremise", EventSeverity.Warning);
                throw re;
            }
            catch (Exception e)
            {
                // Other exceptions are logged and passed on too, so the caller knows the connect
                // failed.
                Logger.Instance.WriteException(e, "ConnectExchangeOnPremise", EventSeverity.Error);
                throw;
            }
        }

        /// <summary>
        /// Exchange Online handler
        /// </summary>
        /// <param name="userName">The Exchange Online ogin name</param>
        /// <param name="password">The Exchange Online password</param>
        /// <exception cref="AuthenticationException">If wrong user name or password </exception>
        public void ConnectExchangeOnline(string userName, string password)
        {
            try
            {
                Logger.Instance.WriteToLogFile("Connect Exchange Online " + userName);

                PSCredential credential = PsHelpers.GetPsCredential(userName, password);
                CmdletCommand cmdlet = new CmdletCommand(string.Empty, "ConnectExchangeOnline", "ConnectExchangeOnline", ExchangeVersions.ExchangeServer2010Sp1);
                cmdlet.CmdletParameters["Credential"].CmdletParameterValue = credential;

                var output = RunCmdletCommand(cmdlet, false);
                if (Errors != null && Errors.Count > 0)
                {
                    if (Errors[0].ToString().Contains("Access is denied.") || Errors[0].ToString().Contains("PromptForCredential"))
                        throw new AuthenticationException(Errors[0].ToString());
                    throw new ApplicationException(Errors[0].ToString());
                }
                // Plain assignment: every other connection flag, including the snapin and
                // MsOnline, is cleared once the online connection succeeds.
                _connectionTypes = ConnectionTypes.ExchangeOnline;
            }
            catch (ParameterBindingException ex)
            {
                Logger.Instance.WriteException(ex, "ConnectExchangeOnline");
                // Binding failures are turned into a generic message; every other exception
                // reaches the caller unchanged.
                throw new Exception(Properties.Resources.MESSAGE_ONLINE_CONNECTION_FAILED);
            }
        }

        /// <summary>
        /// Exchange Msol Serice handler
        /// Pass a IUserInteraction if you want to use a custom connection progress
        /// </summary>
        /// <param name="userName">The Msol Serice login name</param>
        /// <param name="password">The Msol Serice password</param>
        /// <param name="connectionProgress">By default it prints connection progress to the console</param>
        /// <param name="checkExchangeConnection">True to check if the exchange connection is connected. If you are using MSOL Service alone in Exchange 2007, you can set to false</param>
        public void ConnectMsolService(string userName, string password, IUserInteraction connectionProgress = null, bool checkExchangeConnection = true)
        {
            // If connected and same user name, no need 
            if (IsMsonlineConnected && _psCredential != null)
            {
                // Skips reconnecting only when the userName passed in matches the last user.
                if (_lastConnectedMsolUser == userName)
                    return;
            }

            try
            {
                if (connectionProgress != null)
                    this.UserInteraction = connectionProgress;

                this.UserInteraction.ShowProgress(Properties.Resources.MESSAGE_CONNECTING_MSONLINE, string.Empty, string.Empty, false, 0, 0, true);

                var securePassword = new SecureString();
                // A null password throws here, inside the try, so the finally still hides the
                // progress indicator.
                foreach (char c in password)
                    securePassword.AppendChar(c);

                _psCredential = new PSCredential(userName, securePassword);

                ConnectMsolService(checkExchangeConnection);
            }
            finally
            {
                this.UserInteraction.ShowProgress(string.Empty, string.Empty, string.Empty, false, 0, 0, false);
            }
        }

        /// <summary>
        /// Exclusive an unique connect to Msol Service
        /// </summary>
        /// <param name="checkConnection">Check exchange connection?</param>
        private void ConnectMsolService(bool checkConnection = true)
        {
            // If the last connection was other user, just connect again.
            if (_lastConnectedMsolUser != _psCredential.UserName || !IsMsonlineConnected)
            {
                // A different user or a dropped connection forces a new connect. The static
                // last-user field is shared by every executor instance.
                Logger.Instance.WriteToLogFile("Connect Msol Service " + _psCredential.UserName);

                CmdletCommand cmdlet = new CmdletCommand(string.Empty, "ConnectMsolService", "ConnectMsolService", ExchangeVersions.ExchangeServer2010Sp1);
                cmdlet.CmdletParameters["Credential"].CmdletParameterValue = _psCredential;

                RunCmdletCommand(cmdlet, checkConnection);
                if (Errors != null && Errors.Count > 0)
                {
                    _connectionTypes &= ~ConnectionTypes.MsOnline;
                    throw new ApplicationException(Errors[0].ToString());
                }
                // The last user is recorded only once connected, so a refused user is tried again.
                _lastConnectedMsolUser = _psCredential.UserName;
                _connectionTypes |= ConnectionTypes.MsOnline;
            }
        }

        /// <summary>
        /// Runs a native Exchange PowerShell script
        /// </summary>
        /// <param name="commandText">Command text (must be a valid PowerShell command)</param>
        /// <returns></returns>
        public Collection<PSObject> RunCommand(string commandText)
        {
            InitRunspace(false);
            // Builds a new pipeline on the shared runspace for every call; the runspace is opened
            // lazily by InitRunspace.
            Pipeline pipeline = _runspace.CreatePipeline();
            // The second argument marks the text as a script, so whole command lines with
            // arguments and pipes can run.
            pipeline.Commands.Add(new Command(commandText, true));

            Collection<PSObject> results = pipeline.Invoke();

            if (pipeline.Error != null && pipeline.Error.Count > 0)
            {
                // Errors always holds the outcome of the latest call: the error list, or null on
                // success.
                this.Errors = pipeline.Error.ReadToEnd();
            }
            else
                this.Errors = null;

            // Skipped when Invoke throws, so that pipeline is not disposed on the exception path.
            pipeline.Dispose();
            return results;
        }

        /// <summary>
        /// Runs a native Exchange PowerShell script
        /// </summary>
        /// <param name="commandText">Command text (must be a valid PowerShell command)</param>
        /// <returns></returns>
        /// <exception cref="ApplicationException">If not connected exception</exception>
        public Collection<PSObject> RunExchangeCommand(string commandText)
        {
            if ((_connectionTypes & ConnectionTypes.ExchangeAny) == ConnectionTypes.None)
            {
                throw new ApplicationException(Properties.Resources.MESSAGE_NOT_CONNECTED);
            }

            return RunCommand(commandText);
        }

        /// <summary>
        /// Runs a custom exchange command that requires no response
        /// </summary>
        /// <param name="commandText">Exchange powershell command text</param>
        public void RunExchangeCommandVoid(string commandText)
        {
            RunExchangeCommand(commandText);
        }

        /// <summary>
        /// Runs a custom exchange command that returns the object as string
        /// </summary>
        /// <param name="commandText">Exchange powershell command text</param>
        /// <returns>A string</returns>
        public string RunExchangeCommandString(string commandText)
        {
            // Returns the text of every output object, one per line.
            string text = string.Empty;
            foreach (PSObject obj in RunExchangeCommand(commandText))
            {
                if (text.Length > 0)
                    text += Environment.NewLine;
                text += obj == null ? string.Empty : obj.ToString();
            }
            return text;
        }

        /// <summary>
        /// MSONLINE commands
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public Collection<PSObject> RunMsolCmdlet(CmdletCommand command)
        {
            // Connects with the stored credential first, so a user must already have been set by
            // the public ConnectMsolService.
            this.ConnectMsolService();

            return RunCmdletCommand(command, false);
        }



        /// <summary>
        /// Runs an Exchange cmdlet
        /// </summary>
        /// <param name="command">Any exchange powershell cmdlet</param>
        /// <returns>Command output</returns>
        /// <exception cref="ApplicationException">When cmdlet is incompatible with the server we're connected to or exchange is not connected</exception>
        public Collection<PSObject> RunCmdletCommand(CmdletCommand command, bool checkConnection = true)
        {
            // Connection checks can be switched off for commands that must run before any Exchange
            // connection, such as the connect cmdlets.
            if (checkConnection && (_connectionTypes & ConnectionTypes.ExchangeAny) == ConnectionTypes.None)
            {
                throw new ApplicationException(Properties.Resources.MESSAGE_NOT_CONNECTED);
            }

            InitRunspace(false);
            Pipeline pipeline = _runspace.CreatePipeline();

            pipeline.Commands.Add(BuildCmdlet(command));

            try
            {
                Collection<PSObject> results = pipeline.Invoke();

                // A failed pipeline state takes priority over the error stream; Errors then holds
                // only the failure reason.
                if (pipeline.PipelineStateInfo.State == PipelineState.Failed)
                {
                    Errors = new Collection<object>() {pipeline.PipelineStateInfo.Reason};
                }
                else
                {
                    if (pipeline.Error != null && pipeline.Error.Count > 0)
                    {
                        Errors = pipeline.Error.ReadToEnd();
                    }
                    else
                    {
                        Errors = null;
                    }
                }
                pipeline.Dispose();

                return results;
            }
            catch (MethodInvocationException ex)
            {
                Logger.Instance.WriteException(ex, "PowerShellExecutor");
                // A credential prompt failure means the session cannot log on, so every connection
                // flag is cleared.
                if (ex.Message.Contains("Exception calling \"PromptForCredential\""))
                {
                    _connectionTypes = ConnectionTypes.None;
                    throw new ApplicationException(Properties.Resources.MESSAGE_CONNECTION_FAILED);
                }
                throw;
            }
            catch (CommandNotFoundException ex)
            {
                Logger.Instance.WriteException(ex, "PowerShellExecutor");
                throw new ApplicationException(Properties.Resources.MESSAGE_COMMAND_NOT_FOUND);
            }
        }

        /// <summary>
        /// Runs an Exchange cmdlet command asynchronously
        /// </summary>
        /// <param name="command">The command that will run in the runspace</param>
        /// <param name="dataReadyEventHandler">The delegate that will be called when output of the command is available</param>
        /// <param name="dataEndEventHandler">The delegate that will be called when command has completed running</param>
        /// <param name="checkConnection"></param>
        /// <exception cref="ApplicationException">When not connected to a valid exchange server</exception>
        public void RunCmdletCommandAsync(
            CmdletCommand command, 
            DataReadyEventHandler dataReadyEventHandler, 
            DataEndEventHandler dataEndEventHandler, 
            bool checkConnection = true)
        {
            if(checkConnection)
            {
                if ((_connectionTypes & ConnectionTypes.ExchangeAny) == ConnectionTypes.None)
                {
                    throw new ApplicationException(Properties.Resources.MESSAGE_NOT_CONNECTED);
                }
            }

            // Only one background pipeline exists per executor; starting another disposes the
            // previous one, even if it is still running.
            if (_pipeline != null)
                _pipeline.Dispose();

            // keeps the 'forwards' that will be called after the powershell command executes / data of the output of the command is available            
            _dataReadyEventHandler = dataReadyEventHandler;
            _dataEndEventHandler = dataEndEventHandler;

            InitRunspace(false);
            _pipeline = _runspace.CreatePipeline();
            _pipeline.Commands.Add(BuildCmdlet(command));

            // Since the command will be called asynchronously, the programmer must know when it has finish executing and whether the output is ready.
            // To do this we need to register events:
            // OutputReady event is triggered whenever the command's output is available to be accessed. OutputReady must be also be registered
            _pipeline.Output.DataReady += OutputDataReady;

            // StateChanged event is triggered when the command has finished running or an exception occurred
            _pipeline.StateChanged += PipelineStateChanged;

            this.Errors = null;
            try
            {
                // Closing input lets the pipeline finish without waiting for more objects.
                _pipeline.Input.Close();
                _pipeline.InvokeAsync();
            }
            catch (MethodInvocationException ex)
            {
                Logger.Instance.WriteException(ex, "PowerShellExecutor");
                if (ex.Message.Contains("Exception calling \"PromptForCredential\""))
                {
                    _connectionTypes = ConnectionTypes.None;
                    throw new ApplicationException(Properties.Resources.MESSAGE_CONNECTION_FAILED);
                }
                throw;
            }
            catch (CommandNotFoundException ex)
            {
                Logger.Instance.WriteException(ex, "PowerShellExecutor");
                throw new ApplicationException(Properties.Resources.MESSAGE_COMMAND_NOT_FOUND);
            }
        }

        /// <summary>
        /// Runs an Exchange powershell command asynchronously
        /// </summary>
        /// <param name="command">The command that will run in the runspace</param>
        /// <param name="dataReadyEventHandler">The delegate that will be called when output of the command is available</param>
        /// <param name="dataEndEventHandler">The delegate that will be called when command has completed running</param>
        /// <param name="checkConnection">Shoud we check for an open exchange connection</param>
        /// <exception cref="ApplicationException">When not connected to a valid exchange server</exception>
        public void RunCommandAsync(string command, DataReadyEventHandler dataReadyEventHandler, DataEndEventHandler dataEndEventHandler, bool checkConnection = true)
        {
            if (checkConnection && (_connectionTypes & ConnectionTypes.ExchangeAny) == ConnectionTypes.None)
            {
                throw new ApplicationException(Properties.Resources.MESSAGE_NOT_CONNECTED);
            }

            if (_pipeline != null)
                _pipeline.Dispose();

            // keeps the 'forwards' that will be called after the powershell command executes / data of the output of the command is available            
            _dataReadyEventHandler = dataReadyEventHandler;
            _dataEndEventHandler = dataEndEventHandler;

            InitRunspace(false);
            _pipeline = _runspace.CreatePipeline();
            _pipeline.Commands.Add(new Command(command, true));
            
            // Since the command will be called asynchronously, the programmer must know when it has finish executing and whether the output is ready.
            // To do this we need to register events:
            // OutputReady event is triggered whenever the command's output is available to be accessed. OutputReady must be also be registered
            _pipeline.Output.DataReady += OutputDataReady;

            // StateChanged event is triggered when the command has finished running or an exception occurred
            _pipeline.StateChanged += PipelineStateChanged;

            this.Errors = null;
            try
            {
                _pipeline.Input.Close();
                _pipeline.InvokeAsync();
            }
            catch (MethodInvocationException ex)
            {
                Logger.Instance.WriteException(ex, "PowerShellExecutor");
                if (ex.Message.Contains("Exception calling \"PromptForCredential\""))
                {
                    _connectionTypes = ConnectionTypes.None;
                    throw new ApplicationException(Properties.Resources.MESSAGE_CONNECTION_FAILED);
                }
                throw;
            }
            catch (CommandNotFoundException ex)
            {
                Logger.Instance.WriteException(ex, "PowerShellExecutor");
                throw new ApplicationException(Properties.Resources.MESSAGE_COMMAND_NOT_FOUND);
            }
        }

        /// <summary>
        /// Stop command execution
        /// </summary>
        public void StopAsync()
        {
            if (_pipeline != null)
                _pipeline.StopAsync();
        }

        private void OutputDataReady(object sender, EventArgs e)
        {
            if (_pipeline == null)
                return;

            // Reads whatever output is waiting without blocking the PowerShell thread; the same
            // batch goes to both callbacks.
            ICollection<PSObject> output = _pipeline.Output.NonBlockingRead();

            if (_dataReadyEventHandler != null)
                _dataReadyEventHandler(output);

            // The end callback may fire here and again from PipelineStateChanged, so handlers
            // should tolerate being called twice.
            if (_pipeline.Output.EndOfPipeline && _dataEndEventHandler != null)
            {
                _dataEndEventHandler(output);
             }
        }

        private void PipelineStateChanged(object sender, PipelineStateEventArgs e)
        {
            // A stop (StopAsync) ends the run as a failure does: the reason goes to Errors.
            if (e.PipelineStateInfo.State == PipelineState.Failed || e.PipelineStateInfo.State == PipelineState.Stopped)
            {
                // for bad users/pass the cmdlets return:
                // No host context has been set. This remoting service only supports sessions running on threads that the Runspace owns 

                if (_pipeline.PipelineStateInfo.Reason.Message.Contains("Exception calling \"PromptForCredential\""))
                {
                    _connectionTypes = ConnectionTypes.None;
                    Errors = new Collection<object>() {Properties.Resources.MESSAGE_CONNECTION_FAILED};
                }
                else
                {
                    Errors = new Collection<object>() {_pipeline.PipelineStateInfo.Reason};
                }
                
                _pipeline.Dispose();

                if (_dataEndEventHandler != null)
                    _dataEndEventHandler(null);
            }

            if (e.PipelineStateInfo.State == PipelineState.Completed)
            {
                // it helps for catching silent errors that happen on the PS side
                // especially in some exchange cmdlet that do not raise exceptions, although exchange is presenting errors we couldn't catch until now
                // ex: Set-User -Identity user1 -AddressBookPolicy NoExists : would raise a silent error on the PowerShell's window
                if (_pipeline.Error != null && _pipeline.Error.Count > 0)
                {
                    this.Errors = _pipeline.Error.ReadToEnd();

                    _pipeline.Dispose();

                    if (_dataEndEventHandler != null)
                        _dataEndEventHandler(null);
                }
                else
                {
                    Errors = null;
                    _pipeline.Dispose();

                    if (_dataEndEventHandler != null)
                        _dataEndEventHandler(null);
                }
            }
        }

        private Command BuildCmdlet(CmdletCommand psCommand)
        {
            if (psCommand == null)
            {
                // A null command becomes a script made of the incompatible-version message, so
                // nothing is thrown and nothing useful runs.
                return new Command(Properties.Resources.MESSAGE_INCOMPATIBLE_VERSION, true);
            }

            // Pick the script or cmdlet
            Command cmd = new Command(psCommand.CmdletText, psCommand.IsScript);

            // string for logging
            string logCmdlet = psCommand.CmdletText;

            // Test for version compatibility with the current cmdlet
            if (psCommand.ObjectServerVersion < ExchangeVersions.ExchangeServer2010Sp1
                && psCommand.RequiresSnapin
                && (_connectionTypes & ConnectionTypes.Exchange2007Snapin) != ConnectionTypes.Exchange2007Snapin)
            {
                return new Command(Properties.Resources.MESSAGE_INCOMPATIBLE_VERSION, true);
            }


            // Check if editing objects. In that case the server version is passed as the object metadata
            // ExchangeTasksServerVersion stores the management GUI/tasks (data-aware snapins) version
            if (psCommand.ObjectServerVersion < psCommand.CmdletMinSupportedVersion
                || psCommand.ObjectServerVersion > psCommand.CmdletMaxSupportedVersion
                || ((ExchangeVersions)psCommand.CmdletParameters["ExchangeTasksServerVersion"].CmdletParameterValue < psCommand.CmdletMinSupportedVersion
                || (ExchangeVersions)psCommand.CmdletParameters["ExchangeTasksServerVersion"].CmdletParameterValue > psCommand.CmdletMaxSupportedVersion))
            {
                return new Command(Properties.Resources.MESSAGE_INCOMPATIBLE_VERSION, true);
            }

            // Check if we're to use the Ex2007 snapin
            if (psCommand.ObjectServerVersion < ExchangeVersions.ExchangeServer2010Sp1
                 || (ExchangeVersions)psCommand.CmdletParameters["ExchangeTasksServerVersion"].CmdletParameterValue < ExchangeVersions.ExchangeServer2010Sp1)
            {
                if (!psCommand.IsScript && (_connectionTypes & ConnectionTypes.Exchange2007Snapin) == ConnectionTypes.Exchange2007Snapin)
                {
                    if (psCommand.RequiresSnapin)
                    {
                        // The snapin-qualified name makes PowerShell pick the 2007 admin snapin's
                        // cmdlet over a same-named command from elsewhere.
                        cmd = new Command("Microsoft.Exchange.Management.PowerShell.Admin\\" + psCommand.CmdletText, psCommand.IsScript);
                        logCmdlet = "Microsoft.Exchange.Management.PowerShell.Admin\\" + psCommand.CmdletText;
                    }
                }
            }

            // parameters iteration
            foreach (KeyValuePair<string, CmdletParameter> parameter in psCommand.CmdletParameters)
            {
                // Convert the parameter value to string to test for incompatibilities
                string value = parameter.Value.CmdletParameterValue as string;
                // A parameter is passed only when both versions fall inside its range. The version
                // marker and the remove sentinel are never passed.
                if (psCommand.ObjectServerVersion >= parameter.Value.CmdletParameterMinSupportedVersion
                && psCommand.ObjectServerVersion <= parameter.Value.CmdletParameterMaxSupportedVersion
                && (ExchangeVersions)psCommand.CmdletParameters["ExchangeTasksServerVersion"].CmdletParameterValue >= parameter.Value.CmdletParameterMinSupportedVersion
                && (ExchangeVersions)psCommand.CmdletParameters["ExchangeTasksServerVersion"].CmdletParameterValue <= parameter.Value.CmdletParameterMaxSupportedVersion
                && parameter.Value.CmdletParameterName != "ExchangeTasksServerVersion"
                && value != "RemoveParameterFromParametersCollection")
                {
                    // Add the parameter
                    cmd.Parameters.Add(parameter.Value.CmdletParameterName, parameter.Value.CmdletParameterValue);

                    // build string for logging
                    logCmdlet += " -" + parameter.Value.CmdletParameterName + ":" + value;
                }
            }

            if (psCommand.IsScript)
            {
                if (logCmdlet.Length > MaxScriptLengthToLog)
                {
                    // Only scripts are shortened in the log: 300 characters then a marker. Cmdlet
                    // lines are logged whole, values included.
                    logCmdlet = logCmdlet.Substring(0, MaxScriptLengthToLog) + " ...(script truncated)";
                }
            }

            Logger.Instance.WriteToLogFile(string.Format("{0}: {1}", psCommand.ObjectServerVersion, logCmdlet));


            return cmd;
        }

        private void InitializeEx2007SnapIn()
        {

            try
            {
                _runSpaceConfig = RunspaceConfiguration.Create();
                PSSnapInException snapInException;
                // The snapin load error in snapInException is not checked; a failure shows up
                // later when the runspace is created or opened.
                PSSnapInInfo info = _runSpaceConfig.AddPSSnapIn(PowershellSnapinExchange2007, out snapInException);

                // if a second attempt is made, Dispose runspace
                if (_runspace != null)
                    _runspace.Dispose();
                // The runspace is cleared so InitRunspace builds a new one with the snapin
                // configuration.
                _runspace = null;
                InitRunspace(true);

                _isExchange2007SnapinLoaded = ExchangeCompatibilitySnapinState.Initialized;

                // Plain assignment: loading the snapin resets every other connection flag.
                _connectionTypes = ConnectionTypes.Exchange2007Snapin;
            }
            catch (SystemException e)
            {
                Logger.Instance.WriteException(e, "PowerShellExecutor.InitializeEx2007SnapIn", EventSeverity.Warning, true, false, 1);
                _isExchange2007SnapinLoaded = ExchangeCompatibilitySnapinState.Failed;
                throw;
            }
        }

        private void InitializeEx2010SnapIn()
        {

            try
            {
                _runSpaceConfig = RunspaceConfiguration.Create();
                PSSnapInException snapInException;
                _runSpaceConfig.AddPSSnapIn(PowershellSnapinExchange2010, out snapInException);

                // if a second attempt is made, Dispose runspace
                if (_runspace != null)
                    _runspace.Dispose();
                _runspace = null;
                InitRunspace(true);

                // Sets every Exchange bit, including the 2007 snapin flag.
                _connectionTypes |= ConnectionTypes.ExchangeAny;
            }
            catch (SystemException e)
            {
                Logger.Instance.WriteException(e, "PowerShellExecutor.InitializeEx2010SnapIn", EventSeverity.Warning, true, false, 1);
                throw;
            }
        }
  
   
       
        private void InitRunspace(bool loadExchange2007Snapin)
        {
            lock (_syncRoot)
            {
                if (_runspace == null)
                    _runspace = loadExchange2007Snapin ? RunspaceFactory.CreateRunspace(_myHost, _runSpaceConfig) : RunspaceFactory.CreateRunspace(_myHost);

                // Opens lazily and only if not already open; a broken or closed runspace is not
                // replaced here.
                if (_runspace.RunspaceStateInfo.State != RunspaceState.Opened)
                    _runspace.Open();
            }
        }

        /// <summary>
        /// Attempts to connect Exchange 2007 Snapins. Will be compatible for Exchange 2010 admin purposes (management GUI)
        /// Will set _isExchange2007SnapinLoaded attribute depending on the results
        /// </summary>
        /// <returns></returns>
        private bool ConnectExchange2007()
        {
            try
            {
                InitializeEx2007SnapIn();
                return true;
            }
            catch (SystemException e)
            {
                Logger.Instance.WriteException(e, "PowerShellExecutor.ConnectExchange2007", EventSeverity.Warning);
                // Remove sign of Exchange 2007 snapin being available
                _connectionTypes &= ~ConnectionTypes.Exchange2007Snapin;
                return false;
            }
        }

        /// <summary>
        /// Dispose runspace of this instance
        /// </summary>
        private void Dispose()
        {
            lock (_syncRoot)
            {
                if (_runspace != null)
                {
                    // The runspace field is left set after disposing; this executor is dropped
                    // from the dictionary right after.
                    _runspace.Dispose();
                }
            }
        }
    }
}
