using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

// The engine is one per process: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a fresh engine and data folder; it starts a scene as the Player does and sends the
/// Player's commands. The game's server is down unless a test starts one.
/// </summary>
public abstract class GameTest : IDisposable
{
	static int sNextPort = 5700;
	protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
	protected GameServerHost Server;
	string mContentRoot;

	protected GameTest()
	{
		Engine.Output = line => { };
		Engine.Reset(DataPath);
		AppConfigurationScript.SERVER_URL = "http://127.0.0.1:9/";
	}

	public virtual void Dispose()
	{
		Server?.Stop();
		if (mContentRoot != null)
			Engine.ContentRoots.Remove(mContentRoot);
		Engine.Reset(DataPath);
		Directory.Delete(DataPath, true);
	}

	/// <summary>The game's server on a port of this test's own, with the block message given (none: not blocked).</summary>
	protected void StartServer(string blockMessage = null)
	{
		int port = sNextPort++;
		Server = new GameServerHost(port, blockMessage, Path.Combine(DataPath, "emails.txt"));
		Server.Start();
		AppConfigurationScript.SERVER_URL = "http://127.0.0.1:" + port + "/";
	}

	/// <summary>A returning player's saved data (privacy agreed, sound on, rope used), changed as the test needs.</summary>
	protected void SaveReturningPlayer(Action<PlayerData> change = null)
	{
		PlayerData data = new PlayerData();
		data.general.privacyPolicyAgreed = true;
		data.general.mSoundsEnabled = true;
		data.general.usedSettingsRope = true;
		data.general.ABNumber = 1;
		change?.Invoke(data);
		File.WriteAllText(DataFile, JsonSerializer.Serialize(data, new JsonSerializerOptions { IncludeFields = true }));
	}

	/// <summary>A scene of the game whose layout text the test changes (e.g. a screen given the test's own script).</summary>
	protected void UseSceneLayout(string scene, Func<string, string> change)
	{
		mContentRoot = Path.Combine(DataPath, "content");
		Directory.CreateDirectory(Path.Combine(mContentRoot, "Scenes"));
		string layout = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Scenes", scene + ".layout"));
		File.WriteAllText(Path.Combine(mContentRoot, "Scenes", scene + ".layout"), change(layout));
		Engine.ContentRoots.Insert(0, mContentRoot);
	}

	protected string DataFile => Path.Combine(DataPath, "playerData.json");

	protected PlayerData Saved => JsonSerializer.Deserialize<PlayerData>(File.ReadAllText(DataFile), new JsonSerializerOptions { IncludeFields = true });

	protected static PlayerData Data => Singleton<GameManager>.Instance.playerData;

	protected static ScreensManager Screens => Singleton<ScreensManager>.Instance;

	protected static void Start(string scene = "Scene1") => Engine.Start(scene);

	protected static string Do(string command) => Engine.Command(command);

	protected static GameObject Find(string name) => GameObject.Find(name);

	protected static bool Reported(string text) => Engine.Reports.Any(line => line.Contains(text));

	protected static int ReportCount(string text) => Engine.Reports.Count(line => line.Contains(text));

	protected static bool Logged(string text) => Engine.Logs.Any(line => line.Contains(text));
}
