/*
 * Plays the game the way a table would: Game's text commands seat, play, pick, wait and steer
 * seats, some tests press touch gestures on menus directly, and each assert reads back the model,
 * the view or the console, where sound and analytics lines are written. Most tests use a seed
 * whose deal puts the adventure under test within reach of StayUntil. Each test owns its Game and
 * disposes it, which restores the console and deletes its data folder.
 */
using System.Linq;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Adventures = Model.Adventures;

// What players do at the table, played through the host's scenes and commands
public class TableTests
{
	/// <summary>
	/// Play's image alpha: 1 when Play can be pressed, InactiveAlpha when it cannot.
	/// </summary>
	static float playAlpha() { return Scenes.MainMenu.PlayButton.GetComponent<Image>().canvasRenderer.GetAlpha(); }

	static bool isAdventure(ModelRoom r, Adventures a) { return r.Type == ModelRoom.RoomType.ADVENTURE && r.Adventure == a; }

	[Fact]
	public void SeatsJoinAndPlayIsActiveOnlyWhenNoSeatIsBusy()
	{
		using (Game g = new Game())
		{
			g.Do("seat 0 human", "seat 1 ai");
			Player[] seats = g.State.myPotentialPlayers;
			Assert.True(seats[0].QPlaying && !seats[0].QAI);
			Assert.True(seats[1].QPlaying && seats[1].QAI);
			// Two seated and none busy: Play is on.
			Assert.Equal(1f, playAlpha(), 2);

			// a drag down, where no option lies, leaves seat 0 as it was
			PieMenu menu = Scenes.MainMenu.Terminal[0].LoginMenu;
			// A screen point three radii straight below the menu's centre, clear of any option
			// arm.
			Vector3 below = Camera.main.WorldToScreenPoint(menu.transform.TransformPoint(menu.Center.transform.localPosition + 3f * menu.Radius * Vector3.down));
			menu.GetComponent<MetaGesture>().Begin(below);
			menu.GetComponent<MetaGesture>().End(below);
			g.Do("wait 1");
			Assert.True(seats[0].QPlaying && !seats[0].QBusy && !seats[0].QAI);

			// a finger on seat 2's menu: busy, a line to Play, Play off
			MetaGesture touch = Scenes.MainMenu.Terminal[2].LoginMenu.GetComponent<MetaGesture>();
			// Touching seat 2's menu seats it as busy, draws one line to Play and turns Play off.
			touch.Begin(Vector2.zero);
			g.Do("wait 1");
			Assert.True(seats[2].QBusy);
			Assert.Single(Object.FindObjectsOfType<TexturedLine>());
			Assert.Equal(Scenes.MainMenu.PlayButton.InactiveAlpha, playAlpha(), 2);

			// Releasing with no option chosen, then freeing seat 1, leaves neither seat playing,
			// removes the line and turns Play back on, since seat 0 is still seated.
			touch.End(Vector2.zero);
			g.Do("wait 1", "seat 1 free");
			Assert.False(seats[2].QPlaying || seats[2].QBusy || seats[1].QPlaying);
			Assert.Empty(Object.FindObjectsOfType<TexturedLine>());
			Assert.Equal(1f, playAlpha(), 2);
		}
	}

	[Fact]
	public void PlayStartsTheGameWithTheSeatedPlayers()
	{
		using (Game g = new Game(2))
		{
			g.Do("seat 0 human", "seat 3 ai", "play", "wait 4");
			// Scene 1 is the game; scene 0 is the title.
			Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
			// Players come in table order, with only the seated seats 0 and 3.
			Assert.Equal(new[] { 0, 3 }, g.State.Players.Select(p => p.TablePos));
			Assert.True(g.At(3).QAI);
			Assert.Equal(2, Logic.I.NumPlayers);
			Assert.Equal(5, g.State.TheAdventures.Count);
			Assert.Same(g.State.Dungeon.Rooms[0], g.Room);
			Assert.Equal(ModelRoom.RoomType.GEM, g.Room.Type);
			// Only the seated seats get an active player area.
			Assert.Equal(new[] { 0, 3 }, g.View.PlayerAreas.Where(pa => pa.gameObject.activeSelf).Select(pa => pa.TablePosition));
			Assert.NotNull(g.View.myPlayerTokens[3]);
			Assert.Contains("[analytics] NewGame numPlayers=2, numAIs=1", g.Output.ToString());
		}
	}

