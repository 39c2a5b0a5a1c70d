// One game per test, as the program joins it (example/'s scenes and commands) but unpaced: a fresh
// engine, the scripts' statics as at start-up, a new data folder, a fixed seed, the log captured.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game
{
	static readonly List<(FieldInfo field, object value)> statics = Snapshot();
	readonly StringWriter screen = new StringWriter(), log = new StringWriter();
	readonly Host host;
	public readonly string data;

	static List<(FieldInfo, object)> Snapshot()
	{
		Host.Register();
		var types = typeof(Rules).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters).Append(typeof(Analytics.MonoSingleton<Analytics.Flurry>));
		var list = new List<(FieldInfo, object)>();
		foreach (var type in types) {
			RuntimeHelpers.RunClassConstructor(type.TypeHandle);
			foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
				if (!f.IsInitOnly && !f.IsLiteral) list.Add((f, f.GetValue(null)));
			}
		}
		return list;
	}

	/// <summary>A new game; a data folder given again is a later start of the same install.</summary>
	public Game(string data = null)
	{
		Engine.Reset();
		foreach (var (field, value) in statics) field.SetValue(null, value);
		this.data = data ?? Path.Combine(Directory.CreateTempSubdirectory("slime").FullName, "data");
		Application.persistentDataPath = this.data;
		UnityEngine.Random.InitState(7);
		Console.SetError(log);
		host = new Host(false, screen);
	}

	public Game Start(string scene = "Splash") { host.Start(scene); return this; }

	public Game Run(params string[] commands)
	{
		foreach (var command in commands) host.Run(command);
		return this;
	}

	/// <summary>Runs a frame at a time, letting what the network sends arrive, until done or the tries run out.</summary>
	public Game Until(Func<bool> done, int tries)
	{
		for (var i = 0; i < tries && !done(); i++) {
			System.Threading.Thread.Sleep(20);
			Run("wait 0.02");
		}
		return this;
	}

	/// <summary>Main menu, then the level's button (the tutorial taken already unless asked for).</summary>
	public Game Level(int level, bool tutorial = false)
	{
		if (!tutorial) PlayerPrefs.SetInt("DidTutorial", 1);
		return Start().Run("wait 1.2", "tap Play", "tap Levels", "tap Level" + level, "wait 0.1");
	}

	/// <summary>Taps Start each round until an end window opens.</summary>
	public Game PlayToTheEnd()
	{
		for (var second = 0; second < 300 && !Active("PauseContainer"); second++) Run("tap Start", "wait 1");
		return this;
	}

	public string Show()
	{
		screen.GetStringBuilder().Clear();
		host.Show();
		return screen.ToString();
	}

	public string Screen { get { return screen.ToString(); } }
	public string Log { get { return log.ToString(); } }
	public int Count(string logged) { return Log.Split('\n').Count(line => line.Contains(logged)); }
	public bool Active(string name) { return GameObject.Find(name) != null; }
	public T Get<T>(string name) where T : class { return GameObject.Find(name).GetComponent<T>(); }
	public string Text(string name) { return Get<Text>(name).text; }
	public Vector3 At(string name) { return GameObject.Find(name).transform.position; }
}

/// <summary>The server stand-in and the game as programs on a free loopback port, fed piped commands.</summary>
public static class Programs
{
	public static readonly string Address = "127.0.0.1:" + FreePort();

	static int FreePort()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		var port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	public static Process Start(string program, string data, params string[] args)
	{
		var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
		info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, program + ".dll"));
		foreach (var arg in args) info.ArgumentList.Add(arg);
		info.Environment["PHOTON_SERVER"] = Address;
		info.Environment["GAME_DATA_DIR"] = data ?? Directory.CreateTempSubdirectory("slime").FullName;
		var process = Process.Start(info);
		process.ErrorDataReceived += (s, e) => { };
		process.BeginErrorReadLine();
		return process;
	}

	public static Process Server()
	{
		var server = Start("PhotonServer", null);
		Assert.StartsWith("listening", server.StandardOutput.ReadLine());
		return server;
	}

	/// <summary>Runs a game on the commands to their end and returns what it showed.</summary>
	public static System.Threading.Tasks.Task<string> Play(string scene, params string[] commands)
	{
		var game = Start("Example", null, scene);
		foreach (var command in commands) game.StandardInput.WriteLine(command);
		game.StandardInput.Close();
		return game.StandardOutput.ReadToEndAsync();
	}
}
