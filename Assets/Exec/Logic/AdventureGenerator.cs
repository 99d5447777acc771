/*
 * Tracks how often each two-person adventure has been used, keeps the counts in PlayerPrefs, and
 * hands out the five least-used ones for a new game. A static dictionary of use counts is filled
 * lazily on the first adventures() call, either from saved parallel arrays or with fresh zeros.
 * useAdventure raises a count, then commit rebases all counts so the lowest is zero and writes
 * them back.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UniExtensions;

public class AdventureGenerator
{
#region GENERATION_CODE
	/// <summary>
	/// Set only when a saved version number is read, so it gates the lazy load in adventures().
	/// </summary>
	static int? myVersion = null;
	static Dictionary<Model.Adventures, int> myPotentialAdventures;

	/// <summary>
	/// ADVENTURES and USES hold parallel int arrays that are paired by index.
	/// </summary>
	static string KEY_VERSION = "VERSION", KEY_ADVENTURES = "ADVENTURES", KEY_USES = "USES";

	public static Model.Adventures[] adventures()
	{
		// Initialize
		if(myVersion == null) { load(); }
		
		List<Model.Adventures> adventures = new List<Model.Adventures>();
		int minUses = myPotentialAdventures.Values.Min(), maxUses = myPotentialAdventures.Values.Max();
		// Walks the use counts upward from the lowest and stops once five are picked. With Banker
		// 0, Monkey 0, Rumor 1 and the rest 2, it takes both zeros in random order, then Rumor,
		// then two random adventures from the 2s.
		for(int uses = minUses; uses <= maxUses && adventures.Count < 5; uses++)
		{
			List<KeyValuePair<Model.Adventures, int>> potentials = myPotentialAdventures.Where((pa) => { return pa.Value == uses; }).ToList();
			potentials.Shuffle(); // Randomize, since dictionary has sorting order.

			// Pull off up to 5
			for(int i = 0; i < potentials.Count && adventures.Count < 5; i++)
			{ adventures.Add( potentials[i].Key ); }
		} // for uses

		// Reads indexes 0 to 4, so the dictionary must hold at least five adventures.
		Debug.Log("Story = " + adventures[0] + ", " + adventures[1] + ", " + adventures[2] + ", " + adventures[3] + ", " + adventures[4]);

		return adventures.ToArray(); // Array is significantly faster than list for copying.
	} // Adventures

	public static void useAdventure(Model.Adventures adventure)
	{
		Debug.Log("ADVENTURE GEN - useAdventure( " + adventure + " ).");
		// The indexer throws KeyNotFoundException for an adventure that initialize never added,
		// such as SphinxA.
		myPotentialAdventures[adventure]++;
		commit();
	} // useAdventure

	static void load()
	{
		Debug.Log("ADVENTURE GEN - load().");
		if(!PlayerPrefs.HasKey(KEY_VERSION))
		{ initialize(); return; }

		myVersion = PlayerPrefs.GetInt(KEY_VERSION);

		// In this case, scrap the data :/
		if(myVersion < 3) // i.e., this is an older game version
		{ initialize(); return; }
		
		// Otherwise, start loading
		Model.Adventures[] adventures = PlayerPrefsX.GetIntArray(KEY_ADVENTURES).Cast<Model.Adventures>().ToArray();
		int[] uses = PlayerPrefsX.GetIntArray(KEY_USES);
		myPotentialAdventures = new Dictionary<Model.Adventures, int>();
		// Pairs the two arrays by position, which depends on commit writing them in matching
		// order.
		for(int i = 0; i < adventures.Length; i++)
		{ myPotentialAdventures.Add(adventures[i], uses[i]); }
	} // load

	public static void resetAdventureGenerator()
	{ initialize(); }

	static void initialize()
	{
		Debug.Log("ADVENTURE GEN - initialize().");
		// Load in all 2-persons
		myPotentialAdventures = new Dictionary<Model.Adventures, int>();
		// Only these ten adventures can be picked by adventures(), and each starts with zero uses.
		myPotentialAdventures.Add(Model.Adventures.Banker, 0);
		myPotentialAdventures.Add(Model.Adventures.CashDispensingButton, 0);
		myPotentialAdventures.Add(Model.Adventures.Monkey, 0);
		myPotentialAdventures.Add(Model.Adventures.Rumor, 0);
		myPotentialAdventures.Add(Model.Adventures.Sphinx, 0);
		myPotentialAdventures.Add(Model.Adventures.ThreeCardMonte, 0);
		myPotentialAdventures.Add(Model.Adventures.TwoGemsStayWithPrice, 0);
		myPotentialAdventures.Add(Model.Adventures.Mushroom, 0);
		myPotentialAdventures.Add(Model.Adventures.Poison, 0);
		myPotentialAdventures.Add(Model.Adventures.TossCatch, 0);
		commit();
	} // initialize()

	static void commit()
	{
		Debug.Log("ADVENTURE GEN - commit().");
		// Subtracting the minimum keeps only the relative counts, which is all that adventures()
		// uses: {2,3,5} becomes {0,1,3}.
		int min = myPotentialAdventures.Values.Min();
		// Keys are copied first because writing values while enumerating the live key collection
		// could invalidate the enumerator.
		foreach(Model.Adventures adv in myPotentialAdventures.Keys.ToArray())
		{ myPotentialAdventures[adv] -= min; }

		Debug.Log("ADVENTURE GEN - min = " + min + ".");

		PlayerPrefs.SetInt(KEY_VERSION, 3);
		// A Dictionary enumerates Keys and Values in the same order, so the two saved arrays line
		// up.
		PlayerPrefsX.SetIntArray(KEY_ADVENTURES, myPotentialAdventures.Keys.Cast<int>().ToArray());
		PlayerPrefsX.SetIntArray(KEY_USES, myPotentialAdventures.Values.ToArray());
		PlayerPrefs.Save();
	} // commit
#endregion
}