	[Fact]
	public void EachPicksAndTheNextRoomIsRevealed()
	{
		using (Game g = new Game(1))
		{
			g.Start("human", "human");
			// the first room's gems shared in hand, the remainder on the floor
			ModelRoom dealt = new ModelRoom() { CardId = g.Room.CardId };
			dealt.setGems(2);
			// Each of the two gets Gems / 2 in hand and the remainder stays on the floor and in
			// GemShare: 7 gems give 3 each and 1 left.
			Assert.All(g.State.Players, p => Assert.Equal(dealt.Gems / 2, p.InHand));
			Assert.Equal((dealt.Gems / 2).ToString(), g.View.at(1).HandGemsText.GetComponent<Text>().text);
			Assert.Equal(dealt.Gems % 2, g.Room.Gems);
			Assert.Equal(dealt.Gems % 2, g.State.Dungeon.GemShare);
			PieMenu menu = g.View.at(0).OptionMenu;
			Grid from = g.Room.Pos, to = g.Room.NextRooms[0].Pos;
			// Heading from this room to the next in degrees, so a next room one step up gives 90.
			float toward = Mathf.Rad2Deg * Mathf.Atan2(to.Y - from.Y, to.X - from.X);
			PieMenuOption stay = menu.Arms.First(a => a.myOptionIcon.sprite == g.View.OptionIcons[(int)Model.Options.STAY]);
			// The STAY arm's icon turns to face the next room, within 1 degree.
			Assert.Equal(Quaternion.Euler(0, 0, toward).eulerAngles.z, stay.myOptionIcon.transform.eulerAngles.z, 1);

			// Seat 0 alone picks, so the room does not change and its Visited still holds one
			// room.
			g.Do("ev 0", "pick 0 STAY");
			Assert.Single(g.At(0).Visited); // the other has not picked yet
			g.Turn();
			Assert.Same(g.State.Dungeon.Rooms[1], g.Room);
			Assert.All(g.State.Players, p => Assert.Equal(2, p.Visited.Count));
			// The share is shown halved with one decimal: GemShare 1 shows "0.5".
			Assert.Equal((g.State.Dungeon.GemShare / 2).ToString("F1"), g.View.ShareValue.text);
			// Lair odds shown as a rounded percent: 0.125 shows "13%".
			Assert.Equal(Mathf.RoundToInt(g.State.Dungeon.LairOdds * 100) + "%", g.View.LairOddsValue.text);
			Assert.Contains("[sound] Warning 0", g.Output.ToString());
			// drawn with its walls, open toward the room it was entered from
			ViewWalls walls = Object.FindObjectsOfType<ViewWalls>().Single(w => w.transform.position == 6 * new Vector3(to.X, to.Y, 0));
			// The open side is 2 after a step along +X, 3 after a step along +Y, and 1 otherwise.
			Assert.False(walls.Sides[to.X > from.X ? 2 : to.Y > from.Y ? 3 : 1].gameObject.activeSelf);

			Assert.EndsWith(g.At(0).expectedValue().ToString("F1"), g.View.at(0).ExpectedValue.text); // refreshed on the reveal
			// A second ev 0 hides the expected value again.
			g.Do("ev 0");
			Assert.Equal(string.Empty, g.View.at(0).ExpectedValue.text);
		}
	}

