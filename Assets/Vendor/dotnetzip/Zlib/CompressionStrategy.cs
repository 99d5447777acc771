using Interop = System.Runtime.InteropServices;

namespace UniExtensions.Zlib
{
    /// <summary>
    /// A enum to specify the compression strategy used by the ZLIB, DEFLATE, and GZip streams.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The strategy parameter tunes the compression algorithm, and can vary according to the 
    /// characteristics of the data being compressed. The different values supported by the 
    /// enum are: 
    /// 
    ///    DEFAULT - use the default compression strategy. This is suitable for most compression 
    ///    purposes. 
    /// 
    ///    FILTERED - use the filtered compression strategy. This strategy is suitable for data 
    ///    which consists largely of small-magnitude deltas, or single bytes whose values follow 
    ///    a Poisson distribution. 
    /// 
    ///    HUFFMAN_ONLY - don't do LZ77 compression, just use the Huffman compression tables. This 
    ///    applies Huffman entropy compression only, without any LZ (Lempel-Ziv, or LZ77) compression.  
    ///    This strategy is suitable for data in which there are few or no string repetitions.
    /// </para>
    /// </remarks>
    public enum CompressionStrategy
    {
        /// <summary>
        /// The default strategy is probably the best for most types of data.
        /// </summary>
        DEFAULT = 0,

        /// <summary>
        /// The Filtered strategy is intended to be used for image data or any that consists of small deltas
        /// riding on Poisson noise. 
        /// </summary>
        FILTERED = 1,

        /// <summary>
        /// The Huffman Only strategy is used when you don't want LZ77 compression,
        /// just Huffman encoding. 
        /// </summary>
        HUFFMAN_ONLY = 2,
    }

}
