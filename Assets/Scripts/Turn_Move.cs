[System.Serializable]
public partial class Turn_Move : UnityEngine.MonoBehaviour
{
    public bool World;
    public float TurnX, TurnY, TurnZ;
    public float MoveX, MoveY, MoveZ;

    public Turn_Move()
    {
    }

    public void Update()
    {
        if (World == true)
        {
            transform.Rotate(TurnX * UnityEngine.Time.deltaTime, TurnY * UnityEngine.Time.deltaTime, TurnZ * UnityEngine.Time.deltaTime, UnityEngine.Space.World);
            transform.Translate(MoveX * UnityEngine.Time.deltaTime, MoveY * UnityEngine.Time.deltaTime, MoveZ * UnityEngine.Time.deltaTime, UnityEngine.Space.World);
        }
        else
        {
            transform.Rotate(TurnX * UnityEngine.Time.deltaTime, TurnY * UnityEngine.Time.deltaTime, TurnZ * UnityEngine.Time.deltaTime, UnityEngine.Space.Self);
            transform.Translate(MoveX * UnityEngine.Time.deltaTime, MoveY * UnityEngine.Time.deltaTime, MoveZ * UnityEngine.Time.deltaTime, UnityEngine.Space.Self);
        }
    }

    public void Main()
    {
    }
}