	[Fact]
	public void LeaversTakeThePathsGemsToHandThenChestBeforeTheNextRoom()
	{
		using (Game g = new Game(1))
		{
			g.Start("human", "human");
			g.Turn();
			// What the leaver should take: the gems on this room's floor plus the remainder left
			// in the first room.
			int gems = g.Room.Gems + g.State.Dungeon.Rooms[0].Gems;
			Player leaver = g.At(0), stayer = g.At(1);
			int hand = leaver.InHand;
			ModelRoom here = g.Room;
			g.Do("pick 0 LEAVE", "pick 1 STAY");
			bool qHandFirst = false;
			// Steps 0.2 seconds at a time until the chest fills, noting whether the hand grew
			// while the players were still in the room they left from.
			for (int i = 0; i < 20 && leaver.InChest == 0; i++)
			{
				qHandFirst |= leaver.InHand > hand && g.Room == here; // in hand before the next room opens
				PlayerLoop.Run(0.2f);
			}
			g.WaitAsked();
			Assert.True(qHandFirst);
			Assert.False(leaver.QInside);
			Assert.Equal(0, leaver.InHand);
			// Hand and path gems all end in the chest, and the hand is emptied.
			Assert.Equal(hand + gems, leaver.InChest);
			// The stayer went on to a third room.
			Assert.Equal(3, stayer.Visited.Count);
			Assert.Equal(0, g.State.Dungeon.Rooms[0].Gems);
		}
	}

	[Fact]
	public void TheSpiderTakesTheGemsInHandAndEndsTheDungeon()
	{
		using (Game g = new Game(30))
		{
			g.Start("human", "human");
			// The lair is the first danger room whose spider is not poisoned.
			ModelRoom lair = g.State.Dungeon.Rooms.First(r => r.QDanger && !r.QPoisoned);
			g.Turn();
			g.Turn("BUTTON_A"); // the sun room: no STAY
			// Stays until the lair is the next room, so both stay into it below.
			g.StayUntil(r => r.NextRooms.Contains(lair));
			int inHand = g.State.Players.Sum(p => p.InHand);
			Assert.True(inHand > 0);
			g.Do("pick 0 STAY", "pick 1 STAY");
			bool qTaken = false;
			// Runs in 0.2-second steps until the dungeon ends, noting whether the spider was shown
			// with every hand empty.
			for (int i = 0; i < 100 && g.State.DungeonId == 0; i++)
			{
				qTaken |= g.View.TheSpider.activeSelf && g.State.Players.All(p => p.InHand == 0);
				PlayerLoop.Run(0.2f);
			}
			Assert.True(qTaken);
			// Statistics record exactly the gems that were in hand.
			Assert.Equal(inHand, g.State.TheStats.SpiderStolen);
			Assert.Equal(1, g.State.TheStats.SpiderLairsDiscovered);
			// Gems in hand are lost and the chests stay at 0.
			Assert.All(g.State.Players, p => Assert.Equal(0, p.InChest));
			// walked back to camp before the next dungeon; the spider gone from it
			Assert.All(g.State.Players, p => Assert.True(g.View.myPlayerTokens[p.TablePos].transform.position.x < -3));
			// Once the next options come, the spider is hidden.
			g.WaitAsked();
			Assert.False(g.View.TheSpider.activeSelf);
			Assert.Contains("[sound] Spider", g.Output.ToString());
			Assert.Contains("[sound] BatSwarm", g.Output.ToString());
		}
	}

