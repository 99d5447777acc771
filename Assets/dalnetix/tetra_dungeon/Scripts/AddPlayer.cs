/*
 * Records whether one table seat is playing and whether it is AI-controlled, and clears its busy
 * flag. It then enables the main-menu play button only when no seat is busy and at least one seat
 * is playing.
 */
using System.Linq;
using UnityEngine;

public class AddPlayer : ControlEvent
{
    public int TablePos;
    public bool QAdd;
    public bool QAI;

    public override void Do(Control c)
    {
        Model m = Logic.I.State;
        m.myPotentialPlayers[TablePos].QPlaying = QAdd;
        m.myPotentialPlayers[TablePos].QAI = this.QAI;
        m.myPotentialPlayers[TablePos].QBusy = false;
    }

    public override float Act(bool qUndo = false)
    {
        if (qUndo) return 0;

        Logic l = Logic.I;
        Model m = l.State;
        ViewMainMenu vmm = l.MainMenuView;

        vmm.PlayButton.setActive(m.myPotentialPlayers.All((pp) => { return !pp.QBusy; }) && m.myPotentialPlayers.Any((pp) => { return pp.QPlaying; }));
        return 0;
    }
}
