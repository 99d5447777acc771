/*
 * Keeps the scene view of the dungeon in step with the room model, mapping each room's Grid
 * position to the room, wall, gem-pile and coin-pile objects made for it. updateRoom refreshes
 * those objects from a ModelRoom. Gems handed out for animation come from a pool filled in Awake.
 * cleanupDungeonView destroys everything tracked and resets the shared state, and swapEntrance
 * calls it once its camera move ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using DG.Tweening;
using UniExtensions;

public partial class ViewDungeon : MonoBehaviour
{
    [Header("Handles")]
    public ViewBatGenerator BatSwarm;
    
    [Header("Prefabs")]
    public GameObject RevealCube;
    public GameObject MasterGem;
    public GameObject[] MasterCoins;
    public GameObject GemRoomPrefab;
    public GameObject LootRoomPrefab;
    public GameObject WarningRoomPrefab;
    public GameObject DangerRoomPrefab;
    public GameObject[] AdventureRoomPrefab;
    public GameObject AdventurePoisonedSpider;
    public GameObject WallsPrefab;

    [Header("Gem Materials")]
    public Material GemNormal, GemUI, GemGlow;

    //Bounds for when we want to zoom into the camera showing the dungeon
    private Vector3 myMinBound = new Vector3(9999.0f, 9999.0f, 0.0f);
    /// <summary>
    /// Both bounds start inverted, the min at +9999 and the max at -9999, and cleanupDungeonView
    /// restores these same starting values.
    /// </summary>
    private Vector3 myMaxBound = new Vector3(-9999.0f, - 9999.0f, 0.0f);
    private Color mySolidBlack = new Color(0, 0, 0, 1);

    //Dictionaries relate the grid to a given room gameobject that is instantiated
    private Dictionary<Grid, GameObject> myShownRooms = new Dictionary<Grid, GameObject>(); 
    private Dictionary<Grid, GameObject> myShownWalls = new Dictionary<Grid, GameObject>();
    private Dictionary<Grid, GameObject> myShownGems = new Dictionary<Grid, GameObject>();
    private Dictionary<Grid, GameObject> myShownCoins = new Dictionary<Grid, GameObject>();

    /// <summary>
    /// Inactive gems waiting for SpawnGem, which pops from the list while DespawnGem pushes back;
    /// Awake fills 25, and 10 more are added whenever it runs empty.
    /// </summary>
    private List<GameObject> MasterGemPool = new List<GameObject>();

    void expandGemPool(int bySize = 25)
    {
        for (int i = 0; i < bySize; ++i)
        {
            var g = Instantiate(MasterGem);
            g.SetActive(false);
            MasterGemPool.Add(g);
        }
    }

    /// <summary>
    /// Position, rotation, scale, material and layer are all reset because a pooled gem keeps
    /// whatever its previous use left on it.
    /// </summary>
    public GameObject SpawnGem(Vector3 position, Quaternion rotation, Material mat, LayerMask layer)
    {
        if (MasterGemPool.Count == 0) expandGemPool(10);
        var g = MasterGemPool.Pop();
        g.SetActive(true);
        g.transform.position = position;
        g.transform.rotation = rotation;
        g.transform.localScale = new Vector3(12f, 8f, 12f);
        g.GetComponentInChildren<MeshRenderer>().material = mat;
        g.SetLayer(layer);        
        return g;
    }

    public void DespawnGem(GameObject gem)
    {
        // Tweens are killed first so none keeps moving the gem once it is back in the pool.
        DOTween.Kill(gem);
        gem.transform.SetParent(null);
        gem.SetLayer(LayerMask.NameToLayer("Default"));
        gem.transform.localScale = new Vector3(12f, 8f, 12f);
        gem.SetActive(false);
        MasterGemPool.Add(gem);
    }

    void Awake()
    {
        expandGemPool();
    }

    public void swapEntrance()
    {
        // The teardown and the camera reset to (6, -8, -50) run only after the 1.5-second rise to
        // y = 12 completes.
        Camera.main.transform.DOMoveY(12, 1.5f).OnComplete(() =>
        {
            cleanupDungeonView();
            Camera.main.transform.position = new Vector3(6, -8, -50);
        }).SetEase(Ease.InQuad);        
    }
    
    /// <summary>
    /// Gem and coin labels take the model counts, and a coin pile is created the first time the
    /// room has coins; gem piles and rooms are only updated if already shown.
    /// </summary>
    public void updateRoom(ModelRoom room, int numPlayers)
    {
        if (myShownGems.ContainsKey(room.Pos))
        {
            GameObject gems = myShownGems[room.Pos];
            gems.GetComponent<ViewMasterGem>().setNumberGems(room.Gems);
        }

        if (myShownCoins.ContainsKey(room.Pos))
        {
            GameObject coins = myShownCoins[room.Pos];
            coins.GetComponent<ViewMasterCoin>().setNumberCoins(room.Coins);
        } 
        else if (room.Coins > 0)
        {
            //No current coin in system, gotta add one
            GameObject coins = Instantiate(MasterCoins[room.Part - 1], 6 * (Vector3.right * room.Pos.X + Vector3.up * room.Pos.Y), Quaternion.identity) as GameObject;
            coins.transform.SetParent(this.transform, true);
            coins.GetComponent<ViewMasterCoin>().setNumberCoins(room.Coins);
            myShownCoins.Add(room.Pos, coins);
        }
        
        if (myShownRooms.ContainsKey(room.Pos))
        {
            GameObject roomObj = myShownRooms[room.Pos];
            if (room.Type == ModelRoom.RoomType.GEM)
            {
                // The divisor is the number of other players, held at least 1: 3 gems with 4
                // players lights 3 / 3 = 1.0, and a single player divides by 1 instead of 0.
                roomObj.GetComponent<ViewRoomLights>().changeLightPercent((float)room.Gems / Mathf.Max(1, numPlayers - 1));
            }
            else if (room.Type == ModelRoom.RoomType.LOOT)
            {
                // Level rises by one per 3 loot sold and caps at 2: SoldLoot 0 to 2 gives 0, 3 to
                // 5 gives 1, 6 or more gives 2.
                int level = Mathf.Min(Mathf.FloorToInt(Logic.I.State.SoldLoot / 3), 2);
                roomObj.GetComponent<ViewRoomLoot>().setLootValue(level, room.Value);
            }
        }
    }

    /// <summary>
    /// Takes a pooled gem, places it on the room's shown pile or at the cell position when there is
    /// none, and clears its label; the pile itself stays, and the gem goes back through DespawnGem.
    /// </summary>
    public GameObject getGem(Grid pos, Material mat, LayerMask layer)
    {
        GameObject gem;

        if (myShownGems.ContainsKey(pos))
        {
            GameObject existingGem = myShownGems[pos];

            gem = SpawnGem(existingGem.transform.position, existingGem.transform.rotation, mat, layer);
            gem.SetActive(true);
        }
        else
        {
            // Cells are 6 world units apart, so pos (2, 3) gives (12, 18, 0).
            Vector3 position = new Vector3(pos.X * 6, pos.Y * 6, 0);

            gem = SpawnGem(position, Quaternion.identity, mat, layer);
            gem.SetActive(true);
        }

        gem.GetComponent<ViewMasterGem>().removeLabel();
        return gem;
    }

    public GameObject getLoot(Grid pos)
    {
        // The indexer throws KeyNotFoundException unless a room is already shown at pos.
        GameObject room = myShownRooms[pos];
        ViewRoomLoot roomLoot = room.GetComponent<ViewRoomLoot>();
        //Create a clone, instead of sending the actual loot off to UI
        return roomLoot.getDeparticledLoot();
    }

    /// <summary>
    /// Coins are not pooled: this clones the room's pile, or MasterCoins[0] at the cell position
    /// when none is shown.
    /// </summary>
    public GameObject getCoin(Grid pos)
    {
        GameObject coin;
        
        if (myShownCoins.ContainsKey(pos))
        {
            GameObject existingCoin = myShownCoins[pos];
            coin = (GameObject)Instantiate(existingCoin, existingCoin.transform.position, existingCoin.transform.rotation);
        }
        else
        {
            Vector3 position = new Vector3(pos.X * 6, pos.Y * 6, 0);

            coin = (GameObject)Instantiate(MasterCoins[0], position, Quaternion.identity);
            coin.transform.SetParent(this.transform);
        }

        // The copied pile may have been deactivated when its count reached 0, and Instantiate
        // copies that inactive state.
        coin.SetActive(true);
        coin.GetComponent<ViewMasterCoin>().removeLabel();
        return coin;
    }
    
    /// <summary>
    /// Builds each unshown room in dungeon order, first giving LOOT rooms the current loot value
    /// and GEM rooms their gems for the player count. It stops after the first unshown WARNING room
    /// with QDanger set and QPoisoned clear, leaving later rooms hidden.
    /// </summary>
    public void revealRemainingRooms()
    {
        foreach (var room in Logic.I.State.Dungeon.Rooms)
        {
            if (!myShownRooms.Keys.Any(g => g == room.Pos))
            {
                if (room.Type == ModelRoom.RoomType.LOOT)
                {
                    room.Value = Logic.I.currentLootValue();
                }
                else if (room.Type == ModelRoom.RoomType.GEM)
                {
                    room.setGems(Logic.I.NumPlayers);
                }

                buildFromModel(room);

                if (room.Type == ModelRoom.RoomType.WARNING && room.QDanger && !room.QPoisoned)
                    break;
            }
        }
    }
        
    /// <summary>
    /// Destroys every tracked object, then starts fresh dictionaries and resets the zoom bounds so
    /// the next dungeon view starts empty.
    /// </summary>
    public void cleanupDungeonView()
    {
        //Get rid of ALL the previous rooms.
        foreach (GameObject previousRoom in myShownRooms.Values)
        {
            Destroy(previousRoom);
        }
        foreach (GameObject previousWall in myShownWalls.Values)
        {
            Destroy(previousWall);
        }
        foreach (GameObject previousGem in myShownGems.Values)
        {
            Destroy(previousGem);
        }
        foreach (GameObject previousCoins in myShownCoins.Values)
        {
            Destroy(previousCoins);
        }
        
        //Let's make some new dictionaries!        
        myShownRooms = new Dictionary<Grid, GameObject>();
        myShownWalls = new Dictionary<Grid, GameObject>();
        myShownGems = new Dictionary<Grid, GameObject>();
        myShownCoins = new Dictionary<Grid, GameObject>();

        myMinBound = new Vector3(9999.0f, 9999.0f, 0.0f);
        myMaxBound = new Vector3(-9999.0f, -9999.0f, 0.0f);
    }
}
