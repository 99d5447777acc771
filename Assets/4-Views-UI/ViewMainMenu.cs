/*
 * Links the login terminals to the game logic: Start subscribes to SelectionChanged on each
 * non-null terminal. While a terminal is BUSY, a textured line runs from it to the play button and
 * its table position is marked busy.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using BUtility;

public class ViewMainMenu : MonoBehaviour
{
    public FadeButton PlayButton;
    public ViewLogin[] Terminal;

    public TexturedLine LinePrefab;

    Dictionary<ViewLogin, TexturedLine> myLines = new Dictionary<ViewLogin, TexturedLine>();

    void Start()
    {
        foreach (var term in Terminal.Where(t => t != null))
        {
            term.SelectionChanged += terminalStatusChanged;
        }
    }

    /// <summary>
    /// A line exists only while a terminal is mid-selection, and AddPlayer is sent only when that
    /// line is removed. A FREE, HUMAN or AI state with no earlier BUSY therefore sends nothing.
    /// QAdd is true for HUMAN or AI, and QAI only for AI.
    /// </summary>
    void terminalStatusChanged(ViewLogin me, ViewLogin.LoginState state)
    {
        if (state == ViewLogin.LoginState.BUSY)
        {
            if (!myLines.ContainsKey(me))
            {
                var line = Instantiate(LinePrefab);
                myLines.Add(me, line);
                line.setLine(me.transform.position, PlayButton.transform.position, 5.0f, .04f);
            }

            Logic.I.markPositionBusy(me.TablePosition);
        }
        else
        {
            if (myLines.ContainsKey(me))
            {
                var line = myLines[me];
                myLines.Remove(me);
                Destroy(line.gameObject);

                Logic.I.addEvent(new AddPlayer() { TablePos = me.TablePosition, QAdd = state.In(ViewLogin.LoginState.HUMAN, ViewLogin.LoginState.AI), QAI = (state == ViewLogin.LoginState.AI) });
            }
        }
    }

    public void setQuality(int level)
    {
        QualitySettings.SetQualityLevel(level);
    }
    
    public void toggleFullscreen()
    {
        Screen.fullScreen = !Screen.fullScreen;
    }
}
