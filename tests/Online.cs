// The online jobs: the server stand-in and games as programs on a free loopback port (13, 14), and
// a game here leaving its room when the app is paused (15).
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class Online
{
	/// <summary>
	/// Screens splits a program's output at each "scene " marker, so each item is one dumped screen
	/// starting with its scene name; RemoveEmptyEntries drops the empty piece before the first
	/// marker.
	/// </summary>
	static string[] Screens(string output) { return output.Split("scene ", StringSplitOptions.RemoveEmptyEntries); }

	[Fact]
	public async Task TwoGamesMeetPlayOnTheSameMapAndBothCountThePointThenOneLeaves()
	{
		// The server is killed in finally so that a failed assertion doesn't leave it running.
		var server = Programs.Server();
		try {
			// Each script dumps the screen in the lobby, in the match, after 15 seconds of play
			// and after the leave step. Alice waits 5 seconds after Connect, while Bob starts 2
			// seconds later and waits 3, so both dumps are taken together.
			string[] Player(string name, int lobbyWait, string leave) => new[] {
				"wait 1.5", "tap Play", "tap Multiplayer", "wait 0.5", "type Name " + name, "type Bet 5", "tap Connect", "wait " + lobbyWait, "show",
				"wait 6", "show", "tap Start", "wait 15", "show", "wait 3", leave, "wait 1", "show" };
			var first = Programs.Play("Splash", Player("Alice", 5, "quit"));
			Thread.Sleep(2000);
			var second = Programs.Play("Splash", Player("Bob", 3, "wait 4"));
			var alice = Screens(await first);
			var bob = Screens(await second);

			Assert.Contains("EnemyName: Bob", alice[0]);
			Assert.Contains("EnemyName: Alice", bob[0]);
			foreach (var match in new[] { alice[1], bob[1] }) {
				Assert.StartsWith("TestScenario1", match);
				Assert.Contains("slime_left(Clone) at (-4.50, -2.70)", match);
				Assert.Contains("slime_right(Clone) at (4.50, -2.70)", match);
			}
			// map takes the first line starting with Background and digits; both players must show
			// the same non-empty one.
			Func<string, string> map = screen => Regex.Match(screen, @"^Background\d+", RegexOptions.Multiline).Value;
			Assert.NotEqual("", map(alice[1]));
			Assert.Equal(map(alice[1]), map(bob[1]));
			// points keeps the lines showing a filled point marker. Exactly one point is set on
			// Alice's screen, and Bob's must match it.
			Func<string, string[]> points = screen => screen.Split('\n').Where(line => line.Contains("Point") && line.Contains(": o")).ToArray();
			Assert.Single(points(alice[2]));
			Assert.Equal(points(alice[2]), points(bob[2]));
			// Alice quit before her last dump, so she has three screens, while Bob is back in the
			// multiplayer menu with the disconnect notice.
			Assert.Equal(3, alice.Length);
			Assert.StartsWith("MultiplayerMenu", bob[3]);
			Assert.Contains("EnemyDisconnected", bob[3]);
		} finally {
			server.Kill();
		}
	}

	[Fact]
	public async Task TheLobbyListsTheHostsRoomAndTheHostSeesWhoJoined()
	{
		// Back from the lobby leads to the main menu; this is checked before the server starts.
		new Game().Start("MultiplayerLobby").Run("tap MenuBack", "wait 0.1");
		Assert.Equal("MainMenu", Engine.loadedScene);
		var server = Programs.Server();
		try {
			var host = Programs.Play("MultiplayerLobby", "type Name Hosty", "tap SetName", "tap Host", "wait 6", "show", "wait 6", "show");
			Thread.Sleep(2000);
			var guest = Programs.Play("MultiplayerLobby", "type Name Guest", "tap SetName", "tap Find", "wait 1", "show", "tap PlayerButton(Clone)", "wait 2", "show", "wait 6", "show", "wait 3");
			var hosted = Screens(await host);
			var joined = Screens(await guest);

			Assert.Contains("PlayerButton(Clone) [button]", joined[0]);
			Assert.Contains("Text: Hosty", joined[0]);
			Assert.Contains("EnemyName: Hosty", joined[1]);
			Assert.Contains("EnemyName: Guest", hosted[0]);
			Assert.Contains("Counter", hosted[0]);
			Assert.StartsWith("TestScenario1", hosted[1]);
			Assert.StartsWith("TestScenario1", joined[2]);

			// A finder's list follows the updates; a host that cancels leaves the room at once.
			Environment.SetEnvironmentVariable("PHOTON_SERVER", Programs.Address);
			var finder = new Game().Start("MultiplayerLobby").Run("type Name Finder", "tap SetName", "tap Find");
			var cancelled = Programs.Play("MultiplayerLobby", "type Name Gone", "tap SetName", "tap Host", "wait 1", "tap LobbyCancel", "wait 5");
			Func<int> listed = () => Engine.Objects.Count(o => o.name == "PlayerButton(Clone)");
			finder.Until(() => listed() > 0, 500);
			Assert.Equal(1, listed());
			finder.Until(() => listed() == 0, 150);
			Assert.Equal(0, listed());
			await cancelled;
		} finally {
			server.Kill();
		}
	}

	[Fact]
	public void PausingTheAppDuringAnOnlineGameLeavesItForTheMainMenu()
	{
		var server = Programs.Server();
		try {
			Environment.SetEnvironmentVariable("PHOTON_SERVER", Programs.Address);
			// Until waits until the game has joined a room, so the pause happens mid-session;
			// pausing must disconnect, return to the main menu and clear isMultiplayer.
			var game = new Game().Start().Run("wait 1.2", "tap Play", "tap Multiplayer", "wait 0.1", "type Name Solo", "tap Connect").Until(() => PhotonNetwork.inRoom, 100);
			Assert.True(Rules.isMultiplayer && PhotonNetwork.inRoom);
			game.Run("pause", "wait 0.1");
			Assert.Equal("MainMenu", Engine.loadedScene);
			Assert.Equal(ClientState.Disconnected, PhotonNetwork.connectionStateDetailed);
			Assert.False(Rules.isMultiplayer);
		} finally {
			server.Kill();
		}
	}
}
