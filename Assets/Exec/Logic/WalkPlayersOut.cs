using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class WalkPlayersOut : ControlEvent
{
	public static float WALK_OUT_TIME = 3.5f;

	public List<int> LeavingPlayers;
	public override void Do (Control c)
	{
		Model m = Logic.I.State;

		// Adjust Bravery
		if(LeavingPlayers.Count < Mathf.CeilToInt( Logic.I.NumPlayers/3f ))
		{
			m.Dungeon.Bravery--;
		} // if a percentage

		List<Grid> gems = new List<Grid>(),
				   loots = new List<Grid>();
		Dictionary<Grid, int> coins = new Dictionary<Grid, int>();

		// Find all the GEMS among the ModelRooms that the players have visited so far
		List<ModelRoom> open = new List<ModelRoom>(),
						next;
		open.AddRange( m.Dungeon.CurrRooms );
		// Walks back from the current rooms through PrevRooms one layer at a time. Duplicates are
		// only removed within a single layer.
		while(open.Count > 0)
		{
			next = new List<ModelRoom>();
			foreach(ModelRoom r in open)
			{
				// Sphinx rooms pay out coins, and their gems are not gathered.
				if(r.Type == ModelRoom.RoomType.ADVENTURE && (r.Adventure == Model.Adventures.SphinxA || 
				                                              r.Adventure == Model.Adventures.SphinxB))
				{
					coins.Add(r.Pos, r.Coins);
				}
				else // not a quick transfer
				{
					for(int i = 0; i < r.Gems; i++)
					{ gems.Add(r.Pos); }
				} // if not a slot adventure

				if(r.Type == ModelRoom.RoomType.LOOT && r.Value > 0)
				{
					loots.Add(r.Pos);
				} // if loot

				foreach(ModelRoom pr in r.PrevRooms)
				{
					if(!next.Any( (tr) => { return tr.Pos == pr.Pos; } ))
					{ next.Add(pr); }
				} // foreach prevroom
			} // foreach open rooms

			open = next;
		} // while looking up the chain

		// Divide up gems equally

		int gemShare = gems.Count / LeavingPlayers.Count;
		int lootShare = loots.Count / LeavingPlayers.Count;

		// Process Transfer First, then delay, then to each one's chest
		Logic.I.addEvent( new TransferToChest() { LeavingPlayers = LeavingPlayers }, true );

		Logic.I.addEvent( new EDelay(WALK_OUT_TIME), true );

		// Transfer the animation and state change to player's chests

		DungeonPlayerTransfer dpt = new DungeonPlayerTransfer() { Duration = WALK_OUT_TIME - 1.6f};
		dpt.GemLocations = gems;
		dpt.LootLocations = loots;
		LeavingPlayers.ForEach( p => { dpt.GemShare.Add( p, gemShare ); dpt.LootShare.Add( p, lootShare ); });

		// Do the coins now
		foreach( KeyValuePair<Grid, int> kvp in coins)
		{
			Grid where = kvp.Key;
			int val = kvp.Value;

			// Coins are split only among leavers who visited that room, by integer division, so
			// any remainder stays in the room.
			int[] whoLeft = LeavingPlayers.Where( (lp) => 
			                                     { return m.at(lp).Visited.Any( (mr) => { return mr.Pos == where; } ); }
			                                     ).ToArray();

			if(whoLeft.Length == 0) continue; // no one went through this room

			int share = val / whoLeft.Length;
			dpt.quickCoins(share, where, whoLeft);

		} // foreach

		Logic.I.addEvent(dpt, true);
	}



	public override float Act(bool qUndo = false)
	{
		View v = Logic.I.GameView;

		foreach(int p in LeavingPlayers)
		{
			v.retreat( p, WALK_OUT_TIME );
		}

		return 0;
	}
}
