/// <summary>
/// Changes no state. Act returns Seconds, or 0 when undoing, so the queue pauses for that long.
/// </summary>
public class EDelay : ControlEvent
{
    public float Seconds;

    public EDelay(float seconds)
    {
        Seconds = seconds;
    }

    public override void Do(Control c)
    {
    }

    public override float Act(bool qUndo = false)
    {
        return qUndo ? 0 : Seconds;
    }
}
