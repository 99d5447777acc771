/*
 * Holds lifetime game totals and persists them in PlayerPrefs, one key per public field, named
 * exactly as the field. reset, load and save walk the public fields by reflection and handle only
 * int and float fields, so a new stat of either type is stored with no other change. Renaming a
 * field makes load read a key that was never written, which PlayerPrefs returns as zero. toText
 * turns a snapshot into labelled rich-text lines, either as absolute totals or, given an older
 * snapshot, as signed changes since it, and leaves out every value that is zero.
 */
using UnityEngine;

public class Statistics
{
    public int GamesPlayed;
    public int NumberOfPlayers;
    public int GemsLooted;
    public int GoldBarsLooted;
    public int GoldBarSellValues; //When it was placed, how much was in each chest?  We store this because the value of the bars could go down, and this count it would too.
    public int SphinxCoinsLooted;
    public int PeopleWhoLeftAlone;
    public int BankersProfit;
    public int CarnieTake;
    public int MonkeyLoot;
    public int SunPeople;
    public int MoonPeople;
    public int LavaLakesCrossed;
    public int SpiderLairReports;
    public int MushroomsEaten;
    public int SpidersKilled;
    /// <summary>
    /// Depth is kept zero-based; toText adds one in absolute mode, so a stored 2 reads as 3.
    /// </summary>
    public int MinDepth;
    public int MaxDepth;
    public int SpiderLairsDiscovered;
    public int SpiderStolen;
    public int GamesWithAI;
    public int GamesWonByAI;
    public int MaxScore;
    /// <summary>
    /// The only float stat, so it goes through the float branches of reset, load and save and is
    /// printed with two decimals.
    /// </summary>
    public float AvgScore;
    public int MinScore;

    /// <summary>
    /// Leaves every field at zero; load relies on this for any field it does not fill.
    /// </summary>
    public Statistics()
    {
    }

    /// <summary>
    /// Writes zero under each int and float field's key rather than deleting the keys; since a
    /// missing key also loads as zero, the next load gives an all-zero object either way.
    /// </summary>
    public static void reset() //Reset the stats!  Just removes everything!
    {
        // GetFields returns public fields only, so a private field would be neither reset, loaded
        // nor saved.
        foreach (System.Reflection.FieldInfo field in typeof(Statistics).GetFields())
        {
            if (field.FieldType == typeof(int))
            {
                PlayerPrefs.SetInt(field.Name, 0);
            }
            else if (field.FieldType == typeof(float))
            {
                PlayerPrefs.SetFloat(field.Name, 0);
            }
        }
        // Flushes the changed prefs to disk at once.
        PlayerPrefs.Save();
    }

    public static Statistics load()
    { //Returns the player's saved statistics (from PlayerPrefs)
        // Keys never written read as zero, so on a first run load yields all-zero totals.
        Statistics stats = new Statistics();
        // Each value is boxed back into its field through SetValue; a field of any other type
        // keeps its default.
        foreach (System.Reflection.FieldInfo field in stats.GetType().GetFields())
        {
            if (field.FieldType == typeof(int))
            {
                field.SetValue(stats, PlayerPrefs.GetInt(field.Name));
            }
            else if (field.FieldType == typeof(float))
            {
                field.SetValue(stats, PlayerPrefs.GetFloat(field.Name));
            }
        }
        return stats;
    }

    public void save()
    { //Saves this statistics object locally (in PlayerPrefs)
        foreach (System.Reflection.FieldInfo field in this.GetType().GetFields())
        {
            if (field.FieldType == typeof(int))
            {
                // Each helper looks the field up again by name; calling it only from the matching
                // type branch keeps its unboxing cast to int or float from failing.
                saveI(field.Name);
            }
            else if (field.FieldType == typeof(float))
            {
                saveF(field.Name);
            }
        }
        // Writes the new values out immediately, as reset does.
        PlayerPrefs.Save();
    }

    private void saveI(string name)
    { //Helper functions to save stats as an int or a float respectively
        // The cast unboxes the value returned by reflection and would throw if the named field
        // held another type.
        int val = (int)this.GetType().GetField(name).GetValue(this);
        PlayerPrefs.SetInt(name, val);
    }

    private void saveF(string name)
    {
        float val = (float)this.GetType().GetField(name).GetValue(this);
        PlayerPrefs.SetFloat(name, val);
    }

