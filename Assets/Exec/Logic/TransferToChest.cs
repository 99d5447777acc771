/*
 * Moves each leaving player's in-hand gems into their chest. Do first adds the in-hand totals to
 * the looted-gems statistic. The state is changed at once only while events are being reprocessed;
 * otherwise Act starts one coroutine per player that moves a gem every 0.02 seconds and updates
 * the view.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

public class TransferToChest : ControlEvent
{
	public List<int> LeavingPlayers;
	public int Cap;



	public override void Do (Control c)
	{
		Model m = Logic.I.State;
		// Do the stats for all these guys
		foreach(int tablePos in LeavingPlayers)
		{
			// This runs before any transfer, so it reads InHand while that value still holds the
			// gems.
			Logic.I.State.TheStats.GemsLooted += Logic.I.State.at(tablePos).InHand;
		} // foreach

		if(c.QReprocessingEvents)
		{
			foreach(int tablePos in LeavingPlayers)
			{
				Player p = m.at(tablePos);
				p.InChest += p.InHand;
				p.InHand = 0;
			}
		} // if reprocessing
	} // Do()

	/// <summary>
	/// One shared WaitForSeconds is reused by every coroutine step.
	/// </summary>
	static WaitForSeconds myDelay = new WaitForSeconds(0.02f);
	public override float Act (bool qUndo = false)
	{
		View v = Logic.I.GameView;

		// Move to the chest

		foreach(int tablePos in LeavingPlayers)
		{
			Player p = Logic.I.State.at(tablePos);
			ViewPlayer pa = v.PlayerAreas[tablePos];
			v.StartCoroutine( rapidTransfer(p, pa) );
		}

		// Returns 0, so the caller does not wait for the coroutines to finish.
		return 0;
	} // Act()


	private IEnumerator rapidTransfer(Player p, ViewPlayer pa)
	{
		while(p.InHand > 0)
		{
			p.InHand--;
			p.InChest++;
			pa.setInHand(p.InHand);
			pa.setInChest(p.InChest);
			yield return myDelay;
		}
	} // rapidTransfer
}
