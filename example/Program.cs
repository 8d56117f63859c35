// The host: does what the engine does for a player. It reads commands, one a line, from the script
// named on the command line or from standard input, and prints what the engine's log prints.
using System;
using System.IO;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (var host = new Host(Console.Out))
            using (TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In)
            {
                host.Run(input);
            }
        }
    }
}
