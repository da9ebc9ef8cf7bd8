// Stand-in for the runspace API of Windows PowerShell 5 (System.Management.Automation.dll):
// RunspaceFactory, RunspaceConfiguration, Runspace, Pipeline with its state events and object
// streams, Command and CommandParameter. A pipeline's commands run in Engine/ScriptEngine against
// the process-wide recipient store (Engine/ExchangeStore).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation.Host;
using System.Management.Automation.StandIn;
using System.Threading;

namespace System.Management.Automation
{
    public class PipelineStoppedException : RuntimeException
    {
        public PipelineStoppedException() : base("The pipeline has been stopped.")
        {
        }
    }
}

namespace System.Management.Automation.Runspaces
{
    public enum RunspaceState
    {
        BeforeOpen,
        Opening,
        Opened,
        Closed,
        Closing,
        Broken,
        Disconnecting,
        Disconnected,
        Connecting
    }

    public sealed class RunspaceStateInfo
    {
        internal RunspaceStateInfo(RunspaceState state, Exception reason)
        {
            State = state;
            Reason = reason;
        }

        public RunspaceState State { get; private set; }

        public Exception Reason { get; private set; }

        public override string ToString()
        {
            return State.ToString();
        }
    }

    public class InvalidRunspaceStateException : SystemException
    {
        public InvalidRunspaceStateException(string message) : base(message)
        {
        }
    }

    public static class RunspaceFactory
    {
        public static Runspace CreateRunspace()
        {
            return new Runspace(null, RunspaceConfiguration.Create());
        }

        public static Runspace CreateRunspace(PSHost host)
        {
            return new Runspace(host, RunspaceConfiguration.Create());
        }

        public static Runspace CreateRunspace(RunspaceConfiguration runspaceConfiguration)
        {
            return new Runspace(null, runspaceConfiguration);
        }

        public static Runspace CreateRunspace(PSHost host, RunspaceConfiguration runspaceConfiguration)
        {
            return new Runspace(host, runspaceConfiguration);
        }
    }

    /// <summary>Which snap-ins a runspace loads; only those the store lists as installed can be added.</summary>
    public class RunspaceConfiguration
    {
        private readonly List<PSSnapInInfo> _snapIns = new List<PSSnapInInfo>();

        protected RunspaceConfiguration()
        {
        }

        public static RunspaceConfiguration Create()
        {
            return new RunspaceConfiguration();
        }

        internal IEnumerable<PSSnapInInfo> SnapIns { get { return _snapIns; } }

        public PSSnapInInfo AddPSSnapIn(string name, out PSSnapInException warning)
        {
            warning = null;
            if (string.IsNullOrEmpty(name)) throw new PSArgumentNullException("name");
            if (!ExchangeStore.Instance.IsSnapInInstalled(name))
                throw new PSArgumentException(string.Format("The Windows PowerShell snap-in '{0}' is not installed on this computer.", name));
            var info = _snapIns.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
            if (info == null)
            {
                info = new PSSnapInInfo(name);
                _snapIns.Add(info);
            }
            return info;
        }
    }

    public class Runspace : IDisposable
    {
        internal Runspace(PSHost host, RunspaceConfiguration configuration)
        {
            Host = host;
            RunspaceConfiguration = configuration;
            InstanceId = Guid.NewGuid();
            RunspaceStateInfo = new RunspaceStateInfo(RunspaceState.BeforeOpen, null);
            Session = new SessionState(this);
        }

        public Guid InstanceId { get; private set; }

        public RunspaceStateInfo RunspaceStateInfo { get; private set; }

        public RunspaceConfiguration RunspaceConfiguration { get; private set; }

        internal PSHost Host { get; private set; }

        /// <summary>Variables, sessions and execution policy live as long as the runspace.</summary>
        internal SessionState Session { get; private set; }

        public void Open()
        {
            if (RunspaceStateInfo.State != RunspaceState.BeforeOpen)
                throw new InvalidRunspaceStateException("Cannot open the runspace because it is not in the BeforeOpen state. Current state: " + RunspaceStateInfo.State + ".");
            RunspaceStateInfo = new RunspaceStateInfo(RunspaceState.Opened, null);
        }

