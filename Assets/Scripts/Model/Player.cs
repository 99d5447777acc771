using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BUtility;

/// <summary>
/// Infomation for a player!
/// </summary>
public class Player
{
    //These are all read at the end of the game to get statistics per-player.  They are only for info tracking or debugging!
    public int CaughtGems; //How many gems has this player caught this game
    public int CaughtCoins;
    public int InHand; //If this player left the dungeon, how many gems did they get?
    public int InChest; //If this player is in the chest, how many gems did they contribute to the total?.  This value is what is added to their InHand if they somehow escape the dungeon by this point.
    public int LootSold; //How much did this player spend to buy loot from the Banker?
    public int DeepestExplored; //How deep did this player go
    public int ScaredCount; //How many times did this player go into a room because they were scared to OPT_OUT?  Note this includes times that they could OPT_OUT from, but didn't because they really didn't want to go there
    public int GemsTaken; //Only gems taken by picking up room loot or from the sphinx riddle, includes taking a share of sun/moon rooms.  Gets added to CaughtGems when leaving standing on loot, meaning that the gems in somebody elses pocket are the ones who get walked off the moon/sun with.

    /// <summary>
    /// Data structure for AI Parameters, filled in randomly
    /// </summary>
    public class AIParameters
    {
        public int PostWarningDelay; //Number of turns the AI waits after a warning before fearing for their life
        public float ChanceToLeaveExtra; //Extra leave chance if the wall/goal/distractions fail
        public float HardEVCutoff; //No more going for you if your EV goes below this
        public int GoodTake; //"Greediness", spaces on cells before we leave no matter what
        public float Attention; //Attention span for distractions, 0.0 to 1.0

    }

    public List<ModelRoom> Visited = new List<ModelRoom>(); //Rooms we have visited
    public ModelRoom room() { return Visited.Last(); } //Room we are currently in
    /// <summary>
    /// Used as the index into per-seat arrays such as SelectedOptions and the view's player tokens.
    /// </summary>
    public int TablePos; // Starts at 0, counts up
    public bool QPlaying = false;
    public bool QAI = false;
    public bool QBusy = false;
    public List<Model.Options> SelectableOptions = new List<Model.Options>();
    public Model.Options? SelectedOption = null;
    public bool QInside; //Determines state of player, outside in hand, inside in vault, or can be dead/not playing
    public int FinalRank = -1; //Their final ranking: 1, 2, 3, 4, etc.
    public float WatchfulTime; //Seconds left at 5x speed of time before watchful disappears
    public int SharePower; //How many thieves are standing on the same loot room as you
    public bool QInMinigame; //Are you currently at the catch minigame
    public AIParameters AI; //AI properties, only set if AI

    /// <summary>
    /// One generator shared by every player, seeded from the clock.
    /// </summary>
    private static System.Random RNG = new System.Random( System.DateTime.Now.Ticks.GetHashCode() );

