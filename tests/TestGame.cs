using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// Starts the game as the host does, with its own data folder and the server stand-in on a free
/// loopback port, and signs in. Dispose stops both.
/// </summary>
public sealed class TestGame : IDisposable
{
	public GameHost host = new GameHost();

	public string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	/// <summary>Every line the game logs (the SDK stand-ins log what they send).</summary>
	public List<string> log = new List<string>();

	public TestGame(string userDataKey = "local-user-data-key", bool waitForPlaying = true)
	{
		Directory.CreateDirectory(folder);
		Application.logMessageReceived += Log;
		JsonData settings = JsonMapper.ToObject(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "settings.json")));
		settings["userDataKey"] = userDataKey;
		settings["dataFolder"] = folder;
		settings["serverSeed"] = Path.Combine(AppContext.BaseDirectory, "seed.json");
		string path = Path.Combine(folder, "settings.json");
		File.WriteAllText(path, settings.ToJson());
		host.Start(path);
		if (waitForPlaying)
			Assert.True(host.WaitUntil(() => Global.gameStatus == GameStatus.Playing, 10f), "the game did not reach Playing");
	}

	/// <summary>The seeded player's state on the server stand-in.</summary>
	public System.Text.Json.Nodes.JsonObject Player
	{
		get { return host.server.FindPlayer(Global.userData.uid.ToString()); }
	}

	public string Do(string command)
	{
		return host.Execute(command);
	}

	void Log(string text, string stack, LogType type)
	{
		log.Add(text);
	}

	public void Dispose()
	{
		Application.logMessageReceived -= Log;
		host.Stop();
		try { Directory.Delete(folder, true); } catch (IOException) { }
	}
}
