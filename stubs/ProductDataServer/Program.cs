// Stand-in for the cloud product data service: `ProductDataServer <address> <folder>` serves the folder until Enter.
using System;

namespace ProductDataServer;

public static class Program
{
	public static void Main(string[] args)
	{
		using Server server = new Server(args[0], args[1]);
		server.Start();
		Console.WriteLine($"Serving {args[1]} at {args[0]}; Enter stops.");
		Console.ReadLine();
	}
}
