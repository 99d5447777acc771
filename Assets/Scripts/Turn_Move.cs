using UnityEngine;

public class Turn_Move : MonoBehaviour
{
    /// <summary>
    /// When true, turns and moves use world axes instead of the object's own axes.
    /// </summary>
    public bool World;
    public float TurnX, TurnY, TurnZ;
    public float MoveX, MoveY, MoveZ;

    /// <summary>
    /// Each value is a per-second rate scaled by frame time: TurnY 90 at a 0.02 second frame turns
    /// 1.8 degrees.
    /// </summary>
    public void Update()
    {
        if (World)
        {
            transform.Rotate(TurnX * Time.deltaTime, TurnY * Time.deltaTime, TurnZ * Time.deltaTime, Space.World);
            transform.Translate(MoveX * Time.deltaTime, MoveY * Time.deltaTime, MoveZ * Time.deltaTime, Space.World);
        }
        else
        {
            // Rotating first makes this frame's local move follow the new facing.
            transform.Rotate(TurnX * Time.deltaTime, TurnY * Time.deltaTime, TurnZ * Time.deltaTime, Space.Self);
            transform.Translate(MoveX * Time.deltaTime, MoveY * Time.deltaTime, MoveZ * Time.deltaTime, Space.Self);
        }
    }
}
