/*
 * Writes PCM recordings as WAVE files in isolated storage. WaveHeaderOUT creates the file with the
 * 44-byte header and AppendData adds the samples after it, so the header is written first, with
 * DataLength already set to the total of the bytes appended next. Each call opens and closes its
 * own stream, so a BackgroundWorker can write the file.
 */
using System.IO;
using System.IO.IsolatedStorage;

namespace Quadezo.WindowsPhone.Framework
{
    public class WaveIO
    {
        /// <summary>
        /// Bytes that follow the "RIFF", size and "WAVE" fields: the 24-byte fmt chunk, the 8-byte
        /// data chunk header and the samples, so DataLength + 32.
        /// </summary>
        public int length;
        public short channels;
        public int samplerate;
        public short BitsPerSample;
        /// <summary>
        /// Bytes of sample data.
        /// </summary>
        public int DataLength;

        /// <summary>
        /// Creates the file at path (replacing any file there) holding only the WAVE header.
        /// </summary>
        public void WaveHeaderOUT(string path)
        {
            IsolatedStorageFileStream f = IsolatedStorageFile.GetUserStoreForApplication().CreateFile(path);
            BinaryWriter writer = new BinaryWriter(f);
            writer.Write("RIFF".ToCharArray());
            // The RIFF size counts the "WAVE" field as well as the length that follows it.
            writer.Write(length + 4);
            writer.Write("WAVEfmt ".ToCharArray());
            writer.Write(16);
            writer.Write((short)1);
            writer.Write(channels);
            writer.Write(samplerate);
            writer.Write(samplerate * channels * BitsPerSample / 8);
            writer.Write((short)(channels * BitsPerSample / 8));
            writer.Write(BitsPerSample);
            writer.Write("data".ToCharArray());
            writer.Write(DataLength);
            writer.Close();
        }

        /// <summary>
        /// Adds the bytes to the end of the file at path.
        /// </summary>
        public void AppendData(byte[] data, string path)
        {
            IsolatedStorageFileStream f = IsolatedStorageFile.GetUserStoreForApplication().OpenFile(path, FileMode.Append);
            f.Write(data, 0, data.Length);
            f.Close();
        }
    }
}
