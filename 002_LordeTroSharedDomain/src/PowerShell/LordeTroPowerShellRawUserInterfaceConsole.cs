/*
 * Maps the PowerShell host's raw user interface onto System.Console, so colors, buffer, cursor,
 * window and title all act on the process console. Size and position getters that can fail without
 * a usable console, for example when output is redirected, return fixed fallback values. Setters
 * pass straight through and let Console throw. Buffer-content and key-reading operations throw
 * NotImplementedException, and FlushInputBuffer does nothing.
 */
using System;
using System.Management.Automation.Host;

namespace LordeTro.Shared.Domain.PowerShell
{
    internal sealed class LordeTroPowerShellRawUserInterfaceConsole : PSHostRawUserInterface
    {
        #region Constructors

        public LordeTroPowerShellRawUserInterfaceConsole()
        {

        }
        #endregion

        #region Override members

        /// <summary>
        /// Reads and writes the process console color directly, with no fallback when no console is
        /// present.
        /// </summary>
        public override ConsoleColor BackgroundColor
        {
            get
            {
                return Console.BackgroundColor;
            }
            set
            {
                Console.BackgroundColor = value;
            }
        }

        /// <summary>
        /// Falls back to an 80-by-100 buffer when the console cannot report its size.
        /// </summary>
        public override Size BufferSize
        {
            get
            {
                try
                {
                    return new Size(Console.BufferWidth, Console.BufferHeight);
                }
                catch (Exception)
                {
                    return new Size(80, 100);
                }
            }
            set
            {
                // Console throws if the buffer would be smaller than the current window.
                Console.SetBufferSize(value.Width, value.Height);
            }
        }

        /// <summary>
        /// Falls back to the top-left corner when the cursor position cannot be read.
        /// </summary>
        public override Coordinates CursorPosition
        {
            get
            {
                try
                {
                    return new Coordinates(Console.CursorLeft, Console.CursorTop);
                }
                catch (Exception)
                {
                    return new Coordinates(0, 0);
                }
            }
            set
            {
                Console.SetCursorPosition(value.X, value.Y);
            }
        }

        /// <summary>
        /// Reads 0 when no console is present; Console only accepts values from 1 to 100 on set.
        /// </summary>
        public override int CursorSize
        {
            get
            {
                try
                {
                    return Console.CursorSize;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
            set
            {
                Console.CursorSize = value;
            }
        }

        public override ConsoleColor ForegroundColor
        {
            get
            {
                return Console.ForegroundColor;
            }
            set
            {
                Console.ForegroundColor = value;
            }
        }

        /// <summary>
        /// Unlike the size getters, this has no fallback and throws when input is redirected.
        /// </summary>
        public override bool KeyAvailable
        {
            get
            {
                return Console.KeyAvailable;
            }
        }

        /// <summary>
        /// Reports the largest window the screen allows, the same value as MaxWindowSize.
        /// </summary>
        public override Size MaxPhysicalWindowSize
        {
            get
            {
                return new Size(Console.LargestWindowWidth, Console.LargestWindowHeight);
            }
        }

        public override Size MaxWindowSize
        {
            get
            {
                return new Size(Console.LargestWindowWidth, Console.LargestWindowHeight);
            }
        }

        /// <summary>
        /// Falls back to the origin when the window position cannot be read.
        /// </summary>
        public override Coordinates WindowPosition
        {
            get
            {
                try
                {
                    return new Coordinates(Console.WindowLeft, Console.WindowTop);
                }
                catch (Exception)
                {
                    return new Coordinates(0, 0);
                }
            }
            set
            {
                Console.SetWindowPosition(value.X, value.Y);
            }
        }

        /// <summary>
        /// Falls back to an 80-by-25 window when the console cannot report its size.
        /// </summary>
        public override Size WindowSize
        {
            get
            {
                try
                {
                    return new Size(Console.WindowWidth, Console.WindowHeight);
                }
                catch (Exception)
                {
                    return new Size(80, 25);
                }
            }
            set
            {
                Console.SetWindowSize(value.Width, value.Height);
            }
        }

        /// <summary>
        /// Reads and writes the title of the process console window.
        /// </summary>
        public override string WindowTitle
        {
            get
            {
                return Console.Title;
            }
            set
            {
                Console.Title = value;
            }
        }

        /// <summary>
        /// Leaves any pending keystrokes in place.
        /// </summary>
        public override void FlushInputBuffer()
        {

        }

        /// <summary>
        /// Callers that read or change screen buffer contents get NotImplementedException from this
        /// and the methods below.
        /// </summary>
        public override BufferCell[,] GetBufferContents(Rectangle rectangle)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        /// <summary>
        /// Single-key reads through this host raise NotImplementedException.
        /// </summary>
        public override KeyInfo ReadKey(ReadKeyOptions options)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public override void ScrollBufferContents(Rectangle source, Coordinates destination, Rectangle clip, BufferCell fill)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public override void SetBufferContents(Coordinates origin, BufferCell[,] contents)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public override void SetBufferContents(Rectangle rectangle, BufferCell fill)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }
        #endregion


    }
}