	[Fact]
	public void FiveDungeonsThenGameOverRanksAndSavesTheStatistics()
	{
		using (Game g = new Game(5))
		{
			g.Start("ai", "ai", "ai");
			// Three AI seats play to the end on their own, up to 100 steps of 10 seconds.
			for (int i = 0; i < 100 && g.View.DungeonValue.text != "Game\nOver!"; i++)
				g.Do("wait 10");
			Assert.Equal("Game\nOver!", g.View.DungeonValue.text);
			// Dungeons count from 0, so 4 is the fifth.
			Assert.Equal(4, g.State.DungeonId);
			Player[] ranked = g.State.Players.ToArray();
			Assert.Equal(0, ranked[0].FinalRank);
			for (int i = 1; i < ranked.Length; i++)
				Assert.True(ranked[i - 1].InChest >= ranked[i].InChest && ranked[i - 1].FinalRank <= ranked[i].FinalRank);
			// Each seat shows the ribbon sprite indexed by its final rank.
			Assert.All(ranked, p => Assert.Same(g.View.PlaceRibbons[p.FinalRank], g.View.at(p.TablePos).PlaceRibbon.GetComponent<Image>().sprite));
			Assert.Contains(ranked, p => p.ScaredCount > 0 && !g.View.at(p.TablePos).AchievementTimid.activeSelf);
			Assert.True(g.View.StatsPanel.activeSelf);
			// The panel shows the game just ended as a +1 over the statistics saved before it.
			Assert.Contains("Games Played: <size=24>+1</size>", g.View.StatsPanel.transform.Find("Content/Stats").GetComponent<Text>().text);
			Assert.Equal(1, Statistics.load().GamesPlayed);
		}
	}

	[Fact]
	public void BankerBuysTheGemsInHandThatEachCanAfford()
	{
		using (Game g = new Game(17))
		{
			g.Start("human", "human");
			g.StayUntil(r => r.NextRooms.Any(n => isAdventure(n, Adventures.Banker)));
			// Sets seat 0's hand to 12 and seat 1's to 5 through the game's own event.
			g.Give(0, 12 - g.At(0).InHand);
			g.Give(1, 5 - g.At(1).InHand);
			g.Turn();
			// Banker options depend on the gems in hand: 12 gives B and C as well, 5 only A.
			Assert.Equal(new[] { Model.Options.STAY, Model.Options.BANKER_A, Model.Options.BANKER_B, Model.Options.LEAVE, Model.Options.BANKER_C }, g.At(0).SelectableOptions);
			Assert.Equal(new[] { Model.Options.STAY, Model.Options.BANKER_A, Model.Options.LEAVE }, g.At(1).SelectableOptions);
			g.Do("pick 0 BANKER_C", "pick 1 BANKER_A", "wait 6");
			// Seat 0 trades all 12 for 9 in the chest; seat 1 trades 4 for 3 and keeps 1.
			Assert.Equal(new[] { 0, 9 }, new[] { g.At(0).InHand, g.At(0).InChest });
			Assert.Equal(new[] { 1, 3 }, new[] { g.At(1).InHand, g.At(1).InChest });
			// Banker's profit is 12 - 9 plus 4 - 3, so 4.
			Assert.Equal(4, g.State.TheStats.BankersProfit);
		}
	}

	[Fact]
	public void SunAndMoonPayTheirPressers()
	{
		using (Game g = new Game(30))
		{
			g.Start("human", "human");
			g.StayUntil(r => isAdventure(r, Adventures.CashDispensingButton));
			// Payouts for this room: index 0 goes to BUTTON_A, index 1 to BUTTON_B.
			int[] pays = g.State.Dungeon.TransientPayouts;
			int[] hands = { g.At(0).InHand, g.At(1).InHand };
			g.Do("pick 0 BUTTON_A", "pick 1 BUTTON_B", "wait 6");
			Assert.Equal(hands[0] + pays[0], g.At(0).InHand);
			Assert.Equal(hands[1] + pays[1], g.At(1).InHand);
			Assert.Equal(1, g.State.TheStats.SunPeople);
			Assert.Equal(1, g.State.TheStats.MoonPeople);
		}
	}

	[Fact]
	public void ThreeCardMontePaysTheCardPicked()
	{
		using (Game g = new Game(3))
		{
			g.Start("human", "human");
			g.StayUntil(r => isAdventure(r, Adventures.ThreeCardMonte));
			ViewThreeCardDialog cards = g.View.ThreeCardMonteDialog.GetComponent<ViewThreeCardDialog>();
			// Labels appear only after the shuffle, so the card values are final.
			Assert.True(cards.CardLabels.All(l => l.activeSelf)); // the shuffle is over
			int win = cards.value(0), hand = g.At(0).InHand;
			g.Do("pick 0 CARD_1", "pick 1 LEAVE", "wait 6");
			Assert.Equal(hand + win, g.At(0).InHand);
			// The three card values are 0, 1 and 2 in some order.
			Assert.Equal(Enumerable.Range(0, 3).Select(cards.value).OrderBy(v => v), new[] { 0, 1, 2 });
		}
	}

