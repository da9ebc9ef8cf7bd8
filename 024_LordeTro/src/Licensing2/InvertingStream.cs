namespace Licensing2
{
    using System.IO;

    /// <summary>
    /// 这个类是一个Windows IO流的简单包装.
    /// 通过这个类，可以轻易的实现特定的功能. 比如加密，解压等等.
    /// 此类作为CpServiceLib程序集的内部类不向程序集外部开放.
    /// </summary>
    internal class InvertingStream : Stream
    {
        /// <summary>
        /// WCF服务接口所提供的文件流
        /// </summary>
        private Stream inputstream;

        /// <summary>
        /// Initializes a new instance of the InvertingStream
        /// class.
        /// </summary>
        /// <param name="inputstream">WCF服务接口所提供的文件流</param>
        internal InvertingStream(Stream inputstream)
        {
            // The wrapped stream backs every member and is not disposed by this class.
            this.inputstream = inputstream;
        }

        /// <summary>
        /// Gets a value indicating whether 文件流是否可读.
        /// </summary>
        public override bool CanRead
        {
            get { return this.inputstream.CanRead; }
        }

        /// <summary>
        /// Gets a value indicating whether 文件流是否支持动态Seek.
        /// </summary>
        public override bool CanSeek
        {
            get { return this.inputstream.CanSeek; }
        }

        /// <summary>
        /// Gets a value indicating whether 文件流是否可写.
        /// </summary>
        public override bool CanWrite
        {
            get { return this.inputstream.CanWrite; }
        }

        /// <summary>
        /// Gets 文件长度.
        /// </summary>
        public override long Length
        {
            get { return this.inputstream.Length; }
        }

        /// <summary>
        /// Gets or sets 流中当前的位置.
        /// </summary>
        public override long Position
        {
            get { return this.inputstream.Position; }
            set { this.inputstream.Position = value; }
        }

        /// <summary>
        /// 立即将所有缓冲区的数据写入流中并清除所有缓冲区
        /// </summary>
        public override void Flush()
        {
            this.inputstream.Flush();
        }

        /// <summary>
        /// 从当前流中读取字节，读取情况会进行解密处理
        /// </summary>
        /// <param name="buffer">数据读取缓冲区</param>
        /// <param name="offset">偏移</param>
        /// <param name="count">长度</param>
        /// <returns>实际读取字节数</returns>
        public override int Read(byte[] buffer, int offset, int count)
        {
            // Callers should use only the first result bytes of the buffer. For example, 0x0F read
            // from the inner stream comes back as 0xF0.
            int result = this.inputstream.Read(buffer, offset, count);

            // 这里采用的加密算法为最简单的取反方法.
            for (int i = 0; i < count; i++)
            {
                buffer[offset + i] = (byte)~buffer[offset + i];
            }

            return result;
        }

        /// <summary>
        /// 设置当前流中的位置.
        /// </summary>
        /// <param name="offset">相对于origin参数的字节偏移量</param>
        /// <param name="origin">
        /// SeekOrigin类型的值。用于指示偏移量的参考点；SeekOrigin.Begin 指定流的开始位置，SeekOrigin.Current 指定流的当前位置，SeekOrigin.End 指定流的结尾位置。
        /// </param>
        /// <returns>
        /// 新位置
        /// </returns>
        public override long Seek(long offset, SeekOrigin origin)
        {
            return this.inputstream.Seek(offset, origin);
        }

        /// <summary>
        /// 设置当前流的长度
        /// </summary>
        /// <param name="value">流的长度</param>
        public override void SetLength(long value)
        {
            this.inputstream.SetLength(value);
        }

        /// <summary>
        /// 将字节写入当前流，写入地会进行加密处理
        /// </summary>
        /// <param name="buffer">包含要写入当前流的数据的缓冲区</param>
        /// <param name="offset">buffer 中的从零开始的字节偏移量，从此处开始将字节复制到当前流</param>
        /// <param name="count">最多写入当前流的字节数</param>
        public override void Write(byte[] buffer, int offset, int count)
        {
            // 此处加密解密算法相同，即取反即为解密 
            for (int i = 0; i < count; i++)
            {
                // The caller's buffer is inverted in place before the inner write. After Write
                // returns, it holds the encoded bytes, not the original data.
                buffer[offset + i] = (byte)~buffer[offset + i];
            }

            this.inputstream.Write(buffer, offset, count);
        }
    }
}
