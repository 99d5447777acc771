/*
 * Resolves the options players picked in the current room: it applies each choice to game state,
 * queues the follow-up events, and then shows the results on screen. Do copies each inside
 * player's choice from SelectedOptions and settles banker payments. It also groups players by
 * button, card or mushroom, advances Visited, and queues transfers, delays, walk-outs and either
 * dungeon cleanup or a room reveal. Act reads the lists Do filled, plus SelectedOptions, to close
 * dialogs, turn tokens, resize mushroom eaters and redraw rooms. Do must run on the same instance
 * before Act, or Act has nothing to show.
 */
using BUtility;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using Options = Model.Options;
using Adventures = Model.Adventures;
using UnityEngine;

/// <summary>
/// <para>
/// Handling post execution of the player's selected option.
/// </para>
/// </summary>
public class PostExecute : ControlEvent
{

    /// <summary>
    /// Indexed by table position and sized to MAX_PLAYERS, so any seat can be looked up, whether or
    /// not it is occupied.
    /// </summary>
    public Options[] SelectedOptions = new Options[Model.MAX_PLAYERS];

    /// <summary>
    /// Grids of the rooms players stood in before moving, kept without duplicates so that Act
    /// redraws each room once.
    /// </summary>
    List<Grid> myRerenderRooms = new List<Grid>();
    List<int> myButtonAPressers = new List<int>();
    List<int> myButtonBPressers = new List<int>();
    /// <summary>
    /// One list per card, with index i holding the table positions of players who picked
    /// CARD_(i+1).
    /// </summary>
    List<int>[] myCardPressers = {new List<int>(), new List<int>(), new List<int>()};
    List<int> myMushroomEaters = new List<int>();
    
