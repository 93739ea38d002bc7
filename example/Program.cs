// The start: a console host for the Cashiering screens and dashboard lists on the platform
// stand-in (stubs/Welririx). It reads one line at a time from standard input and prints what
// each line caused; see README.md for the lines it takes.
namespace Welririx.Cashiering.Example
{
    using System;
    using Welririx.UI.Web;

    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: mono Welririx.Cashiering.Example.exe <data.xml>");
                return 2;
            }
            AppletHost host = new AppletHost(args[0]);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                if (Console.IsInputRedirected)
                {
                    Console.WriteLine("> " + line);
                }
                try
                {
                    foreach (string output in host.Execute(line))
                    {
                        Console.WriteLine(output);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.GetBaseException().Message);
                }
            }
            return 0;
        }
    }
}
