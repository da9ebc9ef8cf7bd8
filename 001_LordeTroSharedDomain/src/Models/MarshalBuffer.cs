using System;
using System.Text;

namespace LordeTro.Shared.Domain.Models
{
    /// <summary>
    ///     A byte buffer used for data exchange between different operating systems.
    /// </summary>
    public class MarshalBuffer
    {
        /// <summary>
        ///     The byte array to contain the underlying buffer.
        /// </summary>
        private readonly byte[] _buffer;

        /// <summary>
        ///     Constructor: Creates a MarshalBuffer instance for use within PowerShell.
        /// </summary>
        /// <param name="size">
        ///     The size of the internal byte array container.
        /// </param>
        public MarshalBuffer(UInt32 size)
        {
            // Every byte starts at zero, so reading a string from an unwritten area returns an
            // empty string.
            _buffer = new Byte[size];
        }

        /// <summary>
        ///     Constructor: Creates a MarshalBuffer instance for use outside of PowerShell.
        /// </summary>
        /// <param name="buffer">
        ///     The byte array to use as internal byte array.
        /// </param>
        public MarshalBuffer(byte[] buffer)
        {
            // The array is kept by reference, not copied; changes to it by the caller show up in
            // later reads.
            _buffer = buffer;
        }

        /// <summary>
        ///     Attempts to read an 32bit integer value from the buffer at the given offset.
        /// </summary>
        /// <param name="offset">
        ///     The byte offset to start reading from.
        /// </param>
        /// <returns>
        ///     Returns <c>Int32</c> the value from the buffer.
        /// </returns>
        public Int32 ReadInt(UInt32 offset)
        {
            // The value is read in the machine's byte order; the offset plus 4 must stay within
            // the buffer, or BitConverter throws.
            return (BitConverter.ToInt32(_buffer, (Int32)offset));
        }

        /// <summary>
        ///     Attempts to read an 16bit character value from the buffer at the given offset.
        /// </summary>
        /// <param name="offset">
        ///     The byte offset to start reading from.
        /// </param>
        /// <returns>
        ///     Returns <c>Int64</c> the value from the buffer.
        /// </returns>
        public Int64 ReadChar(UInt32 offset)
        {
            // Reads one UTF-16 code unit, two bytes in machine byte order, widened to Int64.
            return ((Int64)BitConverter.ToChar(_buffer, (Int32)offset));
        }

        /// <summary>
        ///     Attempts to read a string value from the buffer. The reading will continue
        ///     starting at the offset location until a terminator character (<c>\0</c>) is hit.
        ///     For example a 16 character (32byte) string will take 34 bytes to hold in the byte
        ///     buffer.
        /// </summary>
        /// <param name="offset">
        ///     The byte offset to start reading from.
        /// </param>
        /// <returns>
        ///     Returns <c>String</c> the value from the buffer.
        /// </returns>
        public String ReadString(UInt32 offset)
        {
            // Reading stops at the first 16-bit zero; if there is none before the end of the
            // buffer, BitConverter throws.
            var retValue = new StringBuilder();
            // The pointer counts bytes, not characters; for example "AB" at offset 10 reads
            // offsets 10, 12 and stops at 14.
            UInt32 pointer = 0;

            // Each character is read twice: once for the test and once for the append.
            while (ReadChar(offset + pointer) != '\0') {
                retValue.Append((Char)ReadChar(offset + pointer));

                // Increment pointer by 2 to account for unicode representation
                pointer += 2;
            }

            // The terminator itself is not included.
            return (retValue.ToString());
        }
    }
}