	[Fact]
	public void MagicMushroomResizesTheEater()
	{
		using (Game g = new Game(8))
		{
			g.Start("human", "human");
			g.StayUntil(r => isAdventure(r, Adventures.Mushroom));
			// The power the mushroom gives, which can be negative.
			int power = g.State.Dungeon.TransientPayouts[0];
			g.Do("pick 0 EAT_MUSHROOM", "pick 1 STAY", "wait 5");
			Assert.Equal(power, g.At(0).SharePower);
			Assert.Equal(0, g.At(1).SharePower);
			// Token scale grows a third per power: power -1 gives 0.67, power 2 gives 1.66.
			Assert.Equal(1 + 0.33f * power, g.View.myPlayerTokens[0].transform.localScale.x, 2);
			Assert.Contains(power > 0 ? "[sound] MushroomUp" : "[sound] MushroomDown", g.Output.ToString());
			Assert.Equal(1, g.State.TheStats.MushroomsEaten);
		}
	}

	[Fact]
	public void SphinxSplitsThePathAndItsCoinsGoToThoseWhoPassed()
	{
		using (Game g = new Game(20))
		{
			g.Start("human", "human");
			g.StayUntil(r => isAdventure(r, Adventures.Sphinx));
			// The two take different branches, so two rooms are current at once.
			g.Do("pick 0 SPHINX_A", "pick 1 SPHINX_B");
			g.WaitAsked();
			ModelRoom a = g.At(0).room(), b = g.At(1).room();
			Assert.Equal(new[] { Adventures.SphinxA, Adventures.SphinxB }, new[] { a.Adventure, b.Adventure });
			Assert.Equal(2, g.State.Dungeon.CurrRooms.Count);
			// One branch holds 2 coins and the other 4, on either side.
			Assert.Equal(new[] { 2, 4 }, new[] { a.Coins, b.Coins }.OrderBy(c => c));
			int coinsA = a.Coins, coinsB = b.Coins;
			g.Do("pick 0 LEAVE", "pick 1 LEAVE", "wait 8");
			// Each leaver's chest gains its own branch's coins, so the chest difference equals the
			// coin difference.
			Assert.Equal(coinsA - coinsB, g.At(0).InChest - g.At(1).InChest);
			Assert.Equal(coinsA + coinsB, g.State.TheStats.SphinxCoinsLooted);
		}
	}

	[Fact]
	public void FerryCostsTwoGemsThenTheLakeIsCrossed()
	{
		using (Game g = new Game(7))
		{
			g.Start("human", "human");
			// Three gems in hand let seat 0 pay the ferry's price of 2.
			g.Give(0, 3);
			g.StayUntil(r => isAdventure(r, Adventures.TwoGemsStayWithPrice));
			int hand = g.At(0).InHand;
			g.Turn("STAY_FOR_2");
			Assert.Equal(hand - 2, g.At(0).InHand);
			Assert.True(isAdventure(g.Room, Adventures.LakeCrossingNoChoice));
			// On the lake, STAY is the only choice.
			Assert.Equal(new[] { Model.Options.STAY }, g.At(0).SelectableOptions);
			Assert.Equal(2, g.State.TheStats.LavaLakesCrossed);
			g.Turn();
			// One more turn leaves the lake.
			Assert.False(isAdventure(g.Room, Adventures.LakeCrossingNoChoice));
		}
	}

