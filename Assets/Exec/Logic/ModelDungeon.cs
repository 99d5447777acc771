/*
 * Holds every room of a dungeon along with run-wide values. Position lookups scan Rooms in order,
 * and roomAt returns null when no room sits at that position.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ModelDungeon
{
	public List<ModelRoom> Rooms = new List<ModelRoom>();
	public List<ModelRoom> CurrRooms = new List<ModelRoom>(); // Reevaluated each time any player enters a new room
	public int UndiscoveredLoot;
	public int Bravery;
	public float GemShare;
	public float LairOdds;

	[System.NonSerialized] // Don't serialize
	public int[] TransientPayouts;
	/// <summary>
	/// RumorLeave starts at int.MaxValue. Serializers that honour NonSerialized skip it and
	/// TransientPayouts.
	/// </summary>
	[System.NonSerialized]
	public int RumorLeave = int.MaxValue;

	public bool qRoom(int x, int y) { return Rooms.Any((r) => {return r.Pos.X == x && r.Pos.Y == y;}); }
	public ModelRoom roomAt(int x, int y) { return Rooms.Find( (r) => {return r.Pos.X == x && r.Pos.Y == y;} ); }
	public ModelRoom roomAt(Grid xy) { return roomAt(xy.X,xy.Y); }
}
