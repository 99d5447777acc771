/*
 * Runs a catch mini-game inside a player's UI. startGame copies a list of scheduled tossed
 * objects, giving each a gem, coin or web clone under FallingArea. Update counts down each
 * object's delay, moves it by YVel and tests it against the catcher. Touches, or updateAIPosition
 * for an AI player, set the catcher's goal x, and the catcher moves toward it at a capped speed.
 * The game ends when a web is caught or every object is below zero; the list is then cleared and
 * the player's QInMinigame is reset.
 */
using BUtility;
using System;
using System.Collections.Generic;
using TouchScript.Gestures;
using UnityEngine;

public class ViewMiniGameCatch : MonoBehaviour 
{
    /// <summary>
    /// Catcher speed in local units per second, scaled by AI.Attention for AI players.
    /// </summary>
    public float HandSpeed = 768;
    public GameObject FallingArea;

    public GameObject GemPrefab;
    public GameObject CoinPrefab;
    public GameObject WebPrefab;

    public GameObject Catcher;

    public GameObject Instructions;

    /// <summary>
    /// Catcher position after the latest move; Update tests catches before moving the catcher, so
    /// catches use the previous frame's position.
    /// </summary>
    Vector2 myTransientCatcherPosition = new Vector2();

    MetaGesture myPan;
    Vector3 myCatcherGoalPosition;

    Player myPlayer;

    public class TossedObject
    {
        public enum Type{ Gem, Coin, Web };

        public Type What;
        public Vector2 Where;
        public float When;
        public float YVel;
        public GameObject Clone;
        public Transform CloneTransform;
    }

    /// <summary>
    /// Null when no game is running; Update returns early on null, and the list is set back to null
    /// when the game ends.
    /// </summary>
    List<TossedObject> myTossedObjects;

    void Awake()
    {
        myPan = GetComponent<MetaGesture>();
        myPan.TouchBegan += (sender, e) =>
        {
            processTouch(e.Touch.Position);
        };
        myPan.TouchMoved += (sender, e) =>
        {
            processTouch(e.Touch.Position);
        };
        myPan.TouchEnded += (sender, e) =>
        {
            processTouchEnd();
        };
    }

    void processTouch(Vector3 pos)
    {
        // Adding the canvas plane distance as depth puts the world point on the canvas plane; it
        // is then converted into this object's local space, where the catcher lives.
        pos.z += GetComponentInParent<Canvas>().planeDistance;
        pos = Camera.main.ScreenToWorldPoint(pos);
        myCatcherGoalPosition = transform.worldToLocalMatrix.MultiplyPoint(pos);

        Instructions.SetActive(false);
    }

    void processTouchEnd()
    {
        Instructions.SetActive(true);
    }

    public void startGame(List<TossedObject> objs, int difficulty)
    {
        myTossedObjects = new List<TossedObject>();

        for (int i = 0, iend = objs.Count; i < iend; ++i)
        {
            var val = objs[i];

            var t = new TossedObject();
          
            t.What = val.What;
            t.Where = new Vector2(val.Where.x, val.Where.y);
            t.When = val.When;
            t.YVel = val.YVel;

            if (t.What == TossedObject.Type.Gem)
            {
                t.Clone = Instantiate(GemPrefab);
            }
            else if (t.What == TossedObject.Type.Coin)
            {
                t.Clone = Instantiate(CoinPrefab);
            }
            else if (t.What == TossedObject.Type.Web)
            {
                t.Clone = Instantiate(WebPrefab);
            }

            t.Clone.transform.SetParent(FallingArea.transform);
            t.CloneTransform = t.Clone.GetComponent<RectTransform>();
            t.CloneTransform.localScale = Vector3.one;
            t.CloneTransform.localPosition = val.Where;
            t.CloneTransform.localRotation = Quaternion.identity;

            myTossedObjects.Add(t);
        }

        // Looked up by the table position of the enclosing ViewPlayer; Update adds catches to this
        // player's counters.
        myPlayer = Logic.I.State.at(GetComponentInParent<ViewPlayer>().TablePosition);
    }

