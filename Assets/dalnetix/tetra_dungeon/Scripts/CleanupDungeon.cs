/*
 * Closes out a finished dungeon. Do records the depth reached in the statistics and each player's
 * deepest visited room. It then queues either the next dungeon's build and reveal, or the end of
 * the game once DungeonId reaches 4. Act plays the exit animation and returns how long it lasts.
 */
using System;
using System.Linq;
using UnityEngine;

using DG.Tweening;

public class CleanupDungeon : ControlEvent
{
    public override void Do(Control c)
    {
        Model m = Logic.I.State;
        int expDist = m.Dungeon.CurrRooms[0].Depth;
        // A MinDepth of 0 is treated as unset, so the first depth recorded always replaces it.
        if (expDist < m.TheStats.MinDepth || m.TheStats.MinDepth == 0) {
            m.TheStats.MinDepth = expDist;
        }
        if (expDist > m.TheStats.MaxDepth) {
            m.TheStats.MaxDepth = expDist;
        }
        foreach (Player p in m.Players)
        {
            p.DeepestExplored = Mathf.Max(p.DeepestExplored, p.Visited.Last().Depth);
        }
        if (m.DungeonId < 4)
        {
            c.addEvent(new BuildDungeon(), false);
            c.addEvent(new RevealRooms(), false);
        }
        else
        {
            c.addEvent(new EndGame(), false);
        }
    }

    public override float Act(bool qUndo = false)
    {
        if (qUndo) return 0;

        Logic l = Logic.I;
        Model m = l.State;
        View v = l.GameView;

        // The remaining rooms are revealed, taking 6 seconds, unless the current room is an
        // unpoisoned danger warning. In that case the players in it walk back to camp instead and
        // there is no reveal delay.
        bool qChangeMazeEdges = (m.Dungeon.CurrRooms[0].Type != ModelRoom.RoomType.WARNING || !m.Dungeon.CurrRooms[0].QDanger || m.Dungeon.CurrRooms[0].QPoisoned);
        float delay = (qChangeMazeEdges) ? 6 : 0;
        if (qChangeMazeEdges)
        {
            v.Dungeon.revealRemainingRooms();
        }
        else
        {
            // Caught in the lair: walk back to camp
            foreach (Player p in m.Players.Where(p => p.room() == m.Dungeon.CurrRooms[0]))
                v.retreat(p.TablePos, WalkPlayersOut.WALK_OUT_TIME);
        }

        //switchback animation for pieces & cameras going in and out
        Camera.main.transform.DOMove(-50 * Vector3.forward, 1.5f).OnComplete(() => Logic.I.GameView.swapEntrance()).SetDelay(delay);

        return delay + 1.5f + 2; //6 for revealing, 1.5 for the camera tween, 2 for dungeon # message to slide away
    }
}
