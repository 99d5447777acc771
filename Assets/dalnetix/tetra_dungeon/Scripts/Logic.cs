/*
 * A single shared controller that starts either the title flow or a game restored from the
 * autosave, choosing by whether the active scene's build index is even. It also passes player
 * input from the views to the model. Choices arrive through setOption and setAsAI. Once every
 * player still inside is AI or has a choice, a 1.5-second countdown runs and then queues a
 * PostExecute event carrying each inside player's option, with AI players choosing first through
 * think. A human clearing their choice aborts the countdown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using BUtility;
using UniExtensions.Async;

public class Logic : Control
{
    public static Logic I;
    public Model State;

    public ViewMainMenu MainMenuView;
    public View GameView;

    public int NumPlayers;

    private ExtCoroutine myDelay = null;

    protected override void Start()
    {
        base.Start();
        I = this;
        beginGame(SceneManager.GetActiveScene().buildIndex % 2 == 0);
    }

    private void beginGame(bool qTitle)
    {
        if (qTitle)
        {
            QCanSave = true;
            addEvent(new InitializeLogic(), false);
        }
        else
        {
            QCanSave = false;
            reprocessEvents(load("autosave"));
            addEvent(new StartGame(), false);
        }
    }

    public override void OnEventsReprocessed()
    {
    }

    public void markPositionBusy(int tablePos)
    {
        State.myPotentialPlayers[tablePos].QBusy = true;
        MainMenuView.PlayButton.setActive(false);
    }

    public void startGame(int level)
    {
        SceneManager.LoadScene(level);
    }

    public void populateStats(Text area)
    {
        area.text = State.TheStats.toText(null);
    }

    public static void resetStats()
    {
        Debug.Log("Resetting stats...");
        Statistics.reset();
        if (I != null && I.State != null)
            I.State.TheStats = Statistics.load();
    }

    public void setOption(int tablePos, Model.Options? optionSelected)
    {
        Player p = State.at(tablePos);
        // WATCHFUL only records the time; it leaves the current selection and the countdown as
        // they are.
        if (optionSelected.HasValue && optionSelected.Value == Model.Options.WATCHFUL)
        {
            p.WatchfulTime = Time.time;
        }
        else
        {
            p.SelectedOption = optionSelected;
            // A null option marks the player busy again, which keeps the countdown cancelled until
            // they pick something.
            p.QBusy = !optionSelected.HasValue;

            if (!p.QBusy)
            {
                GameView.changeIcon(p.TablePos, Model.Options.NON_NULL_SELECTION);
            }

            if (State.Players.All((ap) => { return ap.QAI || !ap.QInside || (!ap.QBusy && ap.SelectedOption.HasValue); }))
            {
                forceDelayStart();
            }
            else
            {
                cancelDelayStart();
            }
        }
    }

    private void cancelDelayStart()
    {
        if (myDelay != null)
        {
            myDelay.Abort();
            myDelay = null;
            foreach (ViewPlayer pa in GameView.PlayerAreas.Where((pa) => { return (pa != null); }))
            {
                pa.stopCountdown();
            }
        }
    }
    public void forceDelayStart()
    {
        if (myDelay != null) {
            cancelDelayStart();
        }
            // Any running countdown is aborted first, so at most one delayStart runs at a time.
            myDelay = new ExtCoroutine(delayStart());
            StartCoroutine(myDelay.GetEnumerator());
    }

    public IEnumerator delayStart() { 
        foreach (Player np in I.State.Players) {
            if (np.QInside)
            {
                I.GameView.at(np.TablePos).countdown(1.5f);
            }
        }
        yield return new WaitForSeconds(1.5f);
        PostExecute pe = new PostExecute();
        foreach (Player np in I.State.Players) {
            if (np.QInside)
            {
                if (np.QAI)
                {
                    np.think();
                }
                // Every inside player must have a selection by now: humans through setOption
                // before the countdown started, AI players through think just above.
                pe.SelectedOptions[np.TablePos] = np.SelectedOption.Value;
            }
        }
        addEvent(pe, false);
    }

    public void setAsAI(int tablePos, bool qAI = true)
    {
        Player p = State.at(tablePos);
        p.QAI = qAI;
        p.QBusy = false;
        if (qAI) {
            GameView.changeIcon(p.TablePos, Model.Options.AI_CONTROLLED);
        }
    }

    public int currentLootValue()
    {
        // Returns a per-item value of 1 plus one for every 3 loot sold, multiplied by the player
        // count capped at 6. For example, SoldLoot 7 with 4 players gives (1 + 2) * 4 = 12.
        int add = Mathf.FloorToInt(State.SoldLoot / 3f);
        int each = 1 + add;
        int cnt = Mathf.Min(NumPlayers, 6);
        return (cnt * each);
    }

    public void exitToMainMenu(int level)
    {
       Application.LoadLevel(level);
    }

    public void exitApplication()
    {
        Application.Quit();
    }
}
