using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in, Logic.I and AudioManager.Instance are process-wide: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A table for one test: its own data folder, the title open, the output kept
public class Game : IDisposable
{
	public readonly StringWriter Output = new StringWriter();
	private readonly TextWriter myConsole = Console.Out;
	/// <summary>
	/// A fresh folder for each test, so saved stats, use counts and autosaves never carry over to
	/// another test; Dispose deletes it.
	/// </summary>
	private readonly string myData = Path.Combine(Path.GetTempPath(), "tetra-test-" + Guid.NewGuid().ToString("N"));

	public Game(int? seed = null, bool qTable = true)
	{
		// Kept so that tests can look for the "[sound]" and "[analytics]" lines; Dispose puts the
		// console back.
		Console.SetOut(Output);
		PlayerLoop.Reset();
		Application.persistentDataPath = myData;
		AdventureGenerator.resetAdventureGenerator();
		// With qTable false, no table is opened and this constructor leaves Logic.I alone.
		if (!qTable)
			return;
		Table.Open();
		// Queued as the first event, so the same seed deals the same dungeons.
		if (seed.HasValue)
			Logic.I.addEvent(new InitializeLogic() { Seed = seed });
	}

	// The rules alone: a Logic that never starts, over a seeded model where these seats play
	public static Game Bare(int seed, int seats)
	{
		Game g = new Game(seed, false);
		Logic.I = new GameObject("Logic").AddComponent<Logic>();
		// Run directly rather than queued, since this Logic never starts.
		new InitializeLogic() { Seed = seed }.Do(Logic.I);
		// The first seats potential players, so the seats are 0 to seats-1.
		g.State.Players = g.State.myPotentialPlayers.Take(seats).ToList();
		g.State.Players.ForEach(p => p.QPlaying = p.QInside = true);
		Logic.I.NumPlayers = seats;
		return g;
	}

	public Model State { get { return Logic.I.State; } }
	public View View { get { return Logic.I.GameView; } }
	/// <summary>
	/// Only the first current room; after the Sphinx split there are two.
	/// </summary>
	public ModelRoom Room { get { return State.Dungeon.CurrRooms[0]; } }
	public Player At(int seat) { return State.at(seat); }

	public void Do(params string[] commands)
	{
		foreach (string c in commands)
			Table.Command(c);
	}

	// Seats (human or ai, in table order), Play, then the first options
	public void Start(params string[] seats)
	{
		for (int i = 0; i < seats.Length; i++)
			Do("seat " + i + " " + seats[i]);
		Do("play");
		WaitAsked();
	}

	// Until every seat inside is offered its options
	public bool Asked
	{
		get
		{
			var inside = State.Players.Where(p => p.QInside && !p.QAI).ToList();
			// Needs at least one human inside, so a table of only AI seats is never asked. A null
			// SelectedOption means that seat has not picked yet.
			return inside.Count > 0 && inside.All(p => View.at(p.TablePos).OptionMenu.gameObject.activeSelf && p.SelectedOption == null);
		}
	}

	public void WaitAsked(int seconds = 30)
	{
		// Gives up silently after that many seconds; callers assert afterwards.
		for (int i = 0; i < seconds && !Asked; i++)
			Do("wait 1");
	}

	// Each human inside picks the same option, then the next options come
	public void Turn(string option = "STAY")
	{
		foreach (Player p in State.Players.Where(p => p.QInside && !p.QAI).ToList())
			Do("pick " + p.TablePos + " " + option);
		Do("wait 2");
		WaitAsked();
	}

	public void StayUntil(Func<ModelRoom, bool> qThere, int turns = 30)
	{
		for (int i = 0; i < turns && !qThere(Room); i++)
			Turn();
		// Fails the test if the room is not reached within that many turns.
		Assert.True(qThere(Room), "room not reached");
	}

	// Gems given in hand through the game's own event
	public void Give(int seat, int gems)
	{
		// Goes through the game's event, so the view and stats follow as in play; a negative count
		// takes gems away.
		Logic.I.addEvent(new ModifyPlayer() { TablePos = seat, DeltaInHand = gems });
		Do("wait 1");
	}

	public void Dispose()
	{
		Console.SetOut(myConsole);
		PlayerLoop.Reset();
		if (Directory.Exists(myData))
			Directory.Delete(myData, true);
	}
}
