/// <summary>
/// One step of the game: Do changes the model, Act shows it.
/// </summary>
public abstract class ControlEvent
{
    // Changes the model; may add further events.
    public abstract void Do(Control c);

    // Shows the change; returns the seconds to wait before the next event.
    public abstract float Act(bool qUndo = false);
}
