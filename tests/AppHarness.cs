using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using PhoneHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Starts the app in process as PhoneHost does, on a fresh isolated store, and runs typed lines.</summary>
    public class AppHarness
    {
        public readonly StringWriter Output = new StringWriter();
        public Host Host;
        int _read;

        public static IsolatedStorageFile Store { get { return IsolatedStorageFile.GetUserStoreForApplication(); } }

        public static void ClearStore()
        {
            var store = Store;
            foreach (var d in store.GetDirectoryNames())
            {
                foreach (var f in store.GetFileNames(d + "/*")) store.DeleteFile(d + "/" + f);
                store.DeleteDirectory(d);
            }
            foreach (var f in store.GetFileNames()) store.DeleteFile(f);
        }

        /// <summary>PCM whose every 9600-byte block differs, so files can be compared byte for byte.</summary>
        public static byte[] Pcm(int blocks, int seed = 1)
        {
            var bytes = new byte[blocks * 9600];
            for (int i = 0; i < bytes.Length; i++) bytes[i] = (byte)(i / 9600 * 7 + i * seed);
            return bytes;
        }

        /// <summary>Points the microphone at a file holding the given PCM.</summary>
        public static void Microphone(byte[] pcm)
        {
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, pcm);
            Environment.SetEnvironmentVariable("PHONE_MICROPHONE", path);
        }

        public AppHarness(bool fresh = true)
        {
            if (fresh) ClearStore();
            Host = new Host(Output);
            Host.Start();
        }

        /// <summary>Runs the lines, answering OK/Cancel boxes from the answers given; returns what was printed meanwhile.</summary>
        public string Run(params string[] lines)
        {
            foreach (var line in lines)
            {
                if (line == "ok" || line == "cancel") Host.Answers.Enqueue(line);
                else Host.Run(line);
            }
            string all = Output.ToString(), fresh = all.Substring(_read);
            _read = all.Length;
            return fresh;
        }

        public static byte[] Read(string file)
        {
            using (var s = Store.OpenFile(file, FileMode.Open)) { var b = new byte[s.Length]; s.Read(b, 0, b.Length); return b; }
        }

        public static string[] Files(string pattern) { return Store.GetFileNames(pattern); }
    }
}
