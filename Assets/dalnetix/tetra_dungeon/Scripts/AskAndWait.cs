/*
 * Shows each player who is still inside the dungeon the options they can pick, and starts the
 * automatic countdown when no human needs to answer. Do clears every player's previous selection
 * and works out the AI thinking delay. Act then builds each inside player's own option list,
 * removes banker options they cannot afford, and shows the options with arrow angles pointing at
 * the next rooms. Act returns the delay that Do set, so Do must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AskAndWait : ControlEvent
{
    public List<Model.Options> Options;
    /// <summary>
    /// Holds either 2 seconds (everyone still inside is AI) or 0; Do sets it and Act returns it.
    /// </summary>
    private float myAIDelay;

    public override void Do(Control c)
    {
        Logic l = Logic.I;
        Model m = l.State;

        foreach (Player p in m.Players)
        {
            p.SelectedOption = null;
        }

        // Players who have left the dungeon are ignored, so the delay only applies when every
        // player still inside is AI-controlled.
        bool qAllAI = m.Players.All((tp) => { return (!tp.QInside || tp.QAI); });
        myAIDelay = qAllAI ? 2 : 0; //AI players "think" for 2 seconds, else go instantly
        if (qAllAI)
        {
            Logic.I.forceDelayStart();
        }
    }

    public override float Act(bool qUndo = false)
    {
        if (qUndo) return 0;

        Logic l = Logic.I;
        Model m = l.State;
        View v = l.GameView;

        foreach (Player p in m.Players)
        {
            if (!p.QInside) continue;
            //Trim off member options if that option would be unavailable at that hand count
            p.SelectableOptions = new List<Model.Options>(Options.AsEnumerable());
            // Each banker tier needs a minimum number of cards in hand: A needs 4, B needs 8 and C
            // needs 12. For example, InHand 9 keeps A and B but drops C.
            if (p.SelectableOptions.Contains(Model.Options.BANKER_A) && p.InHand < 4)
            {
                p.SelectableOptions.Remove(Model.Options.BANKER_A);
            }
            if (p.SelectableOptions.Contains(Model.Options.BANKER_B) && p.InHand < 8)
            {
                p.SelectableOptions.Remove(Model.Options.BANKER_B);
            }
            if (p.SelectableOptions.Contains(Model.Options.BANKER_C) && p.InHand < 12)
            {
                p.SelectableOptions.Remove(Model.Options.BANKER_C);
            }
            Grid here = p.room().Pos;
            Grid dest = p.room().NextRooms[0].Pos;
            // Angle in degrees from this room to its first next room, used to point the option
            // arrow. A room one cell to the right gives 0 and one cell above gives 90.
            float ang1 = Mathf.Rad2Deg * Mathf.Atan2(dest.Y - here.Y, dest.X - here.X);
            // Sphinx options mean the path forks, so a second angle toward NextRooms[1] is passed
            // for the second branch.
            if (p.SelectableOptions.Any((so) => { return (so == Model.Options.SPHINX_A || so == Model.Options.SPHINX_B); }))
            {
                dest = p.room().NextRooms[1].Pos;
                float ang2 = Mathf.Rad2Deg * Mathf.Atan2(dest.Y - here.Y, dest.X - here.X);
                v.showOptions(p.TablePos, p.SelectableOptions, new float[] { ang1, ang2 });
            }
            else
            {
                v.showOptions(p.TablePos, p.SelectableOptions, new float[] { ang1 });
            }

            if (p.QAI)
            {
                v.changeIcon(p.TablePos, Model.Options.AI_CONTROLLED);
            }
            else
            {
                v.changeIcon(p.TablePos, Model.Options.BLANK);
            }
        }

        return myAIDelay;
    }
}
