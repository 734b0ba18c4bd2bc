using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The host: starts the game and reads one command a line from stdin (or from the file given
/// as argument), printing what each shows. See README.md for the commands.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string settings = Environment.GetEnvironmentVariable("GAME_SETTINGS") ?? Path.Combine(AppContext.BaseDirectory, "settings.json");
		string commands = args.Length > 0 ? Path.GetFullPath(args[0]) : null;
		GameHost host = new GameHost();
		host.Start(settings);
		Console.WriteLine("server: " + Config.ServerUrl);
		host.WaitUntil(() => Global.gameStatus == GameStatus.Playing, 10f);
		host.Wait(2f);
		Console.WriteLine("gameStatus: " + Global.gameStatus);
		TextReader input = commands != null ? new StreamReader(commands) : Console.In;
		string line;
		while (!Application.quitRequested && (line = input.ReadLine()) != null)
		{
			string output = host.Execute(line);
			if (output.Length > 0)
				Console.WriteLine(output);
		}
		host.Stop();
		return 0;
	}
}
