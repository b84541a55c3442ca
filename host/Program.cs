using System;
using System.IO;

namespace Host
{
	public static class Program
	{
		/// <summary>dotnet run --project host -- [input file]; without a file the commands come from standard input.</summary>
		public static int Main(string[] args)
		{
			Runner runner = new Runner(Console.Out);
			runner.Start();
			using (TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In)
				runner.RunAll(input);
			return 0;
		}
	}
}
