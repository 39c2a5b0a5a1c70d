// The host's console: runs the frames (paced to 60 a second, or as fast as it can for the tests)
// and the commands that stand for the touchscreen, the keys and the screen.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public class Host
{
	public const float FrameTime = 1f / 60;
	readonly bool paced;
	readonly TextWriter output;
	readonly Stopwatch clock = Stopwatch.StartNew();
	/// <summary>
	/// Counts the frames run since construction; frame n is due at n × 1000/60 ms on the stopwatch.
	/// </summary>
	long frames;

	public Host(bool paced, TextWriter output)
	{
		this.paced = paced;
		this.output = output;
	}

	/// <summary>Registers the scenes and prefabs; once a process.</summary>
	public static void Register() { Menus.Register(); }

	public void Start(string scene) { Engine.Load(scene); }

	public void Frames(int count)
	{
		// A quit set during a frame ends the batch at once.
		for (var i = 0; i < count && !Engine.quit; i++) {
			Engine.Frame(FrameTime);
			frames++;
			// E.g. frame 60 is due at 1000 ms; at 990 ms elapsed the loop sleeps 10 ms. A late
			// frame gets no sleep, so a slow stretch is caught up by running frames back to back,
			// and an unpaced host never sleeps.
			var ahead = frames * 1000.0 / 60 - clock.Elapsed.TotalMilliseconds;
			if (paced && ahead > 1) Thread.Sleep((int)ahead);
		}
	}

	/// <summary>Runs one command, then a frame (wait runs its own).</summary>
	public void Run(string line)
	{
		// Splitting into at most three words lets "type Name two words" keep "two words" as the
		// text. A command missing its argument, such as a bare "tap", throws on words[1].
		var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		switch (words[0]) {
		case "tap": Tap(words[1]); break;
		case "type": Type(words[1], words.Length > 2 ? words[2] : ""); break;
		// Case is ignored, so "key space" works; an unknown key name makes Enum.Parse throw.
		case "key": Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); break;
		case "axis": Input.SetAxis(words[1], Number(words[2])); break;
		case "touch": Input.SetTouch(new Vector2(Number(words[1]), Number(words[2]))); break;
		case "release": Input.SetTouch(null); break;
		// Seconds become frames, so "wait 0.5" runs 30; the return skips the extra frame the other
		// commands get.
		case "wait": Frames((int)Math.Round(Number(words[1]) * 60)); return;
		case "pause": Engine.Broadcast("OnApplicationPause", true); break;
		case "resume": Engine.Broadcast("OnApplicationPause", false); break;
		case "show": Show(); break;
		case "quit": Engine.quit = true; return;
		default: output.WriteLine("unknown command: " + line); return;
		}
		Frames(1);
	}

	/// <summary>
	/// Invariant culture keeps "0.5" parsing the same on any locale.
	/// </summary>
	static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

	void Tap(string name)
	{
		var go = GameObject.Find(name);
		var button = go == null ? null : go.GetComponent<Button>();
		// A disabled or locked button is reported instead of clicked.
		if (button == null || !button.enabled || !button.interactable) output.WriteLine("can't tap " + name);
		else button.onClick.Invoke();
	}

	void Type(string name, string text)
	{
		var go = GameObject.Find(name);
		var field = go == null ? null : go.GetComponent<InputField>();
		var label = go == null ? null : go.GetComponent<Text>();
		// An InputField wins over a Text on the same object.
		if (field != null) field.text = text;
		else if (label != null) label.text = text;
		else output.WriteLine("can't type into " + name);
	}

	/// <summary>The scene's name, each active object under its parent, then this frame's OnGUI labels.</summary>
	public void Show()
	{
		output.WriteLine("scene " + Engine.loadedScene);
		foreach (var go in Engine.Objects) {
			// Only roots start a walk, and Print recurses into their children.
			if (go.transform.parent == null) Print(go, 0);
		}
		foreach (var label in Engine.guiLabels) output.WriteLine("gui: " + label.Replace("\n", " ").Trim());
		output.Flush();
	}

	void Print(GameObject go, int depth)
	{
		// An inactive object hides its whole subtree.
		if (!go.activeSelf) return;
		var line = new string(' ', depth * 2) + go.name;
		var text = go.GetComponent<Text>();
		if (text != null) line += ": " + text.text.Replace("\n", " ");
		var button = go.GetComponent<Button>();
		if (button != null) line += button.interactable ? " [button]" : " [locked]";
		if (go.GetComponent<Rigidbody2D>() != null) line += " at " + (Vector2)go.transform.position;
		output.WriteLine(line);
		for (var i = 0; i < go.transform.childCount; i++) Print(go.transform.GetChild(i).gameObject, depth + 1);
	}
}