        public void Close()
        {
            if (RunspaceStateInfo.State == RunspaceState.Opened || RunspaceStateInfo.State == RunspaceState.Broken)
                RunspaceStateInfo = new RunspaceStateInfo(RunspaceState.Closed, null);
        }

        /// <summary>A remote session's runspace breaks when its server is gone.</summary>
        internal void Break(Exception reason)
        {
            RunspaceStateInfo = new RunspaceStateInfo(RunspaceState.Broken, reason);
        }

        public Pipeline CreatePipeline()
        {
            return new Pipeline(this);
        }

        public Pipeline CreatePipeline(string command)
        {
            var pipeline = new Pipeline(this);
            pipeline.Commands.AddScript(command);
            return pipeline;
        }

        public Pipeline CreatePipeline(string command, bool addToHistory)
        {
            return CreatePipeline(command);
        }

        public void Dispose()
        {
            Close();
        }
    }

    public enum PipelineState
    {
        NotStarted,
        Running,
        Stopping,
        Stopped,
        Completed,
        Failed,
        Disconnected
    }

    public sealed class PipelineStateInfo
    {
        internal PipelineStateInfo(PipelineState state, Exception reason)
        {
            State = state;
            Reason = reason;
        }

        public PipelineState State { get; private set; }

        public Exception Reason { get; private set; }
    }

    public sealed class PipelineStateEventArgs : EventArgs
    {
        internal PipelineStateEventArgs(PipelineStateInfo info)
        {
            PipelineStateInfo = info;
        }

        public PipelineStateInfo PipelineStateInfo { get; private set; }
    }

    public class Pipeline : IDisposable
    {
        private volatile bool _stopRequested;

        internal Pipeline(Runspace runspace)
        {
            Runspace = runspace;
            Commands = new CommandCollection();
            Output = new PipelineReader<PSObject>();
            Error = new PipelineReader<object>();
            Input = new PipelineWriter();
            PipelineStateInfo = new PipelineStateInfo(PipelineState.NotStarted, null);
        }

        public event EventHandler<PipelineStateEventArgs> StateChanged;

        public Runspace Runspace { get; private set; }

        public CommandCollection Commands { get; private set; }

        public PipelineReader<PSObject> Output { get; private set; }

        public PipelineReader<object> Error { get; private set; }

        public PipelineWriter Input { get; private set; }

        public PipelineStateInfo PipelineStateInfo { get; private set; }

        internal bool StopRequested { get { return _stopRequested; } }

        /// <summary>Runs the commands; a terminating error fails the pipeline and is thrown.</summary>
        public Collection<PSObject> Invoke()
        {
            Start();
            Run();
            if (PipelineStateInfo.State == PipelineState.Failed || PipelineStateInfo.State == PipelineState.Stopped)
                throw PipelineStateInfo.Reason;
            return Output.NonBlockingRead(int.MaxValue);
        }

        public Collection<PSObject> Invoke(IEnumerable input)
        {
            if (input != null)
                foreach (var item in input) Input.Write(item);
            return Invoke();
        }

        /// <summary>Runs the commands on a worker thread; results arrive through Output.DataReady and StateChanged.</summary>
        public void InvokeAsync()
        {
            Start();
            ThreadPool.QueueUserWorkItem(_ => Run());
        }

        public void Stop()
        {
            _stopRequested = true;
        }

        public void StopAsync()
        {
            _stopRequested = true;
        }

        public void Dispose()
        {
        }

        private void Start()
        {
            if (PipelineStateInfo.State != PipelineState.NotStarted)
                throw new PSInvalidOperationException("The pipeline was already invoked.");
            if (Runspace.RunspaceStateInfo.State != RunspaceState.Opened)
                throw new InvalidRunspaceStateException("The runspace is not open. Current state: " + Runspace.RunspaceStateInfo.State + ".");
            SetState(PipelineState.Running, null);
        }

