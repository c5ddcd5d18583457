/*
 * Splits a file stream into successive byte-array chunks of at most buffer_size bytes, lazily,
 * through iterator methods, so no read happens until enumeration starts. All three methods share
 * one read loop and close the stream when it ends; the last also runs a callback afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Quadezo.WindowsPhone.Framework
{
    public static class  FileStreamExtensions
    {
        public static IEnumerator<byte[]> ChunkFile(this FileStream file, int buffer_size)
        {
            byte[] buffer = new byte[buffer_size];
            int read = 0;

            try
            {
                do
                {
                    read = file.Read(buffer, 0, buffer.Length);

                    // Each yielded chunk is a fresh copy of just the bytes read, because the
                    // buffer is reused; a 10-byte file with buffer_size 4 gives chunks of 4, 4 and
                    // 2.
                    if (read != 0)
                        yield return buffer.Take(read).ToArray();

                } while (read != 0);
            }
            finally
            {
                // Runs when the loop ends or when the enumerator is disposed early, such as by
                // breaking out of a foreach.
                file.Close();
            }
        }

        public static IEnumerable<byte[]> ChunkFileAsEnumerable(this FileStream file, int buffer_size)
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

        public static IEnumerable<byte[]> ChunkFileAsEnumerable(this FileStream file, int buffer_size, Action CompletedAction)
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

            // Runs only after the whole file has been enumerated, not when enumeration stops
            // early.
            if (CompletedAction != null) { CompletedAction(); }
        }



    }
}