    void Update()
    {
        if (myTossedObjects == null)
            return;
        
        bool qWebCaught = false;
        
        for (int i = 0; i < myTossedObjects.Count; ++i)
        {
            var val = myTossedObjects[i];

            // A negative y marks an object as finished, caught or fallen out, and it is skipped
            // from then on.
            if (val.Where.y < 0)
                continue;

            val.When -= Time.deltaTime;
            // When is the delay before falling. Once it reaches 0 or less, YVel is added to y
            // every frame, so an object reaches the bottom only if YVel is negative.
            if (val.When <= 0)
            {
                val.Where.y += Time.deltaTime * val.YVel; //Falling down

                float magX = Mathf.Abs(val.Where.x - myTransientCatcherPosition.x);

                // Gems and coins count within 48 units horizontally once y is 24 or less, while
                // webs need 32 and 12. With the catcher at x 10, a gem at x 50 (40 apart) is
                // caught, but a web there is not.
                if (val.What == TossedObject.Type.Gem && magX <= 48 && val.Where.y <= 24)
                {
                    myPlayer.CaughtGems++;
                    DestroyImmediate(val.Clone);
                    // Setting y to -1 retires the object for later frames and for the end check.
                    val.Where.y = -1;
                }
                else if (val.What == TossedObject.Type.Coin && magX <= 48 && val.Where.y <= 24)
                {
                    myPlayer.CaughtCoins++;
                    DestroyImmediate(val.Clone);
                    val.Where.y = -1;
                }
                else if (val.What == TossedObject.Type.Web && magX <= 32 && val.Where.y <= 12)
                {
                    qWebCaught = true;
                }

                // Objects that passed below 0 without being caught are removed here.
                if (val.Where.y < 0)
                {
                    //Clean up what we don't need
                    DestroyImmediate(val.Clone);
                    val.Where.y = -1;
                }
                else
                {
                    val.CloneTransform.localPosition = new Vector3(val.Where.x, val.Where.y, 0);
                }
            }
        }
        
        if (!qWebCaught)
        {
            if (myTossedObjects.TrueForAll(to=>to.Where.y < 0))
            {
                //Everything has fallen out of the world.
                qWebCaught = true;
            }
        }

        //Back to updating the position
        if (myPlayer.QAI)
        {
            updateAIPosition();
        }

        // The goal is clamped to ±96, and the catcher moves at most frameVel per frame. At
        // HandSpeed 768 and 1/60 s that is 12.8 units, and it snaps to the goal when closer than
        // that.
        float goalX = Mathf.Clamp(myCatcherGoalPosition.x, -96f, 96f);
        RectTransform rt = Catcher.GetComponent<RectTransform>();
        float currentVel = goalX - rt.localPosition.x;
        float frameVel = Time.deltaTime * HandSpeed * (myPlayer.QAI ? myPlayer.AI.Attention : 1.0f);
        if (Mathf.Abs(currentVel) < frameVel)
        {            
            myTransientCatcherPosition.Set(goalX, rt.localPosition.y);
        }
        else
        {
            myTransientCatcherPosition.Set(Mathf.Sign(currentVel) * frameVel + rt.localPosition.x, rt.localPosition.y);
        }
        rt.localPosition = myTransientCatcherPosition;

        // Remaining clones are destroyed after a 1-second delay, and clearing the list stops
        // Update until startGame runs again.
        if (qWebCaught)
        {
            myTossedObjects.ForEach(to => 
            {
                if (to.Clone != null)
                    Destroy(to.Clone, 1);
            });

            myTossedObjects = null;
            myPlayer.QInMinigame = false;
        }
    }

    /// <summary>
    /// Steers toward the first object in list order whose delay has run out. It aims under gems and
    /// coins, and 48 units beside a web on the side toward x = 0: a web at -50 gives -2, a web at
    /// 50 gives 2.
    /// </summary>
    void updateAIPosition()
    {
        for (int i = 0; i < myTossedObjects.Count; ++i)
        {
            var val = myTossedObjects[i];

            if (val.Where.y < 0)
                continue;

            if (val.When <= 0)
            {
                if (val.What == TossedObject.Type.Web)
                {
                    //Avoid it
                    if (val.Where.x <= 0)
                    {
                        myCatcherGoalPosition.x = val.Where.x + 48;
                    }
                    else
                    {
                        myCatcherGoalPosition.x = val.Where.x - 48;
                    }
                }
                else
                {
                    //Catch it
                    myCatcherGoalPosition.x = val.Where.x;
                }
                
                //Deal with the first one that has it's time in
                break;
            }
        }
    }
}