	[Fact]
	public void ThievingMonkeyTakesHalfTheGemsInHand()
	{
		using (Game g = new Game(19))
		{
			g.Start("human", "human");
			// Seat 0 holds 5 and seat 1 none before the monkey room.
			g.Give(0, 5 - g.At(0).InHand);
			g.Give(1, -g.At(1).InHand);
			g.Do("pick 0 STAY", "pick 1 STAY", "wait 3");
			Assert.True(isAdventure(g.Room, Adventures.Monkey));
			// The monkey appears only at the seat with gems to steal.
			Assert.True(g.View.at(0).ThievingMonkey.activeSelf);
			Assert.False(g.View.at(1).ThievingMonkey.activeSelf);
			g.WaitAsked();
			// From 5 in hand the monkey takes 3 and 2 are kept.
			Assert.Equal(2, g.At(0).InHand);
			Assert.Equal(3, g.State.TheStats.MonkeyLoot);
		}
	}

	[Fact]
	public void ScoutsReportTheLair()
	{
		using (Game g = new Game(18))
		{
			g.Start("human", "human");
			g.StayUntil(r => isAdventure(r, Adventures.Rumor));
			ModelRoom lair = g.State.Dungeon.Rooms.First(r => r.QDanger && !r.QPoisoned);
			// The rumor names the depth one short of the lair's.
			Assert.Equal(lair.Depth - 1, g.State.Dungeon.RumorLeave);
			Assert.Equal(1, g.State.TheStats.SpiderLairReports);
			Assert.Contains("[sound] Scout", g.Output.ToString());
		}
	}

	[Fact]
	public void PoisonKillsTheNextLairsSpiderAndPlayGoesOn()
	{
		using (Game g = new Game(41))
		{
			g.Start("human", "human");
			// Seed 41 puts a poison before the first spider lair, so the danger room reached is
			// the poisoned one.
			g.StayUntil(r => r.QDanger);
			Assert.True(g.Room.QPoisoned);
			Assert.Equal(1, g.State.TheStats.SpidersKilled);
			// A poisoned lair does not end the dungeon: everyone is still inside and offered
			// options.
			Assert.True(g.State.Players.All(p => p.QInside) && g.Asked);
			Assert.Equal(0, g.State.DungeonId);
		}
	}

	[Fact]
	public void TossAndCatchGivesWhatWasCaught()
	{
		using (Game g = new Game(14))
		{
			g.Start("human", "human");
			int[] hands = { g.At(0).InHand, g.At(1).InHand };
			g.Do("pick 0 STAY", "pick 1 STAY", "wait 4");
			Assert.True(isAdventure(g.Room, Adventures.TossCatch));
			Assert.True(g.At(0).QInMinigame && g.View.at(0).CatchGame.gameObject.activeSelf);
			// Sets seat 0's catcher to x = 40.
			g.Do("catch 0 40");
			Assert.Equal(40f, g.View.at(0).CatchGame.Catcher.transform.localPosition.x, 1);
			g.WaitAsked();
			Assert.DoesNotContain(g.State.Players, p => p.QInMinigame);
			// For each player, gems caught went to hand and coins caught went to the chest.
			Assert.All(g.State.Players, p => Assert.Equal(new[] { p.CaughtGems, p.CaughtCoins }, new[] { p.InHand - hands[p.TablePos], p.InChest }));
		}
	}

	[Fact]
	public void AISeatsPlayByThemselvesAndMoveTheirOwnCatcher()
	{
		using (Game g = new Game(14))
		{
			g.Start("human", "ai");
			// an AI that never leaves of its own accord
			g.At(1).AI = new Player.AIParameters() { PostWarningDelay = 99, HardEVCutoff = -99, GoodTake = 99, Attention = 1 };
			g.Do("pick 0 STAY", "wait 4");
			Assert.True(isAdventure(g.Room, Adventures.TossCatch));
			Assert.Equal(0f, g.View.at(0).CatchGame.Catcher.transform.localPosition.x);
			// The human catcher stays still while the AI seat moves its own.
			Assert.NotEqual(0f, g.View.at(1).CatchGame.Catcher.transform.localPosition.x);

			g.WaitAsked();
			// Turns seat 0 into an AI, so both seats play on alone until the dungeon ends.
			g.Do("ai 0");
			Assert.True(g.At(0).QAI);
			for (int i = 0; i < 60 && g.State.DungeonId == 0; i++)
				g.Do("wait 5");
			Assert.Equal(1, g.State.DungeonId);
		}
	}

