/*
 * A single dungeon room: its grid position, type, contents, and links to the rooms before and
 * after it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModelRoom
{
	public enum RoomType
	{ GEM, LOOT, WARNING, ADVENTURE }

	public Grid Pos = new Grid();
	public int Depth;
	public RoomType Type;
	public int Gems;
	public int Coins;
	public int CardId;
	public int Value;
	public List<ModelRoom> NextRooms = new List<ModelRoom>();
	public List<ModelRoom> PrevRooms = new List<ModelRoom>();
	public int Id; // So Different Rooms Can Have Different Visuals
	public int WarningLevel;

	public bool QDanger;
	public bool QPoisoned;

	public Model.Adventures Adventure;
	public int Part;

	public void setGems(int playerDeck)
	{
		if(playerDeck < 1) playerDeck = 2;
		// A player deck below 1 is treated as 2. With a deck of 4 and CardId 0: (0.290 - 0.048) *
		// 1 * 4 = 0.968, plus 0.5 floors to 1, so Gems = 2. The result is clamped to 1..25.
		Gems = 1 + Mathf.FloorToInt( (playerDeck*((0.290f - 0.012f*playerDeck)*(CardId + 1f))) + 0.5f );
		Gems = Mathf.Clamp(Gems, 1, 25);
	} // setGems()


}
