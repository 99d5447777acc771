/*
 * Creates a new dungeon for the next round as a shuffled deck of rooms, then places those rooms on
 * a grid as a linked path. Do increments the dungeon counter and the undiscovered loot, then runs
 * addRooms, shuffleRooms, labelRooms and layoutRooms in that order, because each pass works on the
 * list the previous one produced. Finally it resets every player to stand in the first room. Act
 * announces the dungeon number and resets the player icons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using BUtility;
using UniExtensions;

public class BuildDungeon : ControlEvent
{
    public override void Do(Control c)
    {
        Model m = Logic.I.State;

        // DungeonId also indexes TheAdventures and sets the number of warning pairs, so it must be
        // incremented before the rooms are added.
        ++m.DungeonId;
        ++m.UndiscoveredLoot;

        ModelDungeon md = new ModelDungeon()
        {
            UndiscoveredLoot = m.UndiscoveredLoot,
            Bravery = m.Players.Count
        };
        m.Dungeon = md;

        addRooms(m, md);
        shuffleRooms(m, md);
        labelRooms(m, md);
        layoutRooms(m, md);
        initializePlayers(m);
    }

    /// <summary>
    /// Reads Rooms[0], so it must run after shuffleRooms, which makes the first room a gem.
    /// </summary>
    public void initializePlayers(Model m)
    {
        foreach (Player p in m.Players)
        {
            p.QBusy = false;
            p.SelectedOption = null;
            p.Visited.Clear();
            p.Visited.Add(m.Dungeon.Rooms[0]);
            p.QInside = true;
            p.SharePower = 0;
            p.InHand = 0;
        }
    }

    public void addRooms(Model m, ModelDungeon d)
    {
        //Gems
        for (int i = 0; i < 15; i++)
        {
            d.Rooms.Add(new ModelRoom() { Type = ModelRoom.RoomType.GEM, CardId = i });
        }

        //Loot
        for (int i = 0; i < m.UndiscoveredLoot; i++)
        {
            d.Rooms.Add(new ModelRoom() { Type = ModelRoom.RoomType.LOOT });
        }

        //Warning pairs
        int warningPairs = 4 + (m.DungeonId % 2);
        // A dungeon has 4 warning pair types on even ids and 5 on odd ones. The first `repeated`
        // types (the dungeon id, capped at 4) get two copies each and the rest get three. For
        // example, DungeonId 1 gives type 0 twice and types 1 to 4 three times each, 14 warning
        // rooms in all.
        int repeated = Mathf.Clamp(m.DungeonId, 0, 4);
        for (int i = 0; i < warningPairs; i++)
        {
            for (int j = (i < repeated) ? 2 : 3; j > 0; --j)
            {
                d.Rooms.Add(new ModelRoom() { Type = ModelRoom.RoomType.WARNING, Id = i });
            }
        }

        //And some adventures
        for (int i = 0; i < 3; i++)
        {
            // Adds three rooms of the adventure assigned to this dungeon id; labelRooms later
            // numbers them as parts in deck order.
            d.Rooms.Add(new ModelRoom() { Type = ModelRoom.RoomType.ADVENTURE, Adventure = m.TheAdventures[m.DungeonId] });
        }
    }

    public void shuffleRooms(Model m, ModelDungeon d)
    {
        d.Rooms.Shuffle();

        //If the first card isn't a gem, find the last gem card and move it to the top
        if (d.Rooms[0].Type != ModelRoom.RoomType.GEM)
        {
            // The deck always holds fifteen gems, so FindLast always finds one and the first room
            // is always a gem after this step.
            ModelRoom first = d.Rooms.FindLast((mr) => { return mr.Type == ModelRoom.RoomType.GEM; });
            d.Rooms.Remove(first);
            d.Rooms.Insert(0, first);
        }

        //Move adventures toward the front, three passes
        for (int i = 0; i < 3; i++)
        {
            // Each pass swaps every adventure other than banker and poison one slot toward the
            // front, so across three passes such an adventure moves up to three places earlier.
            // Starting at j = 2 means nothing is ever swapped into index 0, so the leading gem
            // stays first.
            for (int j = 2; j < d.Rooms.Count; j++)
            {
                ModelRoom curr = d.Rooms[j];
                if (curr.Type == ModelRoom.RoomType.ADVENTURE && !(curr.Adventure.In(Model.Adventures.Banker, Model.Adventures.Poison)))
                {
                    d.Rooms[j] = d.Rooms[j - 1];
                    d.Rooms[j - 1] = curr;
                }
            }
        }

        // For the monkey adventure, an extra monkey room goes directly after the opening gem,
        // giving four monkey rooms in total.
        if (m.TheAdventures[m.DungeonId] == Model.Adventures.Monkey)
        {
            d.Rooms.Insert(1, new ModelRoom() { Type = ModelRoom.RoomType.ADVENTURE, Adventure = Model.Adventures.Monkey });
        }
    }

    public void labelRooms(Model m, ModelDungeon d)
    {
        // Counts how often each warning type has been seen; five slots match the largest number of
        // types addRooms can create.
        int[] repeats = new int[5];
        int nextWarningLevel = 0;
        int nextAdventurePart = 1;
        int numPoison = 0;
        for (int i = 0; i < d.Rooms.Count; i++)
        {
            ModelRoom r = d.Rooms[i];
            r.Depth = i;

            if (r.Type == ModelRoom.RoomType.WARNING)
            {
                int count = repeats[r.Id];
                if (count == 0) //first of this warning pair type
                {
                    // The first copy of each type gets the next level in deck order (0, 1, 2 and
                    // so on), whatever the type number is.
                    r.WarningLevel = nextWarningLevel;
                    ++nextWarningLevel;
                    ++repeats[r.Id];
                }
                else if (count == 1) //second of this warning pair type
                {
                    // The second and any later copy of a type is flagged as danger with level 99.
                    // Repeats is not incremented here, so a third copy also takes this branch.
                    r.WarningLevel = 99;
                    r.QDanger = true;

                    // Each poison adventure seen earlier in the deck uses up one later danger room
                    // by marking it poisoned instead of stopping.
                    if (numPoison > 0) //found our first poison
                    {
                        --numPoison;
                        r.QPoisoned = true;
                    }
                    else //sudden death
                    {
                        // With no poison left, labelling stops. Every room after this one keeps
                        // its default Depth, level and flags. For example, warnings of type 0, 1,
                        // 0 with no poison earlier get levels 0 and 1, and then the loop breaks at
                        // the third room.
                        break;
                    }
                }
            }
            else if (r.Type == ModelRoom.RoomType.ADVENTURE)
            {
                if (nextAdventurePart == 1)
                {
                    // Part numbers count every adventure room from 1 in deck order, and
                    // useAdventure runs only for the first one.
                    AdventureGenerator.useAdventure(r.Adventure);
                }
                r.Part = nextAdventurePart;
                ++nextAdventurePart;

                if (r.Adventure == Model.Adventures.Poison)
                {
                    ++numPoison;
                }
            }
        }
    }

    /// <summary>
    /// Walks the deck in order. It places each room at the cell held in next and links it to every
    /// room in currents, which are the rooms where the path currently ends. Usually currents holds
    /// one room, but after a sphinx it holds both branches, and both lead into the following room.
    /// Special adventures insert extra rooms into md.Rooms and advance index past them so the loop
    /// does not place them again.
    /// </summary>
    public void layoutRooms(Model m, ModelDungeon md)
    {
        // The cell the next room will take; the first room sits at the origin.
        Grid next = new Grid() { X = 0, Y = 0 };
        int index = 0;
        List<ModelRoom> currents = new List<ModelRoom>();

        for (; index < md.Rooms.Count; index++)
        {
            ModelRoom curr = md.Rooms[index];
            curr.Pos.X = next.X;
            curr.Pos.Y = next.Y;
            curr.PrevRooms.AddRange(currents);
            foreach (ModelRoom prev in currents)
            {
                prev.NextRooms.Add(curr);
            }
            currents.Clear();

            //Interruptive adventures
            if (curr.Type == ModelRoom.RoomType.ADVENTURE && curr.Adventure == Model.Adventures.TwoGemsStayWithPrice)
            {
                // The lake crossing sits one column to the right and is inserted right after this
                // room. The next deck room then links only from the crossing.
                ++next.X;
                //Add the lake crossing after it
                ModelRoom lakeCrossing = new ModelRoom() { Type = ModelRoom.RoomType.ADVENTURE, Adventure = Model.Adventures.LakeCrossingNoChoice, Part = curr.Part, Depth = curr.Depth };
                lakeCrossing.Pos.X = next.X; lakeCrossing.Pos.Y = next.Y;
                lakeCrossing.PrevRooms.Add(curr);
                index++;
                md.Rooms.Insert(index, lakeCrossing);

                curr.NextRooms.Clear();
                curr.NextRooms.Add(lakeCrossing);

                currents.Add(lakeCrossing);

                // The room after the crossing moves one row toward the other side. For example, a
                // crossing at (3,2) sends the next room to (3,1), and one at (3,0) sends it to
                // (3,1).
                if (next.Y > 0)
                {
                    --next.Y;
                }
                else
                {
                    ++next.Y;
                }
            }
            else if (curr.Type == ModelRoom.RoomType.ADVENTURE && curr.Adventure == Model.Adventures.Sphinx)
            {
                int nx = next.X + 1;
                // The branch room sphinxGo takes the same column one row off, either up or down
                // depending on md.qRoom at the cell below. The branch room sphinxFinish goes one
                // column right on the same row. For example, with the sphinx at (2,0) and
                // md.qRoom(2,-1) false, sphinxGo is at (2,-1), sphinxFinish is at (3,0), and the
                // next deck room goes to (3,-1), next to both.
                int ny = md.qRoom(next.X, next.Y - 1) ? next.Y + 1 : next.Y - 1;
                ModelRoom sphinxGo = new ModelRoom() { Type = ModelRoom.RoomType.ADVENTURE, Pos = new Grid() { X = next.X, Y = ny }, Adventure = Model.Adventures.SphinxA, Part = curr.Part, Depth = curr.Depth};
                ModelRoom sphinxFinish = new ModelRoom() { Type = ModelRoom.RoomType.ADVENTURE, Pos = new Grid() { X = nx, Y = next.Y }, Adventure = Model.Adventures.SphinxB, Part = curr.Part, Depth = curr.Depth};

                sphinxGo.PrevRooms.Add(curr);
                sphinxFinish.PrevRooms.Add(curr);

                index++;
                md.Rooms.Insert(index, sphinxGo);
                index++;
                md.Rooms.Insert(index, sphinxFinish);
                sphinxGo.NextRooms.AddRange(curr.NextRooms);
                sphinxFinish.NextRooms.AddRange(curr.NextRooms);
                curr.NextRooms.Clear();
                curr.NextRooms.Add(sphinxGo);
                curr.NextRooms.Add(sphinxFinish);

                currents.Add(sphinxGo);
                currents.Add(sphinxFinish);

                next.X = nx;
                next.Y = ny;
            }
            else
            {

                currents.Add(curr);

                //Standard tetrominos
                if (next.X == 0)
                {
                    // From the first room the path always steps right.
                    next.X = 1;
                }
                else if (next.Y > 0.35f * (next.X) && !md.qRoom(next.X, next.Y - 1))
                {
                    // When the row is above the 0.35·X band and md.qRoom is false for the cell
                    // below, the path steps back down. For example, at (4,2), 2 > 1.4, so the next
                    // room goes to (4,1).
                    --next.Y;
                }
                else if (next.Y < (-0.35f) * (next.X) && !md.qRoom(next.X, next.Y + 1))
                {
                    ++next.Y;
                }
                else if (Mathf.Abs(next.Y) > 0.35f * (next.X))
                {
                    // Outside the band, but with the vertical step unavailable, the path moves
                    // right instead.
                    ++next.X;
                }
                else
                {
                    // Inside the band, if md.qRoom is true above or below, the path steps right
                    // with a 1 in 8 chance. Continue then skips the vertical choices.
                    if ((md.qRoom(next.X, next.Y - 1) || md.qRoom(next.X, next.Y + 1)) && UnityEngine.Random.value < 0.125f)
                    {
                        ++next.X;
                        continue;
                    }
                    //let's just not have any overlaps,, alternatively, we could constrain the target, but there's no guarantee of an option (super long turtle)
                    if (md.qRoom(next.X, next.Y - 1))
                    {
                        // Otherwise the path moves vertically: away from whichever neighbour
                        // md.qRoom reports, or else back toward row 0, or in a random direction
                        // when already on row 0.
                        ++next.Y;
                    }
                    else if (md.qRoom(next.X, next.Y + 1))
                    {
                        --next.Y;
                    }
                    else if (next.Y > 0)
                    {
                        --next.Y;
                    }
                    else if (next.Y < 0)
                    {
                        ++next.Y;
                    }
                    else
                    {
                        next.Y += BUtility.MathUtil.RandomSign;
                    }
                }
            }
        }
    }

    public override float Act(bool qUndo = false)
    {
        AudioManager.sayDungeonNumber(Logic.I.State.DungeonId);
        // The view receives DungeonId + 1, while the audio call receives the raw id.
        Logic.I.GameView.setDungeonValue(Logic.I.State.DungeonId + 1);
        foreach (Player p in Logic.I.State.Players)
        {
            Logic.I.GameView.changeIcon(p.TablePos, Model.Options.BLANK);
            //set them back to their normal circle icon
        }
        return 0;
    }
}
