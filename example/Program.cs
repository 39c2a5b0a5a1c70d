// Starts the game as Unity would: at Splash, or at the scene named, 60 frames a second, with the
// console's commands read from standard input (see Host).
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

static class Program
{
	static void Main(string[] args)
	{
		Host.Register();
		var host = new Host(true, Console.Out);
		host.Start(args.Length > 0 ? args[0] : "Splash");
		var lines = new BlockingCollection<string>();
		new Thread(() => {
			string line;
			while ((line = Console.ReadLine()) != null) lines.Add(line);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();
		while (!Engine.quit) {
			string line;
			if (lines.TryTake(out line)) host.Run(line);
			else if (lines.IsCompleted) break;
			else host.Frames(1);
		}
	}
}