	[Fact]
	public void StatisticsShowAndReset()
	{
		using (Game g = new Game())
		{
			// Statistics saved straight to storage, then shown through the menu.
			new Statistics() { GamesPlayed = 3, SpidersKilled = 2 }.save();
			g.Do("menu", "stats");
			Assert.Contains("Games Played: <size=24>3</size>", Scenes.StatsText.text);
			Assert.Contains("Spiders Killed: <size=24>2</size>", g.Output.ToString());
			// After reset-stats, everything is zero, so nothing is listed.
			g.Do("reset-stats", "stats");
			Assert.Equal(0, Statistics.load().GamesPlayed);
			Assert.DoesNotContain("Games Played", Scenes.StatsText.text);
			Assert.Contains("Resetting stats...", g.Output.ToString());
		}
	}

	[Fact]
	public void SettingsMenuAndQuit()
	{
		using (Game g = new Game())
		{
			bool qFull = Screen.fullScreen;
			// Sets quality level 2 and toggles full screen.
			g.Do("quality 2", "fullscreen");
			Assert.Equal(2, QualitySettings.GetQualityLevel());
			Assert.NotEqual(qFull, Screen.fullScreen);
			// Returning to the menu while gems are still flying must not throw.
			g.Do("seat 0 ai", "play", "wait 4", "menu", "wait 2"); // gems flying to hand
			Assert.Equal(0, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
			Assert.DoesNotContain("Exception", g.Output.ToString());
			Assert.NotNull(Scenes.MainMenu);
			// Quit only records the request.
			g.Do("quit");
			Assert.True(Application.QQuitRequested);
		}
	}

	[Fact]
	public void OpeningNarrationTurnsPlayOffUntilItEnds()
	{
		using (Game g = new Game())
		{
			// A narration with nobody seated: Play stays off.
			g.Do("narrate", "wait 6");
			Assert.Equal(Scenes.MainMenu.PlayButton.InactiveAlpha, playAlpha(), 2); // nobody seated
			// A seat taken during narration: Play stays off until it ends.
			g.Do("seat 0 human", "narrate");
			Assert.Contains("[sound] OpeningNarration", g.Output.ToString());
			Assert.Equal(Scenes.MainMenu.PlayButton.InactiveAlpha, playAlpha(), 2);
			// Play is ignored while narration runs, so the title scene stays.
			g.Do("play");
			Assert.Equal(0, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
			g.Do("wait 5");
			// After the narration ends, Play is on for the seated player.
			Assert.Equal(1f, playAlpha(), 2);
		}
	}

	[Fact]
	public void TitleBatsSwarmAndTheGemTurns()
	{
		using (Game g = new Game())
		{
			Turn_Move turner = Object.FindObjectsOfType<Turn_Move>().Single();
			turner.World = false;
			// A 90-degree turn about z and 2 units of movement along x in one second.
			turner.TurnX = turner.TurnY = 0;
			turner.TurnZ = 90;
			turner.MoveX = 2;
			turner.transform.rotation = Quaternion.identity;
			turner.transform.position = Vector3.zero;
			g.Do("wait 1");
			// Relative mode moves along the object's own x axis as it turns, so the path bends
			// upward.
			Assert.Equal(90f, turner.transform.eulerAngles.z, 0);
			Assert.True(turner.transform.position.y > 1f); // moved along its own turning x axis

			// World mode moves along world x, whatever the rotation.
			turner.World = true;
			Vector3 from = turner.transform.position;
			g.Do("wait 1");
			Assert.Equal(from.x + 2f, turner.transform.position.x, 1);

			// More waiting on the title brings the bat swarm sound.
			g.Do("wait 4");
			Assert.Contains("[sound] BatSwarm", g.Output.ToString());
		}
	}
}
