/*
 * Do makes the model changes for players entering rooms. It gathers the current rooms and resolves
 * each one by type, either directly or by queuing follow-up events. It then computes the gems left
 * on the path back and the odds of a lair ahead. Unless a lair was hit, it queues an AskAndWait
 * for options. Act shows the rooms, moves the tokens, plays audio and dialogs, and returns how
 * long the queue waits. In the catch minigame, a coroutine queues the ask only after every entered
 * player has finished.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BUtility;
using Options = Model.Options;
using Adventures = Model.Adventures;

/// <summary>
/// Enters the players into their new rooms, applies what each room does, and asks for their options.
/// </summary>
public class RevealRooms : ControlEvent
{
    /// <summary>
    /// Filled in Do and reused by Act and the minigame. The gem and coin snapshots are indexed in
    /// this list's order.
    /// </summary>
    private List<Player> myEntered;
    /// <summary>
    /// Table positions of the players the monkey robbed, animated in Act.
    /// </summary>
    private List<int> myRobbed = new List<int>();
    /// <summary>
    /// Set only when a dangerous, unpoisoned warning room is entered. It suppresses the ask and
    /// makes Act show the spider.
    /// </summary>
    private ModelRoom myLair;
    private AskAndWait myAsk;

    // What each adventure offers, by Model.Adventures
    private static string[] myAdventureTexts = {
        "The banker buys gems in hand for gold in your chest.",
        null,
        "Press the sun or the moon for gems.",
        "The ferry over the lava lake costs 2 gems.",
        "Across the lava lake!",
        null,
        "The sphinx offers two ways. Pick one.",
        "Sphinx coins lie here.",
        "Sphinx coins lie here.",
        "Scouts report where the spider's lair is.",
        "Eat the mushroom? Your share may grow or shrink.",
        "Poison! The next lair's spider will die.",
        "Catch the gems and coins, dodge the webs!"
    };

    public override void Do(Control c)
    {
        Model m = Logic.I.State;
        ModelDungeon d = m.Dungeon;

        // The rooms the players inside stand in
        myEntered = m.Players.Where(p => p.QInside).ToList();
        d.CurrRooms = new List<ModelRoom>();
        foreach (Player p in myEntered)
        {
            // Rooms are compared by position, so several players in one room add it once.
            if (!d.CurrRooms.Any(r => r.Pos.Equals(p.room().Pos)))
                d.CurrRooms.Add(p.room());

            // Went on though it could have left (not into the first room, nor off the lava lake)
            if (p.Visited.Count > 1 && p.SelectableOptions.Contains(Options.LEAVE))
                p.ScaredCount++;
        }

        // The gems handed out here, still on the floor until they fly
        Dictionary<ModelRoom, int> handed = new Dictionary<ModelRoom, int>();

        foreach (ModelRoom r in d.CurrRooms)
        {
            // here is never empty, because each current room came from a player standing in it.
            List<Player> here = myEntered.Where(p => p.room() == r).ToList();
            if (r.Type == ModelRoom.RoomType.GEM)
            {
                r.setGems(Logic.I.NumPlayers);

                // Shared among those who entered; the remainder stays on the floor
                int share = r.Gems / here.Count;
                // For example, 7 gems and 3 players give a share of 2 each, so 6 are handed out
                // and 1 stays on the floor, counted later in GemShare.
                handed[r] = share * here.Count;
                if (share > 0)
                {
                    var gems = new DungeonPlayerTransfer() { Duration = 1.5f };
                    gems.quickGems(share, r.Pos, here.Select(p => p.TablePos).ToArray());
                    c.addEvent(gems);
                    // The delay covers the transfer's duration plus 1.6 s, so later events wait
                    // for the gems to fly.
                    c.addEvent(new EDelay(gems.Duration + 1.6f));
                }
            }
            else if (r.Type == ModelRoom.RoomType.LOOT)
            {
                r.Value = Logic.I.currentLootValue();
            }
            else if (r.Type == ModelRoom.RoomType.WARNING && r.QDanger && r.QPoisoned)
            {
                // A poisoned lair only counts a killed spider, and the players there keep their
                // gems.
                m.TheStats.SpidersKilled++;
            }
            else if (r.Type == ModelRoom.RoomType.WARNING && r.QDanger)
            {
                // The spider's lair: the gems in hand are lost
                myLair = r;
                m.TheStats.SpiderLairsDiscovered++;
                var spider = new DungeonPlayerTransfer() { QSpiderPayee = true, Duration = 1.5f };
                foreach (Player p in here)
                {
                    // Every player in the lair remits all gems in hand and is taken out of the
                    // dungeon.
                    spider.quickRemit(p.InHand, r.Pos, p.TablePos);
                    m.TheStats.SpiderStolen += p.InHand;
                    p.QInside = false;
                }
                // The transfer and its delay are queued only when qWork returns true, and
                // CleanupDungeon follows in either case.
                if (spider.qWork())
                {
                    c.addEvent(spider);
                    c.addEvent(new EDelay(spider.Duration + 1.6f));
                }
                c.addEvent(new CleanupDungeon());
            }
            else if (r.Type == ModelRoom.RoomType.ADVENTURE)
            {
                switch (r.Adventure)
                {
                    case Adventures.Monkey:
                        foreach (Player p in here.Where(p => p.InHand > 0))
                        {
                            // The monkey takes half, rounded up: 5 in hand loses 3, and 1 loses 1.
                            int taken = (p.InHand + 1) / 2;
                            myRobbed.Add(p.TablePos);
                            c.addEvent(new ModifyPlayer() { TablePos = p.TablePos, DeltaInHand = -taken });
                            m.TheStats.MonkeyLoot += taken;
                        }
                        break;
                    case Adventures.CashDispensingButton:
                        // The first payout is Part, and the second is random from 0 to 2*Part:
                        // Part 2 gives 0 to 4.
                        d.TransientPayouts = new int[] { r.Part, MathUtil.RandomRange(2 * r.Part + 1) };
                        break;
                    case Adventures.Mushroom:
                        // The mushroom's payout is -1 or +1.
                        d.TransientPayouts = new int[] { MathUtil.RandomSign };
                        break;
                    case Adventures.Rumor:
                        // This is one less than the depth of the first unpoisoned lair in Rooms.
                        // First throws if the dungeon has none.
                        d.RumorLeave = d.Rooms.First(dr => dr.Type == ModelRoom.RoomType.WARNING && dr.QDanger && !dr.QPoisoned).Depth - 1;
                        m.TheStats.SpiderLairReports++;
                        break;
                    case Adventures.LakeCrossingNoChoice:
                        // Each player on the lake counts as one crossing.
                        m.TheStats.LavaLakesCrossed += here.Count;
                        break;
                    case Adventures.TossCatch:
                        // waitForCatch waits until every entered player clears this flag.
                        here.ForEach(p => p.QInMinigame = true);
                        break;
                }
            }
        }

        // The gems lying on the path back to the entrance
        List<ModelRoom> path = new List<ModelRoom>();
        // This walks back from the current rooms through PrevRooms, adding each room once even
        // where paths join.
        List<ModelRoom> open = new List<ModelRoom>(d.CurrRooms);
        while (open.Count > 0)
        {
            ModelRoom r = open[0];
            open.RemoveAt(0);
            if (path.Contains(r))
                continue;
            path.Add(r);
            open.AddRange(r.PrevRooms);
        }
        // Gems still on the floor are summed, with each room floored at 0: a room with 7 gems of
        // which 6 were handed adds 1.
        d.GemShare = path.Sum(r => Mathf.Max(0, r.Gems - (handed.ContainsKey(r) ? handed[r] : 0)));

        // Open warnings over the rooms not yet reached
        int deepest = d.CurrRooms.Max(r => d.Rooms.IndexOf(r));
        List<ModelRoom> seen = d.Rooms.Take(deepest + 1).ToList();
        // Warning rooms with WarningLevel under 99 are counted, less the poisoned lairs already
        // found.
        int warnings = seen.Count(r => r.Type == ModelRoom.RoomType.WARNING && r.WarningLevel < 99) - seen.Count(r => r.QDanger && r.QPoisoned);
        // The count is divided by the rooms left after the deepest, at least 1, and clamped to
        // [0,1]. For example, 2 warnings with 10 rooms and deepest 5 give 2/4 = 0.5.
        d.LairOdds = Mathf.Clamp01((float)warnings / Mathf.Max(1, d.Rooms.Count - deepest - 1));

        // After a lair, no options are asked, and CleanupDungeon is already queued.
        if (myLair != null)
            return;

        // The options come from the first current room only.
        myAsk = new AskAndWait() { Options = optionsFor(d.CurrRooms[0]) };
        // In the catch minigame, the ask is held back until waitForCatch queues it.
        if (!(d.CurrRooms[0].Type == ModelRoom.RoomType.ADVENTURE && d.CurrRooms[0].Adventure == Adventures.TossCatch))
            c.addEvent(myAsk);
    }

    private static List<Options> optionsFor(ModelRoom r)
    {
        // Non-adventure rooms and unlisted adventures offer STAY, two blanks and LEAVE. Banker
        // adds a fifth option, and the lake offers only STAY.
        if (r.Type != ModelRoom.RoomType.ADVENTURE)
            return new List<Options> { Options.STAY, Options.BLANK, Options.BLANK, Options.LEAVE };

        switch (r.Adventure)
        {
            case Adventures.Banker:
                return new List<Options> { Options.STAY, Options.BANKER_A, Options.BANKER_B, Options.LEAVE, Options.BANKER_C };
            case Adventures.CashDispensingButton:
                return new List<Options> { Options.BUTTON_A, Options.BUTTON_B, Options.BLANK, Options.LEAVE };
            case Adventures.ThreeCardMonte:
                return new List<Options> { Options.CARD_1, Options.CARD_2, Options.CARD_3, Options.LEAVE };
            case Adventures.Sphinx:
                return new List<Options> { Options.SPHINX_A, Options.SPHINX_B, Options.BLANK, Options.LEAVE };
            case Adventures.TwoGemsStayWithPrice:
                return new List<Options> { Options.STAY_FOR_2, Options.BLANK, Options.BLANK, Options.LEAVE };
            case Adventures.Mushroom:
                return new List<Options> { Options.STAY, Options.EAT_MUSHROOM, Options.BLANK, Options.LEAVE };
            case Adventures.LakeCrossingNoChoice:
                return new List<Options> { Options.STAY }; // on the lake there is no choice
            default:
                return new List<Options> { Options.STAY, Options.BLANK, Options.BLANK, Options.LEAVE };
        }
    }

    public override float Act(bool qUndo = false)
    {
        // Undoing shows nothing and does not hold the queue.
        if (qUndo)
            return 0;

        Logic l = Logic.I;
        Model m = l.State;
        View v = l.GameView;
        ModelDungeon d = m.Dungeon;
        float wait = 3f; // the tokens walk 1.5 s after a 1.5 s delay

        foreach (ModelRoom r in d.CurrRooms)
        {
            // Rooms are shown and refreshed before the tokens advance into them.
            v.showRoom(r);
            v.updateRoom(r.Pos);
        }
        foreach (Player p in myEntered)
        {
            v.advance(p.TablePos, p.room().Pos);
        }
        // The expected share per entered player uses integer division: GemShare 7 among 3 shows 2.
        v.setStats(d.GemShare / myEntered.Count, d.LairOdds);
        m.Players.ForEach(p => v.at(p.TablePos).updateExpectedValue());
        // The spider is hidden when the players stand at the dungeon's first room. In the first
        // dungeon, that room also opens the tutorial.
        if (d.CurrRooms[0] == d.Rooms[0])
            v.TheSpider.SetActive(false);

        if (m.DungeonId == 0 && d.CurrRooms[0] == d.Rooms[0])
            v.openingTutorialDialog(true);

        foreach (ModelRoom r in d.CurrRooms)
        {
            // The order decides the case: safe warnings speak their level, poisoned lairs only
            // play the spider sound, and the live lair places the spider and the bats.
            if (r.Type == ModelRoom.RoomType.WARNING && !r.QDanger)
            {
                AudioManager.sayWarning(r.WarningLevel);
            }
            else if (r.Type == ModelRoom.RoomType.WARNING && r.QPoisoned)
            {
                AudioManager.playSpider();
            }
            else if (r == myLair)
            {
                v.TheSpider.SetActive(true);
                // This uses the same six-unit grid as the rooms.
                v.TheSpider.transform.position = new Vector3(6 * r.Pos.X, 6 * r.Pos.Y, 0);
                AudioManager.playSpider();
                v.Dungeon.BatSwarm.swarm(r);
            }
            else if (r.Type == ModelRoom.RoomType.ADVENTURE)
            {
                sayAdventure(r);
                if (r.Adventure == Adventures.Monkey)
                {
                    v.monkeyAdventureDialog(true);
                    myRobbed.ForEach(tp => v.at(tp).animateThievingMonkey());
                }
                else if (r.Adventure == Adventures.ThreeCardMonte)
                {
                    v.threeCardMonteDialog(true, r.Part);
                    wait = 8.5f; // slide in, 3.5 s look, flip, 3 s of swaps
                }
                else
                {
                    v.adventureDialogText(myAdventureTexts[(int)r.Adventure]);
                }

                if (r.Adventure == Adventures.TossCatch)
                {
                    tossCatch(v, r.Part);
                }
            }
        }

        // The wait is 3 s by default, or 8.5 s after three-card monte.
        return wait;
    }

    private static void sayAdventure(ModelRoom r)
    {
        // Tutorial lines play only on Part 1. The monkey has an ordinary line otherwise, and
        // Banker and Rumor speak every time.
        bool qFirst = r.Part == 1;
        switch (r.Adventure)
        {
            case Adventures.TwoGemsStayWithPrice:
                if (qFirst) AudioManager.sayTutorialFerry();
                break;
            case Adventures.Monkey:
                if (qFirst) AudioManager.sayTutorialMonkey(); else AudioManager.sayMonkey();
                break;
            case Adventures.Sphinx:
                if (qFirst) AudioManager.sayTutorialSphinx();
                break;
            case Adventures.CashDispensingButton:
                if (qFirst) AudioManager.sayTutorialSunMoon();
                break;
            case Adventures.Mushroom:
                if (qFirst) AudioManager.sayTutorialMushroom();
                break;
            case Adventures.Poison:
                if (qFirst) AudioManager.sayTutorialPoison();
                break;
            case Adventures.TossCatch:
                if (qFirst) AudioManager.sayTutorialCatchMinigame();
                break;
            case Adventures.Banker:
                AudioManager.sayBanker();
                break;
            case Adventures.Rumor:
                AudioManager.sayScout();
                break;
        }
    }

    // Tosses the same objects to every player inside
    private void tossCatch(View v, int part)
    {
        var objects = new List<ViewMiniGameCatch.TossedObject>();
        // Part 1 tosses 8 objects, and each higher part adds 2 more.
        for (int i = 0; i < 6 + 2 * part; i++)
        {
            // The roll is 0 to 4: a coin and a web each come 1 time in 5, and a gem 3 times in 5.
            int roll = MathUtil.RandomRange(5);
            objects.Add(new ViewMiniGameCatch.TossedObject()
            {
                What = roll == 0 ? ViewMiniGameCatch.TossedObject.Type.Coin : roll == 1 ? ViewMiniGameCatch.TossedObject.Type.Web : ViewMiniGameCatch.TossedObject.Type.Gem,
                Where = new Vector2(Random.Range(-96f, 96f), 256),
                When = 0.4f * i,
                YVel = -(160 + 40 * part)
            });
        }

        // Caught gems and coins add up over the game: keep what each had
        int[] gems = myEntered.Select(p => p.CaughtGems).ToArray();
        // These snapshots let waitForCatch pay only what was caught in this game.
        int[] coins = myEntered.Select(p => p.CaughtCoins).ToArray();
        foreach (Player p in myEntered)
        {
            v.at(p.TablePos).showTossCatchMinigame(true);
            v.at(p.TablePos).playTossCatch(objects, part);
        }
        // The coroutine runs on Logic.I, because a ControlEvent is not a MonoBehaviour.
        Logic.I.StartCoroutine(waitForCatch(gems, coins));
    }

    private IEnumerator waitForCatch(int[] gems, int[] coins)
    {
        // This polls each frame until no entered player is still in the minigame.
        while (myEntered.Any(p => p.QInMinigame))
            yield return null;

        for (int i = 0; i < myEntered.Count; i++)
        {
            Player p = myEntered[i];
            Logic.I.GameView.at(p.TablePos).showTossCatchMinigame(false);
            // The delta is the amount caught now minus the snapshot: 5 caught gems after 3 adds 2
            // in hand.
            Logic.I.addEvent(new ModifyPlayer() { TablePos = p.TablePos, DeltaInHand = p.CaughtGems - gems[i], DeltaInChest = p.CaughtCoins - coins[i] });
        }
        // The ask is queued after all the ModifyPlayer events, so the winnings land first.
        Logic.I.addEvent(myAsk);
    }
}
