using UnityEngine;
using System.Collections.Generic;

public class Model
{
	public static int MAX_PLAYERS = 9;
	
	// Inner Classes
	public enum Options
	{
		/// <summary>
		/// Members without an explicit value follow the previous one. So LEAVE is 9, BANKER_C is 14
		/// and WHITE_CIRCLE is 23. No member has 5-7, 15 or 24-26.
		/// </summary>
		BLANK=0,

		SELECTING = 1, NULL_SELECTION = 2, NON_NULL_SELECTION = 3,
		WATCHFUL = 4,

		STAY = 8,LEAVE,
		SPHINX_A,SPHINX_B,
		BANKER_A,BANKER_B, BANKER_C,
		STAY_FOR_2 = 16,
		BUTTON_A, BUTTON_B,
		CARD_1, CARD_2, CARD_3,
		EAT_MUSHROOM,
		WHITE_CIRCLE,
		PLAY_BACKGROUND = 27,EXIT_OR_CLOSE,
		ADD_PLAYER, REMOVE_PLAYER,
		AI_CONTROLLED
	} // Options

	// Here are campers, players at the camp who have outstanding gems and who aren't participating in a given game
	public Player[] myPotentialPlayers = new Player[MAX_PLAYERS];
	public List<Player> Players;
	public ModelDungeon Dungeon;
	public int SoldLoot;
	public int DungeonId = -1;
	public int UndiscoveredLoot = 3;
	
	public List<Adventures> TheAdventures;

	public Statistics TheStats;

	/// <summary>
	/// Saved as ints by AdventureGenerator, so reordering or inserting members changes what saved
	/// counts refer to.
	/// </summary>
	public enum Adventures
	{
		// Scares
		Banker, Monkey, CashDispensingButton, TwoGemsStayWithPrice,

		// Matches
		LakeCrossingNoChoice, ThreeCardMonte,

		// Mixed
		Sphinx, SphinxA, SphinxB, // Impresses
		Rumor, // Scare

		// Loot
		Mushroom, Poison, TossCatch
	} // Adventures

	/// <summary>
	/// Returns null when no current player sits at that position.
	/// </summary>
	public Player at(int tablePos) { return Players.Find( (Player p) => { return p.TablePos == tablePos; }); }

	// Constructors
	public Model()
	{
		// Every seat gets a player up front. StartGame keeps only those with QPlaying set.
		for(int i = 0; i < MAX_PLAYERS; i++)
		{
			myPotentialPlayers[i] = new Player() { TablePos = i, 
												   QAI = false, 
												   QPlaying = false };
		} // for all players

		TheStats = Statistics.load();
	} // Constructor()
} // Model
