using UnityEngine;

/**
 * Changing stats of the player in terms of score or Spent Ignot
 */
public class ModifyPlayer : ControlEvent
{
    public int TablePos;
    public int DeltaInHand;
    public int DeltaInChest;
    public int DeltaLootSold;

    public override void Do(Control c)
    {
        Player p = Logic.I.State.at(TablePos);
        // Deltas may be negative; zero leaves a field untouched.
        p.InHand += DeltaInHand;
        p.InChest += DeltaInChest;
        p.LootSold += DeltaLootSold;
    }

    public override float Act(bool qUndo = false)
    {
        // Only redraws; the model changed in Do.
        Logic.I.GameView.updatePlayerArea(TablePos);
        return 0f;
    }
}
