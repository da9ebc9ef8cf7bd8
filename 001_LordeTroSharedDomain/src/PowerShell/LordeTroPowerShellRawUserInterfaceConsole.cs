using System;
using System.Management.Automation.Host;

namespace LordeTro.Shared.Domain.PowerShell
{
    /// <summary>
    ///     Inherits from <see cref="PSHostRawUserInterface" />.
    /// </summary>
    internal sealed class LordeTroPowerShellRawUserInterfaceConsole : PSHostRawUserInterface
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="LordeTroPowerShellRawUserInterfaceConsole" /> class.
        /// </summary>
        public LordeTroPowerShellRawUserInterfaceConsole()
        {
        }

        #region Implementation of PSHostRawUserInterface

        /// <summary>
        ///     See MSDN.
        /// </summary>
        public override ConsoleColor BackgroundColor { get { return Console.BackgroundColor; } set { Console.BackgroundColor = value; } }

        /// <summary>
        ///     See MSDN.
        /// </summary>
        public override Size BufferSize
        {
            // Reading the buffer size throws when no real console is attached, such as with
            // redirected output or a service; 80 by 100 is then reported instead.
            get { try { return new Size(Console.BufferWidth, Console.BufferHeight); } catch (Exception) { return new Size(80, 100); } }
            // Unlike the getter, setters are not guarded, so a failing console call reaches the
            // caller.
            set { Console.SetBufferSize(value.Width, value.Height); }
        }

        /// <summary>
        ///     See MSDN.
        /// </summary>
        public override Coordinates CursorPosition
        {
            // Without an attached console the cursor is reported at the origin rather than
            // throwing.
            get { try { return new Coordinates(Console.CursorLeft, Console.CursorTop); } catch (Exception) { return new Coordinates(0, 0); } }
            // Console.SetCursorPosition throws when the position lies outside the current buffer.
            set { Console.SetCursorPosition(value.X, value.Y); }
        }

        /// <summary>
        ///     See MSDN.
        /// </summary>
        public override Int32 CursorSize { get { try { return Console.CursorSize; } catch (Exception) { return 0; } } set { Console.CursorSize = value; } }

        /// <summary>
        ///     See MSDN.
        /// </summary>
        public override ConsoleColor ForegroundColor { get { return Console.ForegroundColor; } set { Console.ForegroundColor = value; } }

        /// <summary>
        ///     See MSDN.
        /// </summary>
        public override Boolean KeyAvailable { get { return Console.KeyAvailable; } }

        /// <summary>
        ///     See MSDN.
        /// </summary>
        public override Size MaxPhysicalWindowSize { get { return new Size(Console.LargestWindowWidth, Console.LargestWindowHeight); } }

        /// <summary>
        ///     See MSDN.
        /// </summary>
        public override Size MaxWindowSize { get { return new Size(Console.LargestWindowWidth, Console.LargestWindowHeight); } }

        /// <summary>
        ///     See MSDN.
        /// </summary>
        public override Coordinates WindowPosition
        {
            // Falls back to the origin when the window position cannot be read.
            get { try { return new Coordinates(Console.WindowLeft, Console.WindowTop); } catch (Exception) { return new Coordinates(0, 0); } }
            // The new position must keep the whole window inside the buffer, or Console throws.
            set { Console.SetWindowPosition(value.X, value.Y); }
        }

        /// <summary>
        ///     See MSDN.
        /// </summary>
        public override Size WindowSize
        {
            // Falls back to 80 by 25 when the window size cannot be read.
            get { try { return new Size(Console.WindowWidth, Console.WindowHeight); } catch (Exception) { return new Size(80, 25); } }
            // The size must fit inside both the buffer and the largest window size, or Console
            // throws.
            set { Console.SetWindowSize(value.Width, value.Height); }
        }

        /// <summary>
        ///     See MSDN.
        /// </summary>
        public override String WindowTitle { get { return Console.Title; } set { Console.Title = value; } }

        /// <summary>
        ///     See MSDN.
        /// </summary>
        public override void FlushInputBuffer()
        {
        }

        /// <summary>
        ///     See MSDN.
        /// </summary>
        /// <param name="rectangle">
        ///     See MSDN.
        /// </param>
        /// <exception cref="NotImplementedException">
        ///     See MSDN.
        /// </exception>
        /// <returns>
        ///     See MSDN.
        /// </returns>
        public override BufferCell[,] GetBufferContents(Rectangle rectangle)
        {
            // Reading the screen buffer is not supported; callers that need buffer cells get an
            // exception.
            throw (new NotImplementedException("The method or operation is not implemented."));
        }

        /// <summary>
        ///     See MSDN.
        /// </summary>
        /// <param name="options">
        ///     See MSDN.
        /// </param>
        /// <exception cref="NotImplementedException">
        ///     See MSDN.
        /// </exception>
        /// <returns>
        ///     See MSDN.
        /// </returns>
        public override KeyInfo ReadKey(ReadKeyOptions options)
        {
            // Key reading is not supported, so interactive prompts that read single keys fail in
            // this host.
            throw (new NotImplementedException("The method or operation is not implemented."));
        }

        /// <summary>
        ///     See MSDN.
        /// </summary>
        /// <param name="source">
        ///     See MSDN.
        /// </param>
        /// <param name="destination">
        ///     See MSDN.
        /// </param>
        /// <param name="clip">
        ///     See MSDN.
        /// </param>
        /// <param name="fill">
        ///     See MSDN.
        /// </param>
        /// <exception cref="NotImplementedException">
        ///     See MSDN.
        /// </exception>
        public override void ScrollBufferContents(Rectangle source, Coordinates destination, Rectangle clip, BufferCell fill)
        {
            // Scrolling is not supported; it is never emulated through Console.MoveBufferArea.
            throw (new NotImplementedException("The method or operation is not implemented."));
        }

        /// <summary>
        ///     See MSDN.
        /// </summary>
        /// <param name="origin">
        ///     See MSDN.
        /// </param>
        /// <param name="contents">
        ///     See MSDN.
        /// </param>
        /// <exception cref="NotImplementedException">
        ///     See MSDN.
        /// </exception>
        public override void SetBufferContents(Coordinates origin, BufferCell[,] contents)
        {
            // Writing a block of cells is not supported.
            throw (new NotImplementedException("The method or operation is not implemented."));
        }

        /// <summary>
        ///     See MSDN.
        /// </summary>
        /// <param name="rectangle">
        ///     See MSDN.
        /// </param>
        /// <param name="fill">
        ///     See MSDN.
        /// </param>
        /// <exception cref="NotImplementedException">
        ///     See MSDN.
        /// </exception>
        public override void SetBufferContents(Rectangle rectangle, BufferCell fill)
        {
            // Filling a rectangle is not supported, which includes clearing the screen through the
            // host.
            throw (new NotImplementedException("The method or operation is not implemented."));
        }

        #endregion
    }
}
