// The start: registers the scenes, loads "Intro" and plays the host's part (frames, taps, inspector, physics,
// animation, keys) from commands read one per line from standard input or from a file given as argument.
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		HostCommands host = new HostCommands();
		host.Start();
		Console.WriteLine("loaded Intro");
		string line;
		while (!UnityEngine.Engine.QuitRequested && (line = input.ReadLine()) != null)
		{
			if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			Console.WriteLine(host.Execute(line));
		}
		if (UnityEngine.Engine.QuitRequested)
			Console.WriteLine("Application.Quit");
		// Unity writes the PlayerPrefs when the game closes
		UnityEngine.PlayerPrefs.Save();
		return 0;
	}
}
