// Stand-in for the host interfaces of Windows PowerShell 5 (System.Management.Automation.dll):
// PSHost, PSHostUserInterface, PSHostRawUserInterface and the small types they use. A runspace
// writes Write-Host, Write-Warning and Write-Verbose output to its host's user interface.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Security;

namespace System.Management.Automation
{
    [Flags]
    public enum PSCredentialTypes
    {
        Generic = 1,
        Domain = 2,
        Default = Generic | Domain
    }

    [Flags]
    public enum PSCredentialUIOptions
    {
        None = 0,
        ValidateUserNameSyntax = 1,
        AlwaysPrompt = 2,
        ReadOnlyUserName = 3,
        Default = ValidateUserNameSyntax
    }

    public enum ProgressRecordType
    {
        Processing,
        Completed
    }

    public class ProgressRecord
    {
        public ProgressRecord(int activityId, string activity, string statusDescription)
        {
            ActivityId = activityId;
            Activity = activity;
            StatusDescription = statusDescription;
            PercentComplete = -1;
            SecondsRemaining = -1;
        }

        public int ActivityId { get; private set; }

        public string Activity { get; set; }

        public string StatusDescription { get; set; }

        public string CurrentOperation { get; set; }

        public int PercentComplete { get; set; }

        public int SecondsRemaining { get; set; }

        public ProgressRecordType RecordType { get; set; }
    }
}

namespace System.Management.Automation.Host
{
    public abstract class PSHost
    {
        public abstract string Name { get; }

        public abstract Version Version { get; }

        public abstract Guid InstanceId { get; }

        public abstract PSHostUserInterface UI { get; }

        public abstract CultureInfo CurrentCulture { get; }

        public abstract CultureInfo CurrentUICulture { get; }

        public virtual PSObject PrivateData { get { return null; } }

        public abstract void SetShouldExit(int exitCode);

        public abstract void EnterNestedPrompt();

        public abstract void ExitNestedPrompt();

        public abstract void NotifyBeginApplication();

        public abstract void NotifyEndApplication();
    }

    public abstract class PSHostUserInterface
    {
        public abstract PSHostRawUserInterface RawUI { get; }

        public abstract string ReadLine();

        public abstract SecureString ReadLineAsSecureString();

        public abstract void Write(string value);

        public abstract void Write(ConsoleColor foregroundColor, ConsoleColor backgroundColor, string value);

        public virtual void WriteLine()
        {
            WriteLine(string.Empty);
        }

        public abstract void WriteLine(string value);

        public virtual void WriteLine(ConsoleColor foregroundColor, ConsoleColor backgroundColor, string value)
        {
            Write(foregroundColor, backgroundColor, value + Environment.NewLine);
        }

        public abstract void WriteErrorLine(string value);

        public abstract void WriteDebugLine(string message);

        public abstract void WriteProgress(long sourceId, ProgressRecord record);

        public abstract void WriteVerboseLine(string message);

        public abstract void WriteWarningLine(string message);

        public abstract Dictionary<string, PSObject> Prompt(string caption, string message, Collection<FieldDescription> descriptions);

        public abstract PSCredential PromptForCredential(string caption, string message, string userName, string targetName);

        public abstract PSCredential PromptForCredential(string caption, string message, string userName, string targetName,
            PSCredentialTypes allowedCredentialTypes, PSCredentialUIOptions options);

        public abstract int PromptForChoice(string caption, string message, Collection<ChoiceDescription> choices, int defaultChoice);
    }

    public abstract class PSHostRawUserInterface
    {
        public abstract ConsoleColor BackgroundColor { get; set; }

        public abstract Size BufferSize { get; set; }

        public abstract Coordinates CursorPosition { get; set; }

        public abstract int CursorSize { get; set; }

        public abstract ConsoleColor ForegroundColor { get; set; }

        public abstract bool KeyAvailable { get; }

        public abstract Size MaxPhysicalWindowSize { get; }

        public abstract Size MaxWindowSize { get; }

        public abstract Coordinates WindowPosition { get; set; }

        public abstract Size WindowSize { get; set; }

        public abstract string WindowTitle { get; set; }

        public abstract void FlushInputBuffer();

        public abstract BufferCell[,] GetBufferContents(Rectangle rectangle);

        public KeyInfo ReadKey()
        {
            return ReadKey(ReadKeyOptions.IncludeKeyDown);
        }

        public abstract KeyInfo ReadKey(ReadKeyOptions options);

        public abstract void ScrollBufferContents(Rectangle source, Coordinates destination, Rectangle clip, BufferCell fill);

        public abstract void SetBufferContents(Coordinates origin, BufferCell[,] contents);

        public abstract void SetBufferContents(Rectangle rectangle, BufferCell fill);
    }

    public class FieldDescription
    {
        public FieldDescription(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public string Label { get; set; }

        public string HelpMessage { get; set; }
    }

    public sealed class ChoiceDescription
    {
        public ChoiceDescription(string label)
        {
            Label = label;
        }

        public ChoiceDescription(string label, string helpMessage)
        {
            Label = label;
            HelpMessage = helpMessage;
        }

        public string Label { get; private set; }

        public string HelpMessage { get; set; }
    }

    public struct Size
    {
        public Size(int width, int height) : this()
        {
            Width = width;
            Height = height;
        }

        public int Width { get; set; }

        public int Height { get; set; }
    }

    public struct Coordinates
    {
        public Coordinates(int x, int y) : this()
        {
            X = x;
            Y = y;
        }

        public int X { get; set; }

        public int Y { get; set; }
    }

    public struct Rectangle
    {
        public Rectangle(int left, int top, int right, int bottom) : this()
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; set; }

        public int Top { get; set; }

        public int Right { get; set; }

        public int Bottom { get; set; }
    }

    public enum BufferCellType
    {
        Complete,
        Leading,
        Trailing
    }

    public struct BufferCell
    {
        public BufferCell(char character, ConsoleColor foreground, ConsoleColor background, BufferCellType bufferCellType) : this()
        {
            Character = character;
            ForegroundColor = foreground;
            BackgroundColor = background;
            BufferCellType = bufferCellType;
        }

        public char Character { get; set; }

        public ConsoleColor ForegroundColor { get; set; }

        public ConsoleColor BackgroundColor { get; set; }

        public BufferCellType BufferCellType { get; set; }
    }

    [Flags]
    public enum ControlKeyStates
    {
        RightAltPressed = 1,
        LeftAltPressed = 2,
        RightCtrlPressed = 4,
        LeftCtrlPressed = 8,
        ShiftPressed = 16
    }

    public struct KeyInfo
    {
        public KeyInfo(int virtualKeyCode, char ch, ControlKeyStates controlKeyState, bool keyDown) : this()
        {
            VirtualKeyCode = virtualKeyCode;
            Character = ch;
            ControlKeyState = controlKeyState;
            KeyDown = keyDown;
        }

        public int VirtualKeyCode { get; set; }

        public char Character { get; set; }

        public ControlKeyStates ControlKeyState { get; set; }

        public bool KeyDown { get; set; }
    }

    [Flags]
    public enum ReadKeyOptions
    {
        AllowCtrlC = 1,
        NoEcho = 2,
        IncludeKeyDown = 4,
        IncludeKeyUp = 8
    }
}
