// Stands in for the UKey hardware and its vendors' driver libraries: the token-making tool.
using System;

namespace UKey
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length == 5 && args[0] == "make")
            {
                SoftToken.Create(args[1], args[2], args[3], args[4]);
                Console.WriteLine(args[1]);
                return 0;
            }
            Console.WriteLine("usage: UKey.exe make <folder> <serial> <pin> \"<subject dn>\"");
            return 1;
        }
    }
}
