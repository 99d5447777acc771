/*
 * Ranks players at game end and updates the statistics. Do sorts and ranks the players and folds
 * the top score into the stats, and Act plays the sound, shows the game-over view and saves the
 * stats.
 */
using UnityEngine;
using System;
using System.Linq;

public class EndGame : ControlEvent
{
    public override void Do(Control c)
    {
        Model m = Logic.I.State;

        //Sort array by points
        m.Players.Sort((a, b) => {
            // The highest chest comes first; with equal chests, the player who sold more loot
            // comes first.
            return a.InChest == b.InChest ? b.LootSold.CompareTo(a.LootSold) : b.InChest.CompareTo(a.InChest);
        });

        int rank = -1;
        int lastChest = int.MaxValue;
        int lastLootSold = int.MaxValue;
        for (int i = 0; i < m.Players.Count; i++) {
            Player p = m.Players[i];
            // Tied players share the index of the first of them, so chests 10, 10 and 5 rank 0, 0
            // and 2.
            if (lastChest != p.InChest || lastLootSold != p.LootSold) {
                lastChest = p.InChest;
                lastLootSold = p.LootSold;
                rank = i;
            }

            p.FinalRank = rank;
        }


        m.TheStats.GamesPlayed++;
        m.TheStats.NumberOfPlayers += Logic.I.NumPlayers;
        if (m.Players.Any(p => p.QAI)) {
            m.TheStats.GamesWithAI++;
        }

        if (m.Players.Any(p => p.QAI && p.FinalRank == 0)) {
            m.TheStats.GamesWonByAI++;
        }

        if (m.Players[0].InChest > m.TheStats.MaxScore) {
            m.TheStats.MaxScore = m.Players[0].InChest;
        }

        // A MinScore of 0 counts as unset.
        if (m.Players[0].InChest < m.TheStats.MinScore || m.TheStats.MinScore == 0) {
            m.TheStats.MinScore = m.Players[0].InChest;
        }

        // Running mean: an average of 10 after one game and a top score of 20 in the second give
        // 10 + 10/2 = 15.
        m.TheStats.AvgScore += (m.Players[0].InChest - m.TheStats.AvgScore) / m.TheStats.GamesPlayed;
    }

    public override float Act(bool qUndo = false)
    {
        View v = Logic.I.GameView;
        AudioManager.playGameOver();
        v.showGameOver();
        Logic.I.State.TheStats.save();
        return 0f;
    }
}
