using System;
using System.IO;
using System.Text;

namespace LordeTro.XtraBanner.Agent.Classes
{
    /// <summary>
    /// The class represents an RTF object of type datafile embedded into a message.
    /// </summary>
    public class PackagedObject
    {
        /// <summary>
        /// Instances are only built by Extract, so the properties are set once while parsing.
        /// </summary>
        private PackagedObject()
        {}

        #region Properties

        /// <summary>
        /// Gets the display name of the embedded object.
        /// </summary>
        /// <value>The display name.</value>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Gets the icon file path of the embedded object.
        /// </summary>
        /// <value>The icon file path.</value>
        public string IconFilePath { get; private set; }

        /// <summary>
        /// Gets the icon index of the embedded object.
        /// This index identifies the icon of the embedded object within the icon file specified in the
        /// <see cref="IconFilePath"/> property.
        /// </summary>
        /// <value>The icon index.</value>
        public int IconIndex { get; private set; }

        /// <summary>
        /// Gets the embedded file path of the embedded object.
        /// </summary>
        /// <value>The file path.</value>
        public string FilePath { get; private set; }

        /// <summary>
        /// Gets the content of the embedded object.
        /// </summary>
        /// <value>The data.</value>
        public byte[] Data { get; private set; }

        #endregion

        #region Working functions

        /// <summary>
        /// Reads single bytes up to a zero terminator and maps each byte straight to the char of
        /// the same code, with no code page applied. A stream that ends before the terminator
        /// throws EndOfStreamException from ReadByte.
        /// </summary>
        private static string ReadAnsiString(BinaryReader reader)
        {
            var str = new StringBuilder();
            while (true)
            {
                var ch = reader.ReadByte();
                if (ch == 0)
                    break;
                str.Append((char) ch);
            }

            return str.ToString();
        }

        /// <summary>
        /// A negative size throws. A stream shorter than size returns the bytes it has instead of
        /// throwing. Reading in chunks of at most 81920 bytes avoids allocating the declared size
        /// up front: a size of 200000 is read as 81920, 81920 and 36160 bytes.
        /// </summary>
        private static byte[] ReadData(BinaryReader reader, int size)
        {
            if (size < 0)
                throw new EndOfStreamException();

            using (var buffer = new MemoryStream())
            {
                var remaining = size;
                while (remaining > 0)
                {
                    var chunk = reader.ReadBytes(Math.Min(remaining, 81920));
                    if (chunk.Length == 0)
                        break;
                    buffer.Write(chunk, 0, chunk.Length);
                    remaining -= chunk.Length;
                }

                return buffer.ToArray();
            }
        }

        /// <summary>
        /// Extracts the information of an embedded object from a stream.
        /// </summary>
        /// <param name="inputStream">Input stream.</param>
        /// <exception cref="ArgumentNullException">The <paramref name="inputStream"/> parameter is null.</exception>
        /// <exception cref="EndOfStreamException">Unexpected end of stream while reading.</exception>   
        /// <exception cref="System.NotSupportedException">The object being extracted is not a file.</exception>     
        /// <returns>An instance of the <see cref="PackagedObject" /> class.</returns>
        public static PackagedObject Extract(Stream inputStream)
        {
            BinaryReader reader;
            PackagedObject packagedObject;

            if (inputStream == null)
                throw new ArgumentNullException("inputStream");

            // The reader is not disposed, which leaves the caller's stream open.
            reader = new BinaryReader(inputStream);
            reader.ReadUInt16(); // Skip the header size

            packagedObject = new PackagedObject();
            packagedObject.DisplayName = ReadAnsiString(reader);
            packagedObject.IconFilePath = ReadAnsiString(reader);
            // Read as an unsigned 16-bit value, so it is never negative.
            packagedObject.IconIndex = reader.ReadUInt16();

            // Only objects of type 3 (file) are supported
            if (reader.ReadUInt16() != 3)
                throw new NotSupportedException();

            // Four bytes whose value is not used.
            reader.ReadInt32();
            packagedObject.FilePath = ReadAnsiString(reader);

            // Signed, so a negative size makes ReadData throw EndOfStreamException.
            var streamSize = reader.ReadInt32();

            packagedObject.Data = ReadData(reader, streamSize);

            return packagedObject;
        }

        #endregion
    }
}
