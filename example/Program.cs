// A caller of the phone framework library: reads a stream in chunks and formats a duration.
using System;
using System.IO;
using Quadezo.WindowsPhone.Framework;

var stream = new MemoryStream(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 });
foreach (var chunk in stream.ChunkFileAsEnumerable(4, () => Console.WriteLine("done")))
    Console.WriteLine(BitConverter.ToString(chunk));
Console.WriteLine(TimeSpan.FromSeconds(3725).ToFormatedString());
