/*
 * Builds the scene objects for one model room. It picks a prefab by room type and places it on a
 * grid at six units per cell. It opens walls toward linked neighbours, adds a gem pile for gem
 * rooms, widens the dungeon bounds and covers the room with a black cube for a moment. Built
 * rooms, walls and gems are kept in three dictionaries keyed by room position, and a position
 * already there is only refreshed.
 */
using UnityEngine;
using System.Linq;

public partial class ViewDungeon
{
    public void buildFromModel(ModelRoom r)
    {
        //Drawn already (a sphinx's twin rooms): only refresh it
        if (myShownRooms.ContainsKey(r.Pos))
        {
            updateRoom(r, Logic.I.NumPlayers);
            return;
        }

        // Each grid cell is six world units wide: a room at (2,-1) is placed at (12,-6,0).
        Vector3 position = 6 * new Vector3(r.Pos.X, r.Pos.Y, 0);

        GameObject prefab;
        // Warning rooms that are not dangerous use the warning prefab, and dangerous ones use the
        // poisoned-spider prefab or the danger prefab. Every type not tested here indexes
        // AdventureRoomPrefab by the adventure's enum value.
        if (r.Type == ModelRoom.RoomType.GEM)
            prefab = GemRoomPrefab;
        else if (r.Type == ModelRoom.RoomType.LOOT)
            prefab = LootRoomPrefab;
        else if (r.Type == ModelRoom.RoomType.WARNING)
            prefab = !r.QDanger ? WarningRoomPrefab : (r.QPoisoned ? AdventurePoisonedSpider : DangerRoomPrefab);
        else
            prefab = AdventureRoomPrefab[(int)r.Adventure];

        GameObject room = Instantiate(prefab, position, Quaternion.identity) as GameObject;
        room.transform.SetParent(this.transform, true);
        myShownRooms.Add(r.Pos, room);
        if (room.GetComponent<ViewRoomLights>() != null)
            room.GetComponent<ViewRoomLights>().setLightPercent(1);

        //Open the sides (0 right, 1 up, 2 left, 3 down) toward the rooms next to it on the path
        bool[] walls = { true, true, true, true };
        foreach (ModelRoom n in r.PrevRooms.Concat(r.NextRooms))
        {
            int dx = n.Pos.X - r.Pos.X, dy = n.Pos.Y - r.Pos.Y;
            // Only neighbours one grid step away open a side, and diagonal or farther links leave
            // the walls shut. For example, a neighbour at dx 0, dy -1 clears index 3 (down).
            if (Mathf.Abs(dx) + Mathf.Abs(dy) == 1)
                walls[dx == 1 ? 0 : dy == 1 ? 1 : dx == -1 ? 2 : 3] = false;
        }
        GameObject wallsObj = Instantiate(WallsPrefab, position, Quaternion.identity) as GameObject;
        wallsObj.transform.SetParent(this.transform, true);
        wallsObj.GetComponent<ViewWalls>().setWalls(walls, walls);
        myShownWalls.Add(r.Pos, wallsObj);

        if (r.Type == ModelRoom.RoomType.GEM)
        {
            GameObject gems = SpawnGem(position, Quaternion.identity, GemNormal, LayerMask.NameToLayer("Default"));
            gems.GetComponent<ViewMasterGem>().setNumberGems(r.Gems);
            myShownGems.Add(r.Pos, gems);
        }

        // The bounds grow over every room built, so they span the whole drawn dungeon.
        myMinBound = Vector3.Min(myMinBound, position);
        myMaxBound = Vector3.Max(myMaxBound, position);

        //Black until revealed
        GameObject cube = Instantiate(RevealCube, position, Quaternion.identity) as GameObject;
        cube.GetComponentInChildren<Renderer>().material.color = mySolidBlack;
        // The cube is destroyed after 1.5 seconds.
        Destroy(cube, 1.5f);

        // This is the same refresh the early return uses, so new and already drawn rooms end in
        // the same state.
        updateRoom(r, Logic.I.NumPlayers);
    }
}
