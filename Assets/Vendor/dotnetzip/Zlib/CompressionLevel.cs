using Interop = System.Runtime.InteropServices;

namespace UniExtensions.Zlib
{
    /// <summary>
    /// The compression level to be used when using a DeflateStream or ZlibStream with CompressionMode.Compress.
    /// </summary>
    public enum CompressionLevel
    {
        /// <summary>
        /// NONE means that the data will be simply stored, with no change at all. If you are producing ZIPs for
        /// archiving, you may want to disable compression for files that are not compressible (such as .mp3 files).
        /// </summary>
        NONE = 0,

        /// <summary>
        /// Same as NONE.
        /// </summary>
        LEVEL0_NONE = 0,

        /// <summary>
        /// The fastest but least effective compression.
        /// </summary>
        BEST_SPEED = 1,

        /// <summary>
        /// A synonym for BEST_SPEED.
        /// </summary>
        LEVEL1_BEST_SPEED = 1,

        /// <summary>
        /// A little slower, but better, than level 1.
        /// </summary>
        LEVEL2 = 2,

        /// <summary>
        /// A little slower, but better, than level 2.
        /// </summary>
        LEVEL3 = 3,

        /// <summary>
        /// A little slower than level 3, but with a better compression.
        /// </summary>
        LEVEL4 = 4,

        /// <summary>
        /// A little slower than level 4, but with a better compression.
        /// </summary>
        LEVEL5 = 5,

        /// <summary>
        /// The default compression level, with a good balance of speed and compression efficiency.
        /// </summary>
        DEFAULT = 6,
        /// <summary>
        /// A synonym for DEFAULT.
        /// </summary>
        LEVEL6_DEFAULT = 6,

        /// <summary>
        /// Pretty good compression!
        /// </summary>
        LEVEL7 = 7,

        /// <summary>
        /// Better compression than Level7!
        /// </summary>
        LEVEL8 = 8,

        /// <summary>
        /// The "best" compression, where best means greatest reduction in size of the input data stream.
        /// This is also the slowest compression.
        /// </summary>
        BEST_COMPRESSION = 9,

        /// <summary>
        /// A synonym for BEST_COMPRESSION.
        /// </summary>
        LEVEL9_BEST_COMPRESSION = 9,
    }

}
