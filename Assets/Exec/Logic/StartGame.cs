using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Analytics;
using UniExtensions;

public class StartGame : ControlEvent
{
	public override void Do(Control c)
	{
		Model m = Logic.I.State;
		
		m.Players = new List<Player>();

		// Players keep table-position order and include only seats marked QPlaying.
		for(int i = 0; i < Model.MAX_PLAYERS; i++)
		{
			if(m.myPotentialPlayers[i].QPlaying)
			{
				m.Players.Add(m.myPotentialPlayers[i]);
			}
		} // for i

		Logic.I.NumPlayers = m.Players.Count;

		Analytics.CustomEvent("NewGame", new Dictionary<string, object> { { "numPlayers", Logic.I.NumPlayers }, { "numAIs", m.Players.Count( tp => tp.QAI) } });

		// Get the ordered list of adventures for this game.
		m.TheAdventures = new List<Model.Adventures>( AdventureGenerator.adventures() );
		// The generator returns adventures grouped by use count, least used first. Shuffling keeps
		// that grouping out of the play order.
		m.TheAdventures.Shuffle();

		// Creates the dungeon, and settings values for player decks, etc.
		Logic.I.addEvent(new BuildDungeon());

		// Reveals the first room
		Logic.I.addEvent(new RevealRooms());
	} // Do()

	public override float Act(bool qUndo = false)
	{
		View v = Logic.I.GameView;

		v.initializePlayerAreas(Logic.I.State);

		v.campPlayers(Logic.I.State);

		return 0;
	} // Act()
}
