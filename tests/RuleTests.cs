/*
 * Checks the rules one piece at a time, mostly beneath the table: Game.Bare seeds a model with
 * seated players and a Logic that never starts, so tests call BuildDungeon, EndGame or a player's
 * think directly and read the model back. Two tests play through table commands with Start, Turn
 * and StayUntil instead. The rest cover statistics text and persistence, the adventure generator's
 * use counts, and Control's event queue with its autosave replay. Logic.I and the static Mark.Done
 * list are shared by every test, which is why the assembly runs one test at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Adventures = Model.Adventures;
using Options = Model.Options;
using RoomType = ModelRoom.RoomType;

// The rules, branches and error paths that play at the table rests on
public class RuleTests
{
	/// <summary>
	/// True only for an adventure room of kind a; any other room type is false whatever its
	/// Adventure field holds.
	/// </summary>
	static bool isAdventure(ModelRoom r, Adventures a) { return r.Type == RoomType.ADVENTURE && r.Adventure == a; }

	[Fact]
	public void BuildDungeonDealsTheDeckLaysItOutAndEndsItAtTheLair()
	{
		// A deck of five copies of one adventure makes each count below depend on that kind alone;
		// eight seeds vary the shuffle and layout for each kind.
		foreach (Adventures adventure in new[] { Adventures.Sphinx, Adventures.TwoGemsStayWithPrice, Adventures.Poison, Adventures.Monkey })
		{
			for (int seed = 1; seed <= 8; seed++)
			{
				using (Game g = Game.Bare(seed, 3))
				{
					g.State.TheAdventures = Enumerable.Repeat(adventure, 5).ToList();
					new BuildDungeon().Do(Logic.I);
					List<ModelRoom> rooms = g.State.Dungeon.Rooms;
					Assert.Equal(RoomType.GEM, rooms[0].Type);
					// The gem, loot and warning counts are the same for every kind and seed; only
					// the adventure count changes, with Monkey placing four and the others three.
					Assert.Equal(15, rooms.Count(r => r.Type == RoomType.GEM));
					Assert.Equal(4, rooms.Count(r => r.Type == RoomType.LOOT));
					Assert.Equal(12, rooms.Count(r => r.Type == RoomType.WARNING));
					Assert.Equal(adventure == Adventures.Monkey ? 4 : 3, rooms.Count(r => isAdventure(r, adventure)));
					// With Monkey, the first of them sits right after the opening gem room.
					if (adventure == Adventures.Monkey)
						Assert.True(isAdventure(rooms[1], Adventures.Monkey));
					Assert.All(g.State.Players, p => Assert.Same(rooms[0], p.room()));

					foreach (ModelRoom r in rooms)
					{
						foreach (ModelRoom n in r.NextRooms)
						{
							// Links run both ways, and each step is a single grid move: the
							// Manhattan distance between neighbours is exactly 1.
							Assert.Contains(r, n.PrevRooms);
							Assert.Equal(1, Mathf.Abs(n.Pos.X - r.Pos.X) + Mathf.Abs(n.Pos.Y - r.Pos.Y));
						}
						if (isAdventure(r, Adventures.TwoGemsStayWithPrice))
							Assert.True(isAdventure(r.NextRooms.Single(), Adventures.LakeCrossingNoChoice));
						if (isAdventure(r, Adventures.Sphinx))
						{
							// The sphinx forks into SphinxA then SphinxB, in that order, and both
							// branches lead to the same next rooms, so the path joins again.
							Assert.Equal(new[] { Adventures.SphinxA, Adventures.SphinxB }, r.NextRooms.Select(n => n.Adventure));
							Assert.Equal(r.NextRooms[0].NextRooms, r.NextRooms[1].NextRooms);
						}
					}

					// each poison kills the next lair's spider; the first spider alive ends the deck
					int end = rooms.FindIndex(r => r.QDanger && !r.QPoisoned);
					// For each room up to the first live spider, the spiders killed so far never
					// outnumber the poisons (Part above 0) met before that room. At the live lair
					// the two counts are equal, so no poison is left unused when the deck ends.
					for (int i = 0; i <= end; i++)
					{
						int poisons = rooms.Take(i).Count(r => isAdventure(r, Adventures.Poison) && r.Part > 0);
						int killed = rooms.Take(i + 1).Count(r => r.QPoisoned);
						Assert.True(killed <= poisons);
						if (i == end)
							Assert.Equal(poisons, killed);
					}
					Assert.All(rooms.Where(r => r.QDanger), r => Assert.Equal(99, r.WarningLevel));
					// Every room dealt past that lair has Depth 0.
					Assert.All(rooms.Skip(end + 1), r => Assert.Equal(0, r.Depth));
				}
			}
		}
	}

	[Fact]
	public void LeaversSplitTheGemsAndTakeAGoldBarOnlyWhenThereIsOneForEach()
	{
		// Seed 9 deals a loot room of Value 3 as the second room, so one Turn reaches it.
		using (Game g = new Game(9))
		{
			g.Start("human", "human", "human");
			g.Turn();
			ModelRoom loot = g.Room, first = g.State.Dungeon.Rooms[0];
			Assert.Equal(RoomType.LOOT, loot.Type);
			Assert.Equal(3, loot.Value);
			int gems = first.Gems;
			int[] hands = g.State.Players.Select(p => p.InHand).ToArray();
			g.Do("pick 0 LEAVE", "pick 1 LEAVE", "pick 2 STAY");
			g.WaitAsked();
			// Two leavers split the first room's gems with integer division: 5 gems give each 2
			// more in the chest, and 1 stays on the floor.
			Assert.Equal(new[] { hands[0] + gems / 2, hands[1] + gems / 2 }, new[] { g.At(0).InChest, g.At(1).InChest });
			Assert.Equal(gems % 2, first.Gems);
			// Two leavers and one gold bar: nobody gets it, so the loot keeps its value.
			Assert.Equal(3, loot.Value);

			int ahead = g.Room.Gems + g.At(2).InHand;
			ModelDungeon d = g.State.Dungeon;
			int reached = d.Rooms.IndexOf(g.Room), lair = d.Rooms.FindIndex(r => r.QDanger && !r.QPoisoned);
			g.Turn("LEAVE");
			// Leaving alone, the stayer collects the floor's remainder, the gems ahead plus its
			// hand, and the bar: remainder 1 and ahead 4 give a chest of 8.
			Assert.Equal(gems % 2 + ahead + 3, g.At(2).InChest);
			// the rooms left up to the lair are shown with their gems
			Assert.All(d.Rooms.Skip(reached + 1).Take(lair - reached - 1).Where(r => r.Type == RoomType.GEM), r => Assert.True(r.Gems > 0));
			// The one bar taken shows up in the player, the model and the statistics.
			Assert.Equal(1, g.At(2).LootSold);
			Assert.Equal(1, g.State.SoldLoot);
			Assert.Equal(1, g.State.TheStats.GoldBarsLooted);
		}
	}

	[Fact]
	public void ThreeCardMonteLosersPayTheCarnie()
	{
		using (Game g = new Game(10))
		{
			g.Start("human", "human");
			g.Turn();
			g.Turn("CARD_3");
			// Three gems in hand let seat 0 pay if it loses at the monte.
			g.Give(0, 3);
			g.StayUntil(r => isAdventure(r, Adventures.ThreeCardMonte) && r.Part == 2);
			ViewThreeCardDialog cards = g.View.ThreeCardMonteDialog.GetComponent<ViewThreeCardDialog>();
			// Exactly one of the three cards is negative, and it costs 2.
			int lose = Enumerable.Range(0, 3).Single(i => cards.value(i) < 0);
			Assert.Equal(-2, cards.value(lose));
			int before = g.At(0).InHand;
			// Cards are picked as CARD_1 to CARD_3, so index 0 is CARD_1.
			g.Do("pick 0 CARD_" + (lose + 1), "pick 1 LEAVE", "wait 6");
			Assert.Equal(before - 2, g.At(0).InHand);
			Assert.Equal(2, g.State.TheStats.CarnieTake);
		}
	}

	[Fact]
	public void EndGameRanksByChestThenGoldBarsWithTies()
	{
		using (Game g = Game.Bare(1, 4))
		{
			int[] chests = { 10, 10, 10, 5 }, bars = { 1, 2, 2, 0 };
			foreach (Player p in g.State.Players)
			{
				p.InChest = chests[p.TablePos];
				p.LootSold = bars[p.TablePos];
			}
			g.At(2).QAI = true;
			new EndGame().Do(Logic.I);
			// Chests of 10, 10, 10 and 5 with gold bars 1, 2, 2, 0: ties on chest go to more bars,
			// and seats 1 and 2, tied on both, keep table order.
			Assert.Equal(new[] { 1, 2, 0, 3 }, g.State.Players.Select(p => p.TablePos));
			// Players tied on both share a rank and the next rank skips: 0, 0, then 2.
			Assert.Equal(new[] { 0, 0, 2, 3 }, g.State.Players.Select(p => p.FinalRank));
			Statistics s = g.State.TheStats;
			// Seat 2 is the only AI and shares first place, so GamesWithAI and GamesWonByAI are
			// each 1; the score figures all read 10, the winners' chest, not the 5 of the last
			// seat.
			Assert.Equal(new[] { 1, 4, 1, 1, 10, 10 }, new[] { s.GamesPlayed, s.NumberOfPlayers, s.GamesWithAI, s.GamesWonByAI, s.MaxScore, s.MinScore });
			Assert.Equal(10f, s.AvgScore);
		}
	}

	[Fact]
	public void StatisticsTextShowsWhatIsNotZeroAndTheirDiff()
	{
		using (Game g = new Game(null, false))
		{
			Statistics now = new Statistics() { GamesPlayed = 2, MinDepth = 3, AvgScore = 1.5f };
			// With no earlier statistics, only non-zero fields are written, MinDepth shown one
			// higher (3 as 4) and the average with two decimals.
			string text = now.toText(null);
			Assert.Contains("Games Played: <size=24>2</size>", text);
			Assert.Contains("Min Depth Explored: <size=24>4</size>", text);
			Assert.Contains("Average Winning Score: <size=24>1.50</size>", text);
			Assert.DoesNotContain("Spider", text);

			// Against an earlier set, fields are signed differences, and fields that did not
			// change, such as MinDepth at 3 and 3, are left out.
			string diff = now.toText(new Statistics() { GamesPlayed = 1, MinDepth = 3, AvgScore = 2 });
			Assert.Contains("Games Played: <size=24>+1</size>", diff);
			Assert.Contains("Average Winning Score: <size=24>-0.50</size>", diff);
			Assert.DoesNotContain("Depth", diff);

			// Saving and loading go through the test's own data folder, which Dispose removes.
			now.save();
			Assert.Equal(1.5f, Statistics.load().AvgScore);
			Statistics.reset();
			Assert.Equal(0, Statistics.load().MinDepth);
		}
	}

	[Fact]
	public void AdventureGeneratorPicksTheLeastUsedAndKeepsTheCounts()
	{
		using (Game g = new Game(null, false))
		{
			Adventures[] used = { Adventures.Banker, Adventures.Monkey, Adventures.Rumor, Adventures.Sphinx, Adventures.ThreeCardMonte };
			foreach (Adventures a in used)
				AdventureGenerator.useAdventure(a);
			// With five adventures marked used, the five chosen are all different and none of the
			// used ones.
			Adventures[] story = AdventureGenerator.adventures();
			Assert.Equal(5, story.Distinct().Count());
			Assert.Empty(story.Intersect(used));
			// Only the five uses are stored; the chosen ones are not counted until used.
			Assert.Equal(5, PlayerPrefsX.GetIntArray("USES").Sum());

			// once every one is used, the counts go back to zero
			foreach (Adventures a in story)
				AdventureGenerator.useAdventure(a);
			Assert.All(PlayerPrefsX.GetIntArray("USES"), n => Assert.Equal(0, n));
		}
	}

	[Fact]
	public void TheAILeavesForItsReasonsAndOtherwiseStays()
	{
		using (Game g = Game.Bare(1, 2))
		{
			ModelRoom room = new ModelRoom() { Type = RoomType.GEM, Depth = 3 };
			Player p = g.At(0);
			// Rebuilds the same one-room dungeon, player and AI parameters on each call, applies
			// one change, lets the AI think and returns what it chose.
			Func<Action, Options?> think = change =>
			{
				g.State.DungeonId = 0;
				g.State.Dungeon = new ModelDungeon() { Rooms = { room }, GemShare = 4 };
				room.Gems = 0;
				p.InHand = p.InChest = 0;
				p.Visited = new List<ModelRoom> { room };
				p.SelectableOptions = new List<Options> { Options.STAY, Options.BLANK, Options.BLANK, Options.LEAVE };
				p.AI = new Player.AIParameters() { PostWarningDelay = 99, HardEVCutoff = -1, GoodTake = 20, Attention = 1 };
				change();
				p.think();
				return p.SelectedOption;
			};

			// With no reason given, the AI stays.
			Assert.Equal(Options.STAY, think(() => { }));
			// Only STAY offered and a rumor at depth 0 still gives STAY.
			Assert.Equal(Options.STAY, think(() => { p.SelectableOptions = new List<Options> { Options.STAY }; g.State.Dungeon.RumorLeave = 0; }));
			// With nothing selectable, the choice comes back as LEAVE.
			Assert.Equal(Options.LEAVE, think(() => p.SelectableOptions.Clear()));
			// A rumor for depth 3, the depth of this room, makes it leave.
			Assert.Equal(Options.LEAVE, think(() => g.State.Dungeon.RumorLeave = 3));
			// Forty gems in the room, above GoodTake 20, make it leave.
			Assert.Equal(Options.LEAVE, think(() => room.Gems = 40));
			// Lair odds of 1 with gems in hand make it leave.
			Assert.Equal(Options.LEAVE, think(() => { g.State.Dungeon.LairOdds = 1; p.InHand = 2; }));
			// In dungeon 4 with 5 in the chest and 3 in hand, it leaves.
			Assert.Equal(Options.LEAVE, think(() => { g.State.DungeonId = 4; p.InChest = 5; p.InHand = 3; }));
		}
	}

	// Records its name when done, and may queue another
	public class Mark : ControlEvent
	{
		public static List<string> Done = new List<string>();
		public string Name, Then;
		public bool QThenFirst;

		public override void Do(Control c)
		{
			// A trailing * marks a Mark run while its Control replays saved events.
			Done.Add(Name + (c.QReprocessingEvents ? "*" : ""));
			// The follow-up goes to the head of the queue when QThenFirst is set, otherwise to the
			// tail.
			if (Then != null)
				c.addEvent(new Mark() { Name = Then }, QThenFirst);
		}

		public override float Act(bool qUndo = false) { return 0; }
	}

	[Fact]
	public void EventsRunFromTheHeadOfTheQueueAndTheAutosaveReplaysThem()
	{
		using (Game g = new Game(null, false))
		{
			Mark.Done.Clear();
			Control c = new GameObject("Control").AddComponent<Control>();
			c.QCanSave = true;
			c.addEvent(new Mark() { Name = "A", Then = "F" });
			c.addEvent(new Mark() { Name = "B", Then = "D", QThenFirst = true });
			c.addEvent(new Mark() { Name = "E" });
			c.addEvent(new Mark() { Name = "C" }, true);
			// Queue is C A B E (C was put at the head). A adds F at the tail, B adds D at the
			// head, giving C A B D E F.
			PlayerLoop.Run(1);
			Assert.Equal("C A B D E F".Split(' '), Mark.Done);

			Mark.Done.Clear();
			List<ControlEvent> saved = c.load("autosave");
			// Replaying the autosave runs the same six in the same order, each marked *.
			c.reprocessEvents(saved);
			Assert.Equal("C* A* B* D* E* F*".Split(' '), Mark.Done);
			PlayerLoop.Run(1);
			Assert.Equal(6, Mark.Done.Count); // what the replay added was dropped

			// a Control that replays the autosave keeps it when it saves again
			Control next = new GameObject("Next").AddComponent<Control>();
			next.reprocessEvents(saved);
			next.QCanSave = true;
			next.addEvent(new Mark() { Name = "G" });
			PlayerLoop.Run(1);
			// The six replayed events plus G give seven.
			Assert.Equal(7, next.load("autosave").Count);
			// An unknown save name loads an empty list.
			Assert.Empty(new Control().load("no such save"));
		}
	}

	[Fact]
	public void TheTitlesSeedRepeatsTheFirstDungeon()
	{
		string[] deal = new string[2];
		for (int i = 0; i < 2; i++)
		{
			using (Game g = new Game(11))
			{
				g.Start("human", "ai");
				// Each room's type, position and gems are joined into one string, so the two deals
				// compare whole.
				deal[i] = string.Join(" ", g.State.Dungeon.Rooms.Select(r => r.Type + "" + r.Pos.X + r.Pos.Y + r.Gems));
				// The autosave's last InitializeLogic carries the seed the game began with.
				Assert.Equal(11, ((InitializeLogic)Logic.I.load("autosave").Last(e => e is InitializeLogic)).Seed);
			}
		}
		Assert.Equal(deal[0], deal[1]);
	}
}
