/*
 * Reads a stream either whole or in fixed-size chunks. ReadAllBytes sizes one array from Length,
 * so the stream must report its length. The chunk methods are iterators: nothing is read until
 * enumeration starts, each step reads into one shared buffer and yields a new array holding just
 * the bytes read, and the stream is closed when the loop finishes or the enumeration is disposed.
 * For a 10-byte stream and a size of 4, the reads return 4, 4, 2 and 0 and chunks of 4, 4 and 2
 * bytes are yielded.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.IsolatedStorage;

namespace Quadezo.WindowsPhone.Framework
{
    /// <summary>
    /// Extensions to allow your Stream objects to read all bytes from the stream's buffer.
    /// Isolated Storage Filestreams are a true stream in that, it only reads up to buffer size
    /// as specified by you, everytime you read from the stream. Also, when the stream is done
    /// reading, e.g. the stream is written to a WriteableBitmap or a Byte[], you end up missing
    /// whatever is left in the buffer. 
    /// 
    /// These extensions allow you to read from the stream in chunks, and use enumerators to get
    /// the next chunk of information from that stream. All the extemsions take into account the
    /// un-read bytes and you can use a For..Each loop to iterate over the enumreators.
    /// </summary>
    public static class StreamExtensions
    {
        /// <summary>
        /// Enumerates a file's inmemory buffer and stores it into a byte[]
        /// </summary>
        /// <param name="file">The stream to read from (File Stream is the most
        /// popular object, but any stream object can use this extension</param>
        /// <returns>A byte[] from the stream object that you can use to 
        /// do whatever you want, e.g. stuff a WriteableBitmap with this 
        /// as its buffer</returns>
        public static byte[] ReadAllBytes(this Stream file)
        {
            var stream = file;
            byte[] buffer = new byte[stream.Length];
            int read = 0, count;
            // A read may return fewer bytes than asked, so reading goes on until the buffer is full.
            while (read < buffer.Length && (count = stream.Read(buffer, read, buffer.Length - read)) != 0)
                read += count;
            // The stream passed in is closed, so the caller cannot use it after this returns.
            stream.Close();
            return buffer;
        }

        /// <summary>
        /// Breaks the file into smallar chunks so you can do something
        /// medianer than loading an entire 300mb file 
        /// in memory only to crash :)
        /// </summary>
        /// <param name="file">The "File".</param>
        /// <param name="buffer_size">The chunk size. This can be something like(300*8) (don't exceed 8060)
        /// </param>
        /// <returns>The chunks read from the stream</returns>
        public static IEnumerator<byte[]> ChunkFile(this Stream file, int buffer_size)
        {
            // An IEnumerator is returned, so callers step it with MoveNext and Current rather than
            // foreach.
            byte[] buffer = new byte[buffer_size];
            int read = 0;
            try
            {
                do
                {
                    // When the stream cannot be read, read keeps its previous value; on the first pass
                    // that is 0, so nothing is yielded and the loop ends.
                    if (file.CanRead)
                        read = file.Read(buffer, 0, buffer.Length);

                    if (read != 0)
                        yield return buffer.Take(read).ToArray();

                } while (read != 0);
            }
            finally
            {
                // The stream is closed also when an enumeration that is disposed stops early.
                file.Close();
            }
        }

        /// <summary>
        /// Breaks your input file into smaller pieces as small as you want. You will need to use a foreach
        /// loop to itterate the enumerable object.
        /// </summary>
        /// <param name="file">The image you are breaking up.</param>
        /// <param name="buffer_size">The size of each chunk, eexpesse tially "how long the buffer can be e.g 300, 5000, 25 bytes maximum  etc."</param>
        /// <returns>Elements of byte[] array which you can parse to something else (e.g. array++ of type byte)</returns>
        public static IEnumerable<byte[]> ChunkFileAsEnumerable(this Stream file, int buffer_size)
        {
            byte[] buffer = new byte[buffer_size];
            int read = 0;
            
            try
            {
                do
                {
                    read = file.Read(buffer, 0, buffer.Length);
                    if (read != 0)
                        yield return buffer.Take(read).ToArray();
                } while (read != 0);
            }
            finally
            {
                file.Close();
            }
        }

        /// <summary>
        /// Breaks your input file into smaller pieces as small as you want. You will need to use a foreach
        /// loop to itterate the enumerable object.
        /// </summary>
        /// <param name="file">The image you are breaking up.</param>
        /// <param name="buffer_size">The size of each chunk, eexpesse tially "how long the buffer can be e.g 300, 5000, 25 bytes maximum  etc."</param>
        /// <returns>Elements of byte[] array which you can parse to something else (e.g. array++ of type byte)</returns>
        public static IEnumerable<byte[]> ChunkFileAsEnumerable(this Stream file, int buffer_size, System.Action CompletedAction)
        {
            byte[] buffer = new byte[buffer_size];
            int read = 0;

            try
            {
                do
                {
                    read = file.Read(buffer, 0, buffer.Length);
                    if (read != 0)
                        yield return buffer.Take(read).ToArray();
                } while (read != 0);
            }
            finally
            {
                // An enumeration that stops early closes the stream too, but the callback below
                // does not run.
                file.Close();
            }

            // The callback runs after the stream is closed, only once the whole stream has been
            // read.
            if (CompletedAction != null)
                CompletedAction();
        }
    }
}
