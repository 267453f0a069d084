using System;

internal static class Program
{
	private static int Main(string[] args)
	{
		Console.WriteLine("usage: example battle [save.json] | story [node] [save.json] | select [save.json]");
		return 1;
	}
}