    /// <summary>
    /// Choose an option for this AI to automatically take
    /// </summary>
    public void think()
    {
        // fill in ai priorities if not set
        if( null == AI )
            AI = new AIParameters()
            {
                PostWarningDelay = RNG.Next( 4 ),
                ChanceToLeaveExtra = 0.16f * (float)RNG.NextDouble(),
                HardEVCutoff = -1.5f + 1.4f * (float)RNG.NextDouble(),
                GoodTake = RNG.Next( Logic.I.NumPlayers, 4 * Logic.I.NumPlayers + 1 ),
                Attention = 0.45f + 0.5f * (float)RNG.NextDouble()
            };
        // drop options the AI never picks
        List<Model.Options> allowedOptions = SelectableOptions.Where( ( so ) => false == BUtility.ListUtil.In( so, Model.Options.WATCHFUL, Model.Options.BLANK ) ).ToList();
        // calculate a few intermediate values
        int burn = -1;
        // burn is the number of rooms entered since the first WARNING room, or -1 without one. The
        // panic check below can never pass at -1, since PostWarningDelay is at least 0.
        int h = Visited.FindIndex( ( r ) => r.Type == ModelRoom.RoomType.WARNING );
        if( h >= 0 )
            burn = Visited.Count - 1 - h;

        // On dungeon 4 this leave chance is cut fiftyfold and the greed limit is quadrupled.
        float rumor = Logic.I.State.Dungeon.LairOdds * 0.5f + AI.ChanceToLeaveExtra;
        int good = AI.GoodTake;
        // spiders are pussies
        if( Logic.I.State.DungeonId == 4 )
        {
            rumor /= 50.0f;
            good *= 4;
        }
        // Decision order: EV cutoff, greed limit, dungeon 4 chest race, rumored depth, panic,
        // three card monte, then a random non-leaving option.
        if( 0 == allowedOptions.Count )
        {
            Debug.Log( "ERROR: The AI at table position " + TablePos + " had no options.  I'm forcing LEAVE and hoping that it works!" );
            SelectedOption = Model.Options.LEAVE;
        }
        else
        { // if one option, don't think, just do it
            if( 1 == allowedOptions.Count )
                SelectedOption = allowedOptions[0];
            else
            { // calculate the l-word!
                if( expectedValue() <= AI.HardEVCutoff )
                    SelectedOption = Model.Options.LEAVE;
                else
                { //I take too much loot
                    if( take() >= good )
                        SelectedOption = Model.Options.LEAVE;
                    else
                    {
                        // spiders specifically killing people because they are greedy
                        bool decided = false;
                        if( Logic.I.State.DungeonId == 4 )
                        {
                            // The largest chest plus one per other inside player. For example, a
                            // top chest of 10 with 3 inside needs 12.
                            int minNeed = Logic.I.State.Players.Max( ( tp ) => tp.InChest ) + Logic.I.State.Players.Count( ( tp ) => tp.QInside ) - 1;
                            if( InHand + InChest + take() > minNeed )
                            {
                                SelectedOption = Model.Options.LEAVE;
                                decided = true;
                            }
                        }
                        if( decided )
                        {
                        }
                        else if( room().Depth >= Logic.I.State.Dungeon.RumorLeave )
                        {
                            // be a pussy, go home early
                            SelectedOption = Model.Options.LEAVE;
                        }
                        else
                        {
                            // scare/panic
                            if( burn >= AI.PostWarningDelay && InHand > 0 && RNG.NextDouble() < rumor )
                                SelectedOption = Model.Options.LEAVE;
                            else
                            {
                                // check card
                                if( SelectableOptions.Contains( Model.Options.CARD_1 ) && Random.value < AI.Attention )
                                {
                                    ViewThreeCardDialog vtcd = Logic.I.GameView.ThreeCardMonteDialog.GetComponent<ViewThreeCardDialog>();
                                    // Prefers the card whose value is 2 and falls back to CARD_1.
                                    if( 2 == vtcd.value( 0 ) )
                                        SelectedOption = Model.Options.CARD_1;
                                    else if( 2 == vtcd.value( 1 ) )
                                        SelectedOption = Model.Options.CARD_2;
                                    else if( 2 == vtcd.value( 2 ) )
                                        SelectedOption = Model.Options.CARD_3;
                                    else
                                        SelectedOption = Model.Options.CARD_1;
                                }
                                else
                                {
                                    // rando
                                    allowedOptions.RemoveAll( ( o ) => o == Model.Options.LEAVE );
                                    // LEAVE is excluded here so a random pick never leaves.
                                    SelectedOption = allowedOptions[RNG.Next( allowedOptions.Count )];
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// EV calculation: ((P(sphinx)(Share of Gems that make it) * Total Gems) / Number of Players ) - P(sphinx) * Gems already have (InHand)
    /// </summary>
    /// <returns>EV</returns>
    public float expectedValue()
    {
        // Example: LairOdds 0.2, GemShare 10, 2 inside, InHand 5 gives 0.8 * 10 / 2 - 0.2 * 5 = 3.
        Model m = Logic.I.State;
        ModelDungeon d = m.Dungeon;
        int players = m.Players.Count( ( p ) => p.QInside );
        // No one inside gives 0 instead of dividing by zero.
        if( 0 == players )
            return 0;
        return ( ( 1.0f - d.LairOdds ) * d.GemShare / players - d.LairOdds * InHand );
    }

    /// <summary>
    /// Calculates how much this player is taking on their path down the dungeon
    /// </summary>
    /// <returns>Sum of gems and loot</returns>
    public float take()
    {
        float acc = 0;
        // Walks back through the first previous room of each room to the start. room() needs at
        // least one visited room, because Last() throws on an empty list.
        for( ModelRoom r = room(); null != r; r = ( r.PrevRooms.Count > 0 ? r.PrevRooms[0] : null ) )
        {
            if( r.Gems > 0 )
                acc += r.Gems;
            if( r.Type == ModelRoom.RoomType.LOOT )
                acc += r.Value;
        }
        // Split by the square root of the number of players inside, so sharing hurts less than an
        // even split. For example, 12 gems with 4 inside gives 6.
        float players = Mathf.Sqrt( Logic.I.State.Players.Count( ( p ) => p.QInside ) );
        return acc / players;
    }
}
