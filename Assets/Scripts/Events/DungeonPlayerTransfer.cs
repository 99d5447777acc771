/*
 * Moves gems, loot and coins from dungeon rooms to players, and gems from players to a room or to
 * the spider, as a single control event. quickGems, quickCoins and quickRemit fill a list with one
 * room entry per item and add a count per table position. Loot lists and counts are written
 * directly. When the control is reprocessing events, Do applies the whole transfer to the model at
 * once. Otherwise the model changes only in the tween callbacks started by Act's coroutine: items
 * leave a room when their tween starts and are credited to the player when it completes. The
 * coroutine counts every share down to zero as it goes.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Linq;
using UniExtensions;


public class DungeonPlayerTransfer : ControlEvent
{
    /// <summary>
    /// One entry per gem to move, naming its source room; entries are consumed in order, so the
    /// first N belong to the first N gems handed out.
    /// </summary>
    public List<Grid> GemLocations = new List<Grid>();
    /// <summary>
    /// Source rooms for loot, one per item, consumed in order like GemLocations.
    /// </summary>
    public List<Grid> LootLocations = new List<Grid>();
    /// <summary>
    /// When set, paid gems fly to the object named "The Spider" and follow it while it moves.
    /// </summary>
    public bool QSpiderPayee;
    /// <summary>
    /// One entry per gem a player pays, naming the room it goes to; stays null until quickRemit
    /// creates it.
    /// </summary>
    public List<Grid> PayeeLocations;
    /// <summary>
    /// Gems owed to each table position; animate decrements these to zero.
    /// </summary>
    public Dictionary<int, int> GemShare = new Dictionary<int, int>();
    public Dictionary<int, int> LootShare = new Dictionary<int, int>();
    public Dictionary<int, int> PayeeShare = new Dictionary<int, int>();
    public List<Grid> CoinLocations = new List<Grid>();
    public Dictionary<int, int> CoinShare = new Dictionary<int, int>();
    /// <summary>
    /// Seconds before each item's movement tween starts.
    /// </summary>
    public float Delay;
    /// <summary>
    /// Span in seconds over which the rounds of a transfer are spread; see animate.
    /// </summary>
    public float Duration;

    //Used in animating gems
    public float OffsetX;
    public float OffsetY;

    /// <summary>
    /// Gives each listed position share gems from one room: share 2 for positions 1 and 3 adds four
    /// copies of from and adds 2 to each count, summing with earlier calls for the same position.
    /// </summary>
    public void quickGems(int share, Grid from, params int[] tablePositions)
    {
        // Recreates the list if it was set to null from outside.
        if (GemLocations == null) {
            GemLocations = new List<Grid>();
        }

        for (int i = share * tablePositions.Length; i > 0; i--) {
            GemLocations.Add(from);
        }

        foreach (var i in tablePositions) {
            if (GemShare.ContainsKey(i)) {
                GemShare[i] += share;
            } else{
                GemShare.Add(i, share);
            }
        }
    }

    /// <summary>
    /// Each listed player pays up to pay gems into room to, capped at what they hold: pay 3 with 1
    /// in hand records 1, and a player holding none is skipped. Unlike quickGems, Dictionary.Add
    /// throws if a position is already in PayeeShare.
    /// </summary>
    public void quickRemit(int pay, Grid to, params int[] tablePositions){
        if (PayeeLocations == null) {
            PayeeLocations = new List<Grid>();
        }

        foreach (var i in tablePositions) {
            Player p = Logic.I.State.at(i);
            int amount = Mathf.Min(p.InHand, pay);
            if (amount == 0) {
                continue;
            }

            PayeeShare.Add(i, amount);
            for (int j = 0; j < amount; j++) {
                PayeeLocations.Add(to);
            }
        }
    }

    /// <summary>
    /// Same bookkeeping as quickGems, for coins.
    /// </summary>
    public void quickCoins(int share, Grid from, params int[] tablePositions)
    {
        if (CoinLocations == null) {
            CoinLocations = new List<Grid>();
        }

        for (int i = share * tablePositions.Length; i > 0; i--) {
            CoinLocations.Add(from);
        }

        foreach (var i in tablePositions) {
            if (CoinShare.ContainsKey(i)) {
                CoinShare[i] += share;
            } else{
                CoinShare.Add(i, share);
            }
        }
    }

    /// <summary>
    /// True once any share entry exists; entries stay after animate counts their values down to
    /// zero.
    /// </summary>
    public bool qWork()
    {
        return GemShare.Count > 0 || LootShare.Count > 0 || PayeeShare.Count > 0 || CoinShare.Count > 0;
    }

    public override void Do(Control c)
    {
        Model m = Logic.I.State;
        // Applies the whole transfer without animation; without reprocessing, the tween callbacks
        // in the animate methods make these changes instead.
        if (c.QReprocessingEvents) {
            // Only the first sum-of-shares entries are used, matching how many gems the animation
            // takes.
            foreach (var rm in GemLocations.Take(GemShare.Values.Sum())) {
                m.Dungeon.roomAt(rm).Gems -= 1;
            }

            foreach (var rm in LootLocations.Take(LootShare.Values.Sum())) {
                m.Dungeon.roomAt(rm).Value = 0;
            }

            foreach (var kvp in GemShare) {
                m.at(kvp.Key).InHand += kvp.Value;
            }

            foreach (var kvp in LootShare) {
                // Each loot item adds Logic.I.currentLootValue() to the chest.
                m.at(kvp.Key).InChest += kvp.Value * Logic.I.currentLootValue();
                m.at(kvp.Key).LootSold += kvp.Value;
            }
            m.SoldLoot += LootShare.Values.Sum();

            foreach (var kvp in PayeeShare) {
                m.at(kvp.Key).InHand -= kvp.Value;
            }

            // Every coin location is removed here, not just the first sum-of-shares entries.
            foreach (var rm in CoinLocations) {
                m.Dungeon.roomAt(rm).Coins -= 1;
            }

            foreach (var kvp in CoinShare) {
                m.at(kvp.Key).InChest += kvp.Value;
            }
        }
    }

    /// <summary>
    /// Undo does nothing. Otherwise the animation runs as a coroutine on the game view and Act
    /// returns 0 at once, so the caller does not wait for it.
    /// </summary>
    public override float Act(bool qUndo = false)
    {
        if (qUndo) {
            return 0f;
        }

        Logic.I.GameView.StartCoroutine(animate());
        return 0f;
    }

    private IEnumerator animate()
    {
        var l = Logic.I;
        var m = l.State;
        var v = l.GameView;
        // Each category takes as many rounds as its largest single share, and in each round every
        // position still owed gets one item.
        int maxGemDistribution = GemShare.Count > 0 ? GemShare.Values.Max() : 0;
        int maxLootDistribution = LootShare.Count > 0 ? LootShare.Values.Max() : 0;
        int maxCoinDistribution = CoinShare.Count > 0 ? CoinShare.Values.Max() : 0;
        int maxPayeeDistribution = PayeeShare.Count > 0 ? PayeeShare.Values.Max() : 0;
        // Example: a largest gem share of 2 and a largest coin share of 1 give 3 rounds.
        int totalDistribution = maxGemDistribution + maxLootDistribution + maxPayeeDistribution + maxCoinDistribution;

        if (totalDistribution == 0) {
            Debug.Log("You made a DungeonPlayerTransfer with nothing to transfer.");
            yield break;
        }

        float timeBetweenEvents = 0f;
        if (totalDistribution > 1) {
            // With 3 rounds and Duration 2, each wait is 1 second. A single round gets no wait,
            // which avoids dividing by zero.
            timeBetweenEvents = Duration / (totalDistribution - 1);
        }

        int fromGemIter = 0;
        for (int i = 0; i < maxGemDistribution; i++) {
            AudioManager.playAcquireGem();
            // Keys are copied first because the loop writes to the dictionary through the indexer
            // while walking them.
            foreach (var tablePos in GemShare.Keys.ToArray()) {
                if (GemShare[tablePos] == 0) {
                    continue;
                }


                GemShare[tablePos]--;
                // Source rooms are taken in list order, across positions within a round and then
                // across rounds.
                animateGem(m, v, tablePos, GemLocations[fromGemIter++], 0f);
            }

            float preciseDelay = timeBetweenEvents;
            // Adds up frame times until timeBetweenEvents has passed. The wait also follows the
            // final round, before the next category starts.
            while (preciseDelay > 0f) {
                yield return null;
                preciseDelay -= Time.deltaTime;
            }
        }

        // The loot, coin and payee phases follow the gem phase in that order, using the same round
        // pattern.
        int fromLootIter = 0;
        for (int i = 0; i < maxLootDistribution; i++) {
            AudioManager.playArtifact();
            foreach (var tablePos in LootShare.Keys.ToArray()) {
                if (LootShare[tablePos] == 0) {
                    continue;
                }

                LootShare[tablePos]--;
                animateLoot(m, v, tablePos, LootLocations[fromLootIter++], 0f);
            }

            float preciseDelay = timeBetweenEvents;
            while (preciseDelay > 0f) {
                yield return null;
                preciseDelay -= Time.deltaTime;
            }
        }

        int fromCoinIter = 0;
        for (int i = 0; i < maxCoinDistribution; i++) {
            AudioManager.playAcquireCoin();
            foreach (var tablePos in CoinShare.Keys.ToArray()) {
                if (CoinShare[tablePos] == 0) {
                    continue;
                }

                CoinShare[tablePos]--;
                animateCoin(m, v, tablePos, CoinLocations[fromCoinIter++], 0f);
            }

            float preciseDelay = timeBetweenEvents;
            while (preciseDelay > 0f) {
                yield return null;
                preciseDelay -= Time.deltaTime;
            }
        }

        int fromPayeeIter = 0;
        for (int i = 0; i < maxPayeeDistribution; i++) {
            AudioManager.playLoseGem();
            foreach (var tablePos in PayeeShare.Keys.ToArray()) {
                if (PayeeShare[tablePos] == 0) {
                    continue;
                }

                PayeeShare[tablePos]--;
                animatePayee(m, v, tablePos, PayeeLocations[fromPayeeIter++], 0f);
            }

            float preciseDelay = timeBetweenEvents;
            while (preciseDelay > 0f) {
                yield return null;
                preciseDelay -= Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Flies one gem from a room to the player's hand icon and credits InHand when it lands.
    /// </summary>
    private void animateGem(Model m, View v, int TablePos, Grid RoomPos, float addedDelay)
    {
        ViewPlayer vp = v.at(TablePos);
        var go = v.Dungeon.getGem(RoomPos, v.Dungeon.GemUI, LayerMask.NameToLayer("UI"));
        go.transform.SetParent(vp.transform);
        go.GetComponentInChildren<LocalRotate>().enabled = false;
        // The gem stays hidden until its tween starts after Delay; OnStart then shows it, removes
        // it from the room and redraws the room.
        go.GetComponentInChildren<Renderer>().enabled = false;

        Vector3 start = go.transform.position + new Vector3(OffsetX, OffsetY, 0);
        Vector3 end = vp.HandGemIcon.transform.position;
        Vector3 newPos = new Vector3();
        // x and y move linearly, while z uses easeZ and passes the end before settling on it.
        DOTween.To(lin => {
            newPos.x = linear(start.x, end.x, lin);
            newPos.y = linear(start.y, end.y, lin);
            newPos.z = easeZ(start.z, end.z, lin);
            go.transform.position = newPos;
        }, 0f, 1f, 1.5f)
            .OnStart(() => {
                go.GetComponentInChildren<Renderer>().enabled = true;
                ModelRoom r = m.Dungeon.roomAt(RoomPos);
                r.Gems--;
                Logic.I.GameView.Dungeon.updateRoom(r, Logic.I.NumPlayers);
            })
            .OnComplete(() => {
                // The player is credited only on landing, so InHand rises one gem at a time.
                m.at(TablePos).InHand++;
                v.updatePlayerArea(TablePos);
                v.Dungeon.DespawnGem(go);
            })
            .SetEase(Ease.Linear)
            .SetDelay(Delay + addedDelay);
        // The scale and rotation tweens wait for Delay alone, without addedDelay.
        go.transform.DOScale(vp.HandGemIcon.transform.localScale, 1.5f).SetDelay(Delay);
        go.transform.DORotate(vp.HandGemIcon.transform.rotation.eulerAngles, 1.5f).SetDelay(Delay);
    }

    /// <summary>
    /// Same flight as animateGem, but moves a gold bar to the IgnotIcon while it spins 90 degrees
    /// per second.
    /// </summary>
    private void animateLoot(Model m, View v, int TablePos, Grid RoomPos, float addedDelay)
    {
        ViewPlayer vp = v.PlayerAreas[TablePos];
        var go = v.Dungeon.getLoot(RoomPos);
        go.transform.SetParent(vp.transform);
        go.SetLayer(LayerMask.NameToLayer("UI"));
        go.GetComponentInChildren<LocalRotate>().LocalYDegPerSec = 90f;

        Vector3 start = go.transform.position;
        Vector3 end = vp.IgnotIcon.transform.position;
        Vector3 newPos = new Vector3();
        // The room's value is read now, before OnStart sets it to 0, and is added to the chest on
        // landing.
        int roomValue = m.Dungeon.roomAt(RoomPos).Value;
        DOTween.To(lin => {
            newPos.x = linear(start.x, end.x, lin);
            newPos.y = linear(start.y, end.y, lin);
            newPos.z = easeZ(start.z, end.z, lin);
            go.transform.position = newPos;
        }, 0f, 1f, 1.5f)
            .OnStart(() => {
                go.GetComponentInChildren<Renderer>().enabled = true;
                ModelRoom r = m.Dungeon.roomAt(RoomPos);
                r.Value = 0;
                Logic.I.GameView.Dungeon.updateRoom(r, Logic.I.NumPlayers);
            })
            .OnComplete(() => {
                m.at(TablePos).InChest += roomValue;
                m.at(TablePos).LootSold++;
                m.SoldLoot++;
                v.updatePlayerArea(TablePos);
                UnityEngine.Object.Destroy(go);

                m.TheStats.GoldBarsLooted++;
                m.TheStats.GoldBarSellValues += roomValue;
            })
            .SetEase(Ease.Linear)
            .SetDelay(Delay + addedDelay);
        go.transform.DOScale(vp.IgnotIcon.transform.localScale, 1.5f).SetDelay(Delay);
        go.transform.DORotate(vp.IgnotIcon.transform.rotation.eulerAngles, 1.5f).SetDelay(Delay);
    }

    /// <summary>
    /// A coin spins one full turn about y and shrinks to nothing while flying to the IgnotIcon;
    /// landing adds one to the chest.
    /// </summary>
    private void animateCoin(Model m, View v, int TablePos, Grid RoomPos, float addedDelay)
    {
        ViewPlayer vp = v.PlayerAreas[TablePos];
        var go = v.Dungeon.getCoin(RoomPos);
        go.transform.SetParent(vp.transform);
        go.SetLayer(LayerMask.NameToLayer("UI"));

        Vector3 start = go.transform.position;
        Vector3 end = vp.IgnotIcon.transform.position;
        Vector3 newPos = new Vector3();
        Vector3 startScale = go.transform.localScale;
        int roomValue = m.Dungeon.roomAt(RoomPos).Value;
        DOTween.To(lin => {
            newPos.x = linear(start.x, end.x, lin);
            newPos.y = linear(start.y, end.y, lin);
            newPos.z = easeZ(start.z, end.z, lin);
            go.transform.position = newPos;
            go.transform.rotation = Quaternion.Euler(0, 360 * lin, 0);
            go.transform.localScale = (1f - lin) * startScale;
        }, 0f, 1f, 1.5f)
            .OnStart(() => {
                go.GetComponentInChildren<Renderer>().enabled = true;
                ModelRoom r = m.Dungeon.roomAt(RoomPos);
                r.Coins--;
                Logic.I.GameView.Dungeon.updateRoom(r, Logic.I.NumPlayers);
            })
            .OnComplete(() => {
                m.at(TablePos).InChest++;
                v.updatePlayerArea(TablePos);
                UnityEngine.Object.Destroy(go);
                m.TheStats.SphinxCoinsLooted++;
            })
            .SetEase(Ease.Linear)
            .SetDelay(Delay + addedDelay);
    }
    
    /// <summary>
    /// Flies one paid gem from the player's hand to the room, or to the spider.
    /// </summary>
    private void animatePayee(Model m, View v, int TablePos, Grid RoomPos, float addedDelay)
    {
        // InHand is checked when the tween is set up, but the matching decrement waits until
        // OnStart.
        if (m.at(TablePos).InHand == 0) {
            return;
        }
        ViewPlayer vp = v.PlayerAreas[TablePos];
        var go = v.Dungeon.getGem(RoomPos, v.Dungeon.GemGlow, LayerMask.NameToLayer("UI"));
        go.transform.localScale = vp.HandGemIcon.transform.localScale * 0.02f;
        go.transform.rotation = vp.HandGemIcon.transform.rotation;
        go.SetLayer(LayerMask.NameToLayer("Default"));
        go.GetComponentInChildren<LocalRotate>().enabled = false;
        go.GetComponentInChildren<Renderer>().enabled = false;

        Vector3 start = go.transform.position + new Vector3(OffsetX, OffsetY, 0);
        var spiderTransform = QSpiderPayee ? GameObject.Find("The Spider").transform : null;
        Vector3 end = vp.HandGemIcon.transform.position;
        Vector3 newPos = new Vector3();
        // The tween runs from 1 to 0, so the gem starts at the hand icon and ends at start. With
        // QSpiderPayee, start is read again on every update so the gem chases the spider.
        DOTween.To(lin => {
            if (QSpiderPayee) {
                start = spiderTransform.position;
            }

            newPos.x = linear(start.x, end.x, lin);
            newPos.y = linear(start.y, end.y, lin);
            newPos.z = easeZ(start.z, end.z, lin);
            go.transform.position = newPos;
        }, 1f, 0f, 1.5f)
            .OnStart(() => {
                // The hand loses the gem when it sets off, not when it arrives.
                m.at(TablePos).InHand--;
                vp.setInHand(m.at(TablePos).InHand);
                go.GetComponentInChildren<Renderer>().enabled = true;
            })
            .OnComplete(() => {
                v.Dungeon.DespawnGem(go);
            })
            .SetEase(Ease.Linear)
            .SetDelay(Delay + addedDelay);
        go.transform.DOScale(Vector3.one * 5f, 1.5f).SetDelay(Delay).SetEase(Ease.Linear);
        go.transform.DORotate(new Vector3(-90f, 0, 0), 1.5f).SetDelay(Delay).SetEase(Ease.InQuad);
    }

    private float linear(float start, float end, float value)
    {
        // Mathf.Lerp clamps value to the range 0 to 1.
        return Mathf.Lerp(start, end, value);
    }

    // modified from easings.net
    private float easeInQuad(float start, float end, float value)
    {
        // Quadratic ease-in: value 0.5 gives start plus a quarter of the distance.
        end -= start;
        return end * value * value + start;
    }

    // modified from easings.net
    private float easeZ(float start, float end, float value)
    {
        // Back ease-out: 0 maps to start and 1 to end, but in between it passes end; value 0.5
        // gives start plus about 1.088 times the distance.
        float overshoot = 1.70158f;
        end -= start;
        value--;
        return end * (value * value * ((overshoot + 1) * value + overshoot) + 1) + start;
    }
}
