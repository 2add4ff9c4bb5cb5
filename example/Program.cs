// Starts a scene: dotnet run --project example -- editor | rpg | rogue | campaign [level file]
// then reads one frame per line of standard input (see README.md).
using System;

class Program
{
	static int Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0] : "editor";
		Host host = new Host(scene, args.Length > 1 ? args[1] : null);
		Console.Write(host.Start);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			Console.Write(host.Run(line));
		}
		return 0;
	}
}
