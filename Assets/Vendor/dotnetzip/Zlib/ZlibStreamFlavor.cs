using Interop = System.Runtime.InteropServices;

namespace UniExtensions.Zlib
{
    /// <summary>
    /// The ZLIB, DEFLATE, or GZIP format to be used by the stream.
    /// </summary>
    internal enum ZlibStreamFlavor
    {
        /// <summary>
        /// Used internally only.
        /// </summary>
        ZLIB        = 1950,

        /// <summary>
        /// Used internally only.
        /// An RFC specification that simply indicates that there will be no CRCs, no 
        /// headers, etc.  
        /// </summary>
        DEFLATE     = 1951,


        /// <summary>
        /// Used internally only.
        /// An RFC specification that indicates the presence of headers and CRCs, 
        /// with default header values.
        /// </summary>
        GZIP        = 1952,
    }

}
