/*
 * Extension methods on IsolatedStorageFile that read or write a whole file in one call. Writes go
 * through CreateFile, which replaces any existing file, and text is stored as UTF-8. Reads open
 * with FileMode.Open, so the file must already exist, and they load its full length into one
 * array. Each method opens and closes its own stream, so callers never hold a handle.
 * BasePreferences stores its profile through WriteAllText and ReadAllText.
 */
using System.IO.IsolatedStorage;
using System.Text;
using System.IO;

namespace Quadezo.WindowsPhone.Framework
{
    /// <summary>
    /// Simple extension methods to allow you IsolatedStorageFile object to read and write
    /// bytes, strings and objects to files more cleanly and without the need to use many
    /// streams.
    /// </summary>
    public static class IsoFileSystemExtensions
    {
        /// <summary>
        /// Writes a string to the IsolatedStorage System.
        /// </summary>
        /// <param name="file"></param>
        /// <param name="file_name"></param>
        /// <param name="text"></param>
        public static void WriteAllText(this IsolatedStorageFile file, string file_name, string text)
        {
            IsolatedStorageFileStream f = file.CreateFile(file_name);
            // Encoding.GetBytes writes no byte-order mark, so ReadAllText decodes exactly the
            // bytes it finds.
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            f.Write(bytes, 0, bytes.Length);
            // Closing the stream releases the file so the next call can open or replace it.
            f.Close();
        }

        /// <summary>
        /// Writes a byte[] to a file in your IsolatedStorageFile object.
        /// </summary>
        /// <param name="file"></param>
        /// <param name="file_name"></param>
        /// <param name="bytes"></param>
        public static void WriteAllBytes(this IsolatedStorageFile file, string file_name, byte[] bytes)
        {
            IsolatedStorageFileStream f = file.CreateFile(file_name);
            f.Write(bytes, 0, bytes.Length);
            f.Close();
        }

        /// <summary>
        /// Reads a file previouslt create with the WriteAllText extension 
        /// (or a file you created that contains a string
        /// </summary>
        /// <param name="file">The IsolatedStorageFile variable</param>
        /// <param name="file_name">The name of the file</param>
        /// <returns>The contents of the file</returns>
        public static string ReadAllText(this IsolatedStorageFile file, string file_name)
        {
            IsolatedStorageFileStream f = file.OpenFile(file_name, FileMode.Open);
            // The buffer size comes from the file's length, so the whole file goes into one array;
            // an empty file gives an empty string.
            byte[] buffer = new byte[f.Length];
            f.Read(buffer, 0, buffer.Length);
            f.Close();
            string str = Encoding.UTF8.GetString(buffer, 0, buffer.Length);
            return str;
        }
        
        /// <summary>
        /// Reads the bytes contained in your file to a new byte[] buffer.
        /// </summary>
        /// <param name="file"></param>
        /// <param name="file_name"></param>
        /// <returns></returns>
        public static byte[] ReadAllBytes(this IsolatedStorageFile file, string file_name)
        {
            IsolatedStorageFileStream f = file.OpenFile(file_name, FileMode.Open);
            byte[] buffer = new byte[f.Length];
            f.Read(buffer, 0, buffer.Length);
            f.Close();
            return buffer;
        }

        /// <summary>
        /// Useful method for checking the size (LENGTH) of a file stored in your IsolatedStorageFile object.
        /// </summary>
        /// <param name="file"></param>
        /// <param name="file_name"></param>
        /// <returns></returns>
        public static long GetLength(this IsolatedStorageFile file, string file_name)
        {
            // The file is opened only to read its Length and is closed again before returning.
            IsolatedStorageFileStream f = file.OpenFile(file_name, FileMode.Open);
            var len = f.Length;
            f.Close();
            return len;
        }

    }
}
