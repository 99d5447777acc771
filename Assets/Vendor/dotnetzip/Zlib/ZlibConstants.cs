using Interop = System.Runtime.InteropServices;

namespace UniExtensions.Zlib
{
    /// <summary>
    /// A bunch of constants used in the Zlib interface.
    /// </summary>
    public static class ZlibConstants
    {
        /// <summary>
        /// No flush at all.
        /// </summary>
        public const int Z_NO_FLUSH = 0;

        /// <summary>
        /// Partial flush.
        /// </summary>
        public const int Z_PARTIAL_FLUSH = 1;

        /// <summary>
        /// Sync flush.
        /// </summary>
        public const int Z_SYNC_FLUSH = 2;

        /// <summary>
        /// Full flush.
        /// </summary>
        public const int Z_FULL_FLUSH = 3;

        /// <summary>
        /// Finish the stream.
        /// </summary>
        public const int Z_FINISH = 4;

        /// <summary>
        /// The maximum number of window bits for the Deflate algorithm.
        /// </summary>
        public const int WINDOW_BITS_MAX = 15;          // 32K LZ77 window

        /// <summary>
        /// The default number of window bits for the Deflate algorithm.
        /// </summary>
        public const int WINDOW_BITS_DEFAULT = WINDOW_BITS_MAX;

        /// <summary>
        ///  Indicates everything is A-OK
        /// </summary>
        public const int Z_OK = 0;

        /// <summary>
        /// Indicates that the last operation reached the end of the stream.
        /// </summary>
        public const int Z_STREAM_END = 1;

        /// <summary>
        /// The operation ended in need of a dictionary.
        /// </summary>
        public const int Z_NEED_DICT = 2;

        /// <summary>
        /// There was an error with the stream - not enough data, not open and readable, etc.
        /// </summary>
        public const int Z_STREAM_ERROR = -2;

        /// <summary>
        /// There was an error with the data - not enough data, bad data, etc. 
        /// </summary>
        public const int Z_DATA_ERROR = -3;

        /// <summary>
        /// There was an error with the working buffer. 
        /// </summary>
        public const int Z_BUF_ERROR = -5;
    }
}