        private void Run()
        {
            Exception failure = null;
            try
            {
                new ScriptEngine(Runspace, this).Run(Commands, Input.Drain());
            }
            catch (Exception ex)
            {
                failure = ex is PipelineStoppedException || ex is RuntimeException ? ex : new RuntimeException(ex.Message, ex);
            }
            Output.Close();
            Error.Close();
            if (failure is PipelineStoppedException) SetState(PipelineState.Stopped, failure);
            else if (failure != null) SetState(PipelineState.Failed, failure);
            else SetState(PipelineState.Completed, null);
        }

        private void SetState(PipelineState state, Exception reason)
        {
            PipelineStateInfo = new PipelineStateInfo(state, reason);
            var handler = StateChanged;
            if (handler != null) handler(this, new PipelineStateEventArgs(PipelineStateInfo));
        }
    }

    /// <summary>One of a pipeline's output streams.</summary>
    public class PipelineReader<T>
    {
        private readonly Queue<T> _items = new Queue<T>();
        private bool _open = true;

        internal PipelineReader()
        {
        }

        public event EventHandler DataReady;

        public int Count { get { lock (_items) return _items.Count; } }

        public bool IsOpen { get { return _open; } }

        public bool EndOfPipeline { get { lock (_items) return !_open && _items.Count == 0; } }

        internal void Write(IList<T> items)
        {
            if (items.Count == 0) return;
            lock (_items)
                foreach (var item in items) _items.Enqueue(item);
            Raise();
        }

        internal void Close()
        {
            _open = false;
            Raise();
        }

        public Collection<T> NonBlockingRead()
        {
            return NonBlockingRead(int.MaxValue);
        }

        public Collection<T> NonBlockingRead(int maxRequested)
        {
            var result = new Collection<T>();
            lock (_items)
                while (_items.Count > 0 && result.Count < maxRequested) result.Add(_items.Dequeue());
            return result;
        }

        public T Read()
        {
            lock (_items) return _items.Count > 0 ? _items.Dequeue() : default(T);
        }

        public Collection<T> ReadToEnd()
        {
            return NonBlockingRead(int.MaxValue);
        }

        private void Raise()
        {
            var handler = DataReady;
            if (handler != null) handler(this, EventArgs.Empty);
        }
    }

    public class PipelineWriter
    {
        private readonly List<object> _items = new List<object>();

        internal PipelineWriter()
        {
        }

        public bool IsOpen { get; private set; } = true;

        public int Count { get { return _items.Count; } }

        public int Write(object obj)
        {
            if (!IsOpen) throw new PipelineClosedException("The input pipe is closed.");
            _items.Add(obj);
            return 1;
        }

        public void Close()
        {
            IsOpen = false;
        }

        internal List<object> Drain()
        {
            var items = new List<object>(_items);
            _items.Clear();
            return items;
        }
    }

    public class PipelineClosedException : RuntimeException
    {
        public PipelineClosedException(string message) : base(message)
        {
        }
    }

    public sealed class CommandParameter
    {
        public CommandParameter(string name) : this(name, null)
        {
        }

        public CommandParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }
    }

    public sealed class CommandParameterCollection : Collection<CommandParameter>
    {
        public void Add(string name)
        {
            Add(new CommandParameter(name, true));
        }

        public void Add(string name, object value)
        {
            Add(new CommandParameter(name, value));
        }
    }

    public sealed class Command
    {
        public Command(string command) : this(command, false, false)
        {
        }

        public Command(string command, bool isScript) : this(command, isScript, false)
        {
        }

        public Command(string command, bool isScript, bool useLocalScope)
        {
            if (command == null) throw new ArgumentNullException("command");
            CommandText = command;
            IsScript = isScript;
            UseLocalScope = useLocalScope;
            Parameters = new CommandParameterCollection();
        }

        public string CommandText { get; private set; }

        public bool IsScript { get; private set; }

        public bool UseLocalScope { get; private set; }

        public CommandParameterCollection Parameters { get; private set; }

        public override string ToString()
        {
            return CommandText;
        }
    }

    public sealed class CommandCollection : Collection<Command>
    {
        public void Add(string command)
        {
            Add(new Command(command));
        }

        public void AddScript(string scriptContents)
        {
            Add(new Command(scriptContents, true));
        }

        public void AddScript(string scriptContents, bool useLocalScope)
        {
            Add(new Command(scriptContents, true, useLocalScope));
        }
    }
}