    /// <summary>
    /// With old null, each nonzero field is printed as it is; otherwise a diff object holding this
    /// minus old is built and each nonzero difference is printed with a sign. Labels map one to one
    /// to fields, except GoldBarSellValues, which is shown on the gold bar line.
    /// </summary>
    public string toText(Statistics old = null)
    { //Prepares a pretty text block for this statistics, makes it if we are diffing this statistic with an old set as well
        string s = string.Empty;
        // Wraps a number in a Unity rich-text size tag. In diff mode it adds an explicit sign and
        // prints the magnitude, so 5 becomes +5 and -3 becomes -3. Mathf.Sign counts zero as
        // positive, so a zero would print as +0; that can only happen for the sell value on the
        // gold bar line, because every other caller skips zero.
        System.Func<int, string> sizeN = (int val) => { //If we are displaying a new value (to compare to an old value), show its sign
            if (old != null)
                return "<size=24>" + (Mathf.Sign(val) >= 0.0f ? "+" : "-") + Mathf.Abs(val) + "</size>";
            return "<size=24>" + val + "</size>";
        };
        // Same as sizeN for floats, fixed to two decimals, so a change of 1.5 prints as +1.50.
        System.Func<float, string> sizeF = (float val) => { //If we are displaying a new value (to compare to an old value), show its sign
            if (old != null)
                return "<size=24>" + (Mathf.Sign(val) >= 0.0f ? "+" : "-") + Mathf.Abs(val).ToString("F2") + "</size>";
            return "<size=24>" + val.ToString("F2") + "</size>";
        };

        //Essentially we are just displaying all fields as a wall of text, except the ones that are zeroes.  For fields
        //that are not zeroes, we include a label that tells the user what the field means.
        bool known;
        // known records whether the current group printed any line, so a blank separator line is
        // added only after groups that are not empty, and it is cleared again for the next group.
        if (old == null)
        {
            known = false;
            if (GamesPlayed != 0)
            {
                s += "Games Played: " + sizeN(GamesPlayed);
                s += "\n";
                known = true;
            }
            if (NumberOfPlayers != 0)
            {
                s += "Number of Players: " + sizeN(NumberOfPlayers);
                s += "\n";
                known = true;
            }
            if (known)
            {
                s += "\n";
                known = false;
            }
            if (GemsLooted != 0)
            {
                s += "Gems Looted: " + sizeN(GemsLooted);
                s += "\n";
                known = true;
            }
            if (GoldBarsLooted != 0)
            {
                // GoldBarSellValues has no line of its own; its total appears only beside a
                // nonzero bar count, even when the sell value itself is zero.
                s += "Gold Bars Looted: " + sizeN(GoldBarsLooted) + ", sold for $" + sizeN(GoldBarSellValues);
                s += "\n";
                known = true;
            }
            if (SphinxCoinsLooted != 0)
            {
                s += "Sphinx Coins Looted: " + sizeN(SphinxCoinsLooted);
                s += "\n";
                known = true;
            }
            if (PeopleWhoLeftAlone != 0)
            {
                s += "Lone Leavers: " + sizeN(PeopleWhoLeftAlone);
                s += "\n";
                known = true;
            }
            if (known)
            {
                s += "\n";
                known = false;
            }
            if (BankersProfit != 0)
            {
                s += "Banker's Profit: " + sizeN(BankersProfit);
                s += "\n";
                known = true;
            }
            if (CarnieTake != 0)
            {
                s += "Losses to 3 Card Monte: " + sizeN(CarnieTake);
                s += "\n";
                known = true;
            }
            if (MonkeyLoot != 0)
            {
                s += "Gems Looted by the Monkey: " + sizeN(MonkeyLoot);
                s += "\n";
                known = true;
            }
            if (SunPeople != 0)
            {
                s += "People Who Stood on the Sun: " + sizeN(SunPeople);
                s += "\n";
                known = true;
            }
            if (MoonPeople != 0)
            {
                s += "People Who Stood on the Moon: " + sizeN(MoonPeople);
                s += "\n";
                known = true;
            }
            if (LavaLakesCrossed != 0)
            {
                s += "Lava Lakes Crossed: " + sizeN(LavaLakesCrossed);
                s += "\n";
                known = true;
            }
            if (SpiderLairReports != 0)
            {
                s += "Spider Lair Reports Received: " + sizeN(SpiderLairReports);
                s += "\n";
                known = true;
            }
            if (MushroomsEaten != 0)
            {
                s += "Mushrooms Eaten: " + sizeN(MushroomsEaten);
                s += "\n";
                known = true;
            }
            if (SpidersKilled != 0)
            {
                s += "Spiders Killed: " + sizeN(SpidersKilled);
                s += "\n";
                known = true;
            }
            if (known)
            {
                s += "\n";
                known = false;
            }
            // A stored MinDepth of 0 would read as depth 1, but like every other zero field it is
            // skipped.
            if (MinDepth != 0)
            {
                s += "Min Depth Explored: " + sizeN(MinDepth + 1);
                s += "\n";
                known = true;
            }
            if (MaxDepth != 0)
            {
                s += "Furthest Depth Explored: " + sizeN(MaxDepth + 1);
                s += "\n";
                known = true;
            }
            if (SpiderLairsDiscovered != 0)
            {
                s += "Spider Lairs Discovered: " + sizeN(SpiderLairsDiscovered);
                s += "\n";
                known = true;
            }
            if (SpiderStolen != 0)
            {
                s += "Gems Stolen by the Spider: " + sizeN(SpiderStolen);
                s += "\n";
                known = true;
            }
            if (known)
            {
                s += "\n";
                known = false;
            }
            if (GamesWithAI != 0)
            {
                s += "Games with AIs: " + sizeN(GamesWithAI);
                s += "\n";
                known = true;
            }
            if (GamesWonByAI != 0)
            {
                s += "Games won by AIs: " + sizeN(GamesWonByAI);
                s += "\n";
                known = true;
            }
            if (known)
            {
                s += "\n";
                known = false;
            }
            if (MaxScore != 0)
            {
                s += "Highest Winning Score: " + sizeN(MaxScore);
                s += "\n";
                known = true;
            }
            // The float average is compared with Mathf.Approximately instead of != so that tiny
            // rounding leftovers count as zero and are not printed as 0.00.
            if (!Mathf.Approximately(AvgScore, 0))
            {
                s += "Average Winning Score: " + sizeF(AvgScore);
                s += "\n";
                known = true;
            }
            // The last line gets no trailing newline; if MinScore is zero, the text ends with the
            // newline of the last line that was printed.
            if (MinScore != 0)
            {
                s += "Lowest Winning Score: " + sizeN(MinScore);
                known = true;
            }

        }
        else
        { //We are diffing with an old set of statistics
            // Grouping in this branch works as in the absolute branch, restarting from no printed
            // lines.
            known = false;
            // Used only to hold the differences; every field is assigned below, so its zero
            // defaults never show.
            Statistics diff = new Statistics(); //The difference between this and the old set
            // Each difference is new minus old; for example, 12 games now and 9 before gives 3,
            // printed as +3. Min and max fields are differenced the same way, so a lower new
            // MinScore shows as a negative change.
            diff.GamesPlayed = (-old.GamesPlayed + GamesPlayed);
            diff.NumberOfPlayers = (-old.NumberOfPlayers + NumberOfPlayers);
            diff.GemsLooted = (-old.GemsLooted + GemsLooted);
            diff.GoldBarsLooted = (-old.GoldBarsLooted + GoldBarsLooted);
            diff.GoldBarSellValues = (-old.GoldBarSellValues + GoldBarSellValues);
            diff.SphinxCoinsLooted = (-old.SphinxCoinsLooted + SphinxCoinsLooted);
            diff.PeopleWhoLeftAlone = (-old.PeopleWhoLeftAlone + PeopleWhoLeftAlone);
            diff.BankersProfit = (-old.BankersProfit + BankersProfit);
            diff.CarnieTake = (-old.CarnieTake + CarnieTake);
            diff.MonkeyLoot = (-old.MonkeyLoot + MonkeyLoot);
            diff.SunPeople = (-old.SunPeople + SunPeople);
            diff.MoonPeople = (-old.MoonPeople + MoonPeople);
            diff.LavaLakesCrossed = (-old.LavaLakesCrossed + LavaLakesCrossed);
            diff.SpiderLairReports = (-old.SpiderLairReports + SpiderLairReports);
            diff.MushroomsEaten = (-old.MushroomsEaten + MushroomsEaten);
            diff.SpidersKilled = (-old.SpidersKilled + SpidersKilled);
            // Depth differences are shown later without the +1 used in absolute mode, because the
            // offset cancels out when one depth is subtracted from the other.
            diff.MinDepth = (-old.MinDepth + MinDepth);
            diff.MaxDepth = (-old.MaxDepth + MaxDepth);
            diff.SpiderLairsDiscovered = (-old.SpiderLairsDiscovered + SpiderLairsDiscovered);
            diff.SpiderStolen = (-old.SpiderStolen + SpiderStolen);
            diff.GamesWithAI = (-old.GamesWithAI + GamesWithAI);
            diff.GamesWonByAI = (-old.GamesWonByAI + GamesWonByAI);
            diff.MaxScore = (-old.MaxScore + MaxScore);
            // Subtracting two floats can leave a tiny residue even when the average is unchanged;
            // the Approximately check below keeps that residue from being printed.
            diff.AvgScore = (-old.AvgScore + AvgScore);
            diff.MinScore = (-old.MinScore + MinScore);
            // From here the layout mirrors the absolute branch field for field, reading from diff
            // instead of from this object.
            if (diff.GamesPlayed != 0)
            {
                s += "Games Played: " + sizeN(diff.GamesPlayed);
                s += "\n";
                known = true;
            }
            if (diff.NumberOfPlayers != 0)
            {
                s += "Number of Players: " + sizeN(diff.NumberOfPlayers);
                s += "\n";
                known = true;
            }
            if (known)
            {
                s += "\n";
                known = false;
            }
            if (diff.GemsLooted != 0)
            {
                s += "Gems Looted: " + sizeN(diff.GemsLooted);
                s += "\n";
                known = true;
            }
            if (diff.GoldBarsLooted != 0)
            {
                s += "Gold Bars Looted: " + sizeN(diff.GoldBarsLooted) + ", sold for $" + sizeN(diff.GoldBarSellValues);
                s += "\n";
                known = true;
            }
            if (diff.SphinxCoinsLooted != 0)
            {
                s += "Sphinx Coins Looted: " + sizeN(diff.SphinxCoinsLooted);
                s += "\n";
                known = true;
            }
            if (diff.PeopleWhoLeftAlone != 0)
            {
                s += "Lone Leavers: " + sizeN(diff.PeopleWhoLeftAlone);
                s += "\n";
                known = true;
            }
            if (known)
            {
                s += "\n";
                known = false;
            }
            if (diff.BankersProfit != 0)
            {
                s += "Banker's Profit: " + sizeN(diff.BankersProfit);
                s += "\n";
                known = true;
            }
            if (diff.CarnieTake != 0)
            {
                s += "Losses to 3 Card Monte: " + sizeN(diff.CarnieTake);
                s += "\n";
                known = true;
            }
            if (diff.MonkeyLoot != 0)
            {
                s += "Gems Looted by the Monkey: " + sizeN(diff.MonkeyLoot);
                s += "\n";
                known = true;
            }
            if (diff.SunPeople != 0)
            {
                s += "People Who Stood on the Sun: " + sizeN(diff.SunPeople);
                s += "\n";
                known = true;
            }
            if (diff.MoonPeople != 0)
            {
                s += "People Who Stood on the Moon: " + sizeN(diff.MoonPeople);
                s += "\n";
                known = true;
            }
            if (diff.LavaLakesCrossed != 0)
            {
                s += "Lava Lakes Crossed: " + sizeN(diff.LavaLakesCrossed);
                s += "\n";
                known = true;
            }
            if (diff.SpiderLairReports != 0)
            {
                s += "Spider Lair Reports Received: " + sizeN(diff.SpiderLairReports);
                s += "\n";
                known = true;
            }
            if (diff.MushroomsEaten != 0)
            {
                s += "Mushrooms Eaten: " + sizeN(diff.MushroomsEaten);
                s += "\n";
                known = true;
            }
            if (diff.SpidersKilled != 0)
            {
                s += "Spiders Killed: " + sizeN(diff.SpidersKilled);
                s += "\n";
                known = true;
            }
            if (known)
            {
                s += "\n";
                known = false;
            }
            if (diff.MinDepth != 0)
            {
                s += "Min Depth Explored: " + sizeN(diff.MinDepth);
                s += "\n";
                known = true;
            }
            if (diff.MaxDepth != 0)
            {
                s += "Furthest Depth Explored: " + sizeN(diff.MaxDepth);
                s += "\n";
                known = true;
            }
            if (diff.SpiderLairsDiscovered != 0)
            {
                s += "Spider Lairs Discovered: " + sizeN(diff.SpiderLairsDiscovered);
                s += "\n";
                known = true;
            }
            if (diff.SpiderStolen != 0)
            {
                s += "Gems Stolen by the Spider: " + sizeN(diff.SpiderStolen);
                s += "\n";
                known = true;
            }
            if (known)
            {
                s += "\n";
                known = false;
            }
            if (diff.GamesWithAI != 0)
            {
                s += "Games with AIs: " + sizeN(diff.GamesWithAI);
                s += "\n";
                known = true;
            }
            if (diff.GamesWonByAI != 0)
            {
                s += "Games won by AIs: " + sizeN(diff.GamesWonByAI);
                s += "\n";
                known = true;
            }
            if (known)
            {
                s += "\n";
                known = false;
            }
            // Score fields form the final group, so no blank separator follows them.
            if (diff.MaxScore != 0)
            {
                s += "Highest Winning Score: " + sizeN(diff.MaxScore);
                s += "\n";
                known = true;
            }
            if (!Mathf.Approximately(diff.AvgScore, 0))
            {
                s += "Average Winning Score: " + sizeF(diff.AvgScore);
                s += "\n";
                known = true;
            }
            if (diff.MinScore != 0)
            {
                s += "Lowest Winning Score: " + sizeN(diff.MinScore);
                known = true;
            }
        }
        // Empty when every field, or every difference, is zero.
        return s;
    }
}