    public override void Do(Control c)
    {
        var m = Logic.I.State;

        // Prepare twin sphinx rooms.
        var currRoom = m.Dungeon.CurrRooms[0];
        if (currRoom.Type == ModelRoom.RoomType.ADVENTURE && currRoom.Adventure == Adventures.Sphinx)
        {
            // One of the two next rooms is picked at random as the good room. It gets
            // min(NumPlayers, 6) coins and the other gets twice that, so 4 players give 4 and 8,
            // and 9 players give 6 and 12.
            int which = MathUtil.RandomRange(2);
            var goodRoom = currRoom.NextRooms[which];
            var badRoom = currRoom.NextRooms[1 - which];
            goodRoom.Coins = Mathf.Min (Logic.I.NumPlayers, 6);
            badRoom.Coins = goodRoom.Coins * 2;
        }

        var playersLeaving = new List<Player>();

        // Handle special options.
        var remitTransfer = new DungeonPlayerTransfer() {Duration = 1.5f};
        foreach(var player in m.Players)
        {
            if (!player.QInside)
                continue;
            player.SelectedOption = SelectedOptions[player.TablePos];
            switch (player.SelectedOption)
            {
                case Options.BANKER_A:
                    // The remitted amount and the chest gain differ by the tier number: 4/3, 8/6
                    // and 12/9 for tiers A, B and C. BankersProfit and GemsTaken rise by 1, 2 and
                    // 3 to match.
                    remitTransfer.quickRemit(4, player.room().Pos, player.TablePos);
                    player.InChest += 3;
                    m.TheStats.BankersProfit++;
                    player.GemsTaken++;
                    break;
                case Options.BANKER_B:
                    remitTransfer.quickRemit(8, player.room().Pos, player.TablePos);
                    player.InChest += 6;
                    m.TheStats.BankersProfit += 2;
                    player.GemsTaken += 2;
                    break;
                case Options.BANKER_C:
                    remitTransfer.quickRemit(12, player.room().Pos, player.TablePos);
                    player.InChest += 9;
                    m.TheStats.BankersProfit += 3;
                    player.GemsTaken += 3;
                    break;
                case Options.STAY_FOR_2:
                    remitTransfer.quickRemit(2, player.room().Pos, player.TablePos);
                    player.GemsTaken += 2;
                    break;
                case Options.BUTTON_A:
                    myButtonAPressers.Add(player.TablePos);
                    break;
                case Options.BUTTON_B:
                    myButtonBPressers.Add(player.TablePos);
                    break;
                case Options.CARD_1:
                    myCardPressers[0].Add(player.TablePos);
                    break;
                case Options.CARD_2:
                    myCardPressers[1].Add(player.TablePos);
                    break;
                case Options.CARD_3:
                    myCardPressers[2].Add(player.TablePos);
                    break;
                case Options.EAT_MUSHROOM:
                    myMushroomEaters.Add(player.TablePos);
                    break;
                case Options.LEAVE:
                    playersLeaving.Add(player);
                    // Clearing QInside here is what lets the all-players-out check at the end
                    // queue cleanup when the last player leaves.
                    player.QInside = false;
                    break;
            }

            // If on adventure, visited the chosen room.
            if (ListUtil.In(player.SelectedOption, new Options?[] { Options.SPHINX_A, Options.SPHINX_B }))
            {
                var lastRoom = player.Visited.Last();
                if (!myRerenderRooms.Any(g => g == lastRoom.Pos))
                    myRerenderRooms.Add(lastRoom.Pos);
                var nextRoom = player.room().NextRooms[player.SelectedOption == Options.SPHINX_A ? 0 : 1];
                player.Visited.Add(nextRoom);
            }
            else if (player.SelectedOption != Options.LEAVE)   // Left room will be added on execution.
            {
                var lastRoom = player.Visited.Last();
                if (!myRerenderRooms.Any(g => g == lastRoom.Pos))
                    myRerenderRooms.Add(lastRoom.Pos);
                var nextRoom = player.room().NextRooms[0];
                player.Visited.Add(nextRoom);
            }
        }
        // Queued only when some remit was added. The delay covers the transfer plus a further 1.6
        // s.
        if (remitTransfer.qWork())
        {
            c.addEvent(remitTransfer);
            c.addEvent(new EDelay(remitTransfer.Duration + 1.6f));
        }

        // A button.
        float transferDelay = 0.3f;
        if (myButtonAPressers.Count > 0)
        {
            var transfer = new DungeonPlayerTransfer()
            {
                Duration = transferDelay, OffsetX = 1.5f, OffsetY = 1.5f
            };
            transfer.quickGems(m.Dungeon.TransientPayouts[0], m.Dungeon.CurrRooms[0].Pos, myButtonAPressers.ToArray());
            c.addEvent(transfer);
            // Adds one more step when B pressers also exist, so a payout of 5 with B pressers
            // waits 1.8 s. The A and B transfers use opposite offsets so their gems do not
            // overlap.
            Logic.I.addEvent(new EDelay(m.Dungeon.TransientPayouts[0] * transferDelay + (myButtonBPressers.Count > 0 ? transferDelay : 0)));

            m.TheStats.SunPeople += myButtonAPressers.Count;
        }

        // B button.
        if (myButtonBPressers.Count > 0)
        {
            var transfer = new DungeonPlayerTransfer()
            {
                Duration = transferDelay, OffsetX = -1.5f, OffsetY = -1.5f
            };
            transfer.quickGems(m.Dungeon.TransientPayouts[1], m.Dungeon.CurrRooms[0].Pos, myButtonBPressers.ToArray());
            c.addEvent(transfer);
            Logic.I.addEvent(new EDelay(m.Dungeon.TransientPayouts[1] * transferDelay ));

            m.TheStats.MoonPeople += myButtonBPressers.Count;
        }

        // Magic mushroom.
        if (myMushroomEaters.Count > 0)
        {
            foreach(var eaterPos in myMushroomEaters)
            {
                // The payout in slot 0 is added to SharePower, and the total is held within [-1,
                // 1]. For example, 0.5 plus 1 becomes 1, and -0.5 plus -1 becomes -1.
                m.at(eaterPos).SharePower = Mathf.Clamp(m.at(eaterPos).SharePower + m.Dungeon.TransientPayouts[0], -1, 1);
            }
            m.TheStats.MushroomsEaten += myMushroomEaters.Count;
        }

        // Three card monte.
        if (myCardPressers.Any(cp => cp.Count > 0))
        {
            var transfer = new DungeonPlayerTransfer()
            {
                Duration = 1f,
            };

            var cardView = Logic.I.GameView.ThreeCardMonteDialog.GetComponent<ViewThreeCardDialog>();
            for (int i = 0; i < 3; i++)
            {
                if (myCardPressers[i].Count == 0)
                    continue;
                // A positive value pays that many gems to each presser of card i. A negative value
                // makes each presser remit its size. Zero does nothing.
                int win = cardView.value(i);
                if (win > 0)
                    transfer.quickGems(win, m.Dungeon.CurrRooms[0].Pos, myCardPressers[i].ToArray());
                else if (win < 0)
                {
                    transfer.quickRemit(-win, m.Dungeon.CurrRooms[0].Pos, myCardPressers[i].ToArray());
                    // For example, a value of -2 with 3 pressers makes each remit 2, raises
                    // CarnieTake by 6 and raises each presser's GemsTaken by 2.
                    m.TheStats.CarnieTake += -win * myCardPressers[i].Count;
                    myCardPressers[i].ForEach(cp => m.at(cp).GemsTaken += -win);
                }
            }
            Logic.I.addEvent(transfer);
            Logic.I.addEvent(new EDelay(1f));
        }

        // An extra 1.6 s pause follows whenever any button, card or mushroom result was produced.
        if (myButtonAPressers.Count > 0 || 
            myButtonBPressers.Count > 0 || 
            myCardPressers.Any(cp => cp.Count > 0) ||
            myMushroomEaters.Count > 0)
        {
            Logic.I.addEvent(new EDelay(1.6f));
        }

        // Handle leaving.
        if (playersLeaving.Count > 0)
        {
            // Only table positions are passed, and WalkPlayersOut takes over moving these tokens
            // out.
            Logic.I.addEvent(new WalkPlayersOut()
            {
                LeavingPlayers = playersLeaving.ConvertAll(p => p.TablePos)
            });
        }

        // Stats
        if (playersLeaving.Count == 1)
            m.TheStats.PeopleWhoLeftAlone++;

        // Once nobody is inside, the dungeon is cleaned up instead of revealing the next rooms.
        if (m.Players.All(p => !p.QInside))
        {
            Logic.I.addEvent(new CleanupDungeon());
        }
        else
        {
            Logic.I.addEvent(new RevealRooms());
        }
    }

