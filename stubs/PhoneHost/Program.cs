// Stand-in for the phone: launches the app, then reads typed lines (touches, hardware keys) from stdin; see README.md.
using System;

namespace PhoneHost
{
    public static class Program
    {
        public static int Main()
        {
            var host = new Host(Console.Out, Console.In);
            host.Start();
            string line;
            while (!host.Closed && (line = Console.In.ReadLine()) != null) host.Run(line);
            return 0;
        }
    }
}
