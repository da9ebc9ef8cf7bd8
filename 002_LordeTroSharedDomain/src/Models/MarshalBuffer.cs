/*
 * Wraps a byte array and reads values from it at byte offsets in the machine's byte order;
 * ReadString reads two-byte characters from an offset until it meets a zero character.
 */
using System;
using System.Text;

namespace LordeTro.Shared.Domain.Models
{
    public class MarshalBuffer
    {
        private readonly byte[] _buffer;

        public MarshalBuffer(uint size)
        {
            _buffer = new byte[size];
        }

        public MarshalBuffer(byte[] buffer)
        {
            _buffer = buffer;
        }

        public int ReadInt(uint offset)
        {
            return BitConverter.ToInt32(_buffer, (int)offset);
        }

        public long ReadChar(uint offset)
        {
            return BitConverter.ToChar(_buffer, (int)offset);
        }


        public string ReadString(uint offset)
        {
            var strBuilder = new StringBuilder();
            // Steps two bytes per character, e.g. bytes 41 00 42 00 00 00 read from offset 0 give
            // "AB"; without a zero character before the end, BitConverter throws once the read
            // passes the array.
            for (uint i = 0; ReadChar(offset + i) != 0; i += 2)
            {
                strBuilder.Append((char)ReadChar(offset + i));
            }
            return strBuilder.ToString();

        }

    }
}