    public override float Act(bool qUndo = false)
    {
        // Undo does nothing here and returns no duration.
        if (qUndo)
            return 0;

        var logic = Logic.I;
        var state = logic.State;
        var view = logic.GameView;

        // Every adventure-related dialog is closed before the results are shown.
        view.adventureDialogText(null);
        view.monkeyAdventureDialog(false);
        view.threeCardMonteDialog(false, 0);
        view.openingTutorialDialog(false);
        
        // Close the options.
        foreach (var player in Logic.I.State.Players) 
        {
            view.showOptions(player.TablePos, null);
            // The icon comes from SelectedOptions, but the checks below read
            // player.SelectedOption, which Do set only for players who were inside.
            view.changeIcon(player.TablePos, SelectedOptions[player.TablePos]);

            if (ListUtil.In(player.SelectedOption, new Options?[] {Options.BANKER_A, Options.BANKER_B, Options.BANKER_C}))
            {
                view.at(player.TablePos).setInChest(player.InChest);
            }
            
            if (player.SelectedOption == Options.LEAVE)
            {
                // With no earlier room to compare against, a leaving token simply turns 180
                // degrees.
                if(player.Visited.Count<2)
                {
                    view.myPlayerTokens[player.TablePos].transform.DORotate(Vector3.forward*180f, 1.0f);
                }
                else
                {
                    var lastGrid = player.Visited[player.Visited.Count - 1].Pos;
                    var prevGrid = player.Visited[player.Visited.Count - 2].Pos;
                    // Uses previous minus last, so the token turns back toward the room it came
                    // from. Previous (0,0) and last (1,0) give atan2(0, -1), which is 180 degrees.
                    float angleToFaceLastAction = Mathf.Rad2Deg * Mathf.Atan2(prevGrid.Y - lastGrid.Y, prevGrid.X - lastGrid.X);
                    view.myPlayerTokens [player.TablePos].transform.DORotate (Vector3.forward * angleToFaceLastAction, 1.0f);
                }
            }
            else if(player.SelectedOption != null)
            {
                // Relies on Visited holding at least two rooms. Do has just appended the room
                // moved into, so the token faces along its move.
                var lastGrid = player.Visited[player.Visited.Count-1].Pos;
                var prevGrid = player.Visited[player.Visited.Count-2].Pos;
                float angleToFaceLastAction = Mathf.Rad2Deg * Mathf.Atan2(lastGrid.Y - prevGrid.Y, lastGrid.X - prevGrid.X);
                view.myPlayerTokens [player.TablePos].transform.DORotate (Vector3.forward * angleToFaceLastAction, 1.0f);
            }
        }

        // Mushroom eaters.
        if (myMushroomEaters.Count > 0)
        {
            // A payout of -1 plays the shrinking sound, and any other payout plays the growing
            // one.
            if(state.Dungeon.TransientPayouts[0] == -1)
            {
                AudioManager.playMushroomDown();
            }
            else
            {
                AudioManager.playMushroomUp();
            }
            foreach(var eaterPos in myMushroomEaters)
            {
                // Resizes to the clamped SharePower that Do already computed.
                view.myPlayerTokens[eaterPos].resize(state.at(eaterPos).SharePower);
            }
        }

        foreach (var grid in myRerenderRooms)
        {
            view.updateRoom(grid);
        }

        // Returns 1.5 whenever it acts, compared with 0 on undo.
        return 1.5f;
    }
}
