/*
 * Seeds both random generators with the same value and creates a fresh Model.
 */
using UnityEngine;

public class InitializeLogic : ControlEvent
{
    public int? Seed;

    public override void Do(Control c)
    {
        if (!Seed.HasValue) {
            // A seed taken from the clock is stored back, so running Do again reuses it.
            Seed = System.DateTime.Now.Ticks.GetHashCode();
        }

        Random.seed = Seed.Value;
        UniExtensions.Rnd.rnd = new System.Random(Seed.Value);

        Logic.I.State = new Model();
    }

    public override float Act(bool qUndo = false)
    {
        return 0f;
    }
}
