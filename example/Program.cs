using System;
using Agilent.MassSpectrometry.DataAnalysis;

namespace Agilent.MassSpectrometry.Example
{
    /// <summary>
    /// Does the host's part for one job of the library, named by the first argument; each
    /// command lives in its own file.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            string[] rest = new string[Math.Max(0, args.Length - 1)];
            Array.Copy(args, 1, rest, 0, rest.Length);
            switch (args.Length > 0 ? args[0] : string.Empty)
            {
                case "chrom":
                    return ChromCommand.Run(rest);
                case "report":
                case "analysis":
                case "compound":
                case "plot":
                case "acqmethod":
                    try
                    {
                        return ReportCommands.Run(args[0], rest);
                    }
                    catch (MSDAApplicationException e)
                    {
                        // The host shows the user messages of a failed report.
                        Console.Error.WriteLine(e.Message);
                        return 1;
                    }
                default:
                    Console.Error.WriteLine("usage: Example.exe chrom [chromatogram type] [seconds]");
                    Console.Error.WriteLine("       Example.exe report|analysis|compound|plot|acqmethod NAME.d... [Name=Value...]");
                    return 2;
            }
        }
    }
}
