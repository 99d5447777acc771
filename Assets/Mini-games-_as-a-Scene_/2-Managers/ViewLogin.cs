/*
 * Drives one seat's pie menu and reports each choice as a LoginState through SelectionChanged.
 * Start waits for the end of the frame, then sets up the menu. Option indices follow the sprite
 * array: 1 removes the player, 2 adds a human, 3 adds an AI, and slot 0 is never made visible.
 */
using System.Collections;
using UnityEngine;

public class ViewLogin : MonoBehaviour
{
	public enum LoginState
	{
		FREE = 0, BUSY = 1, HUMAN = 2, AI = 3
	}

    public int TablePosition;

	public PieMenu LoginMenu;
	public Sprite Nobody;
	public Sprite AddHuman;
	public Sprite RemovePlayer;
	public Sprite AddAI;
    public Sprite SelectingSprite;

	public delegate void NewSelectionHandler(ViewLogin me, LoginState selection);
	public event NewSelectionHandler SelectionChanged;

	IEnumerator Start()
	{
        yield return new WaitForEndOfFrame();
        
		LoginMenu.options(new Sprite[] { null, RemovePlayer, AddHuman, AddAI }, processOption);
		LoginMenu.optionVisibility(new bool[] { false, false, true, true });
        LoginMenu.currentIcon(Nobody);
    }

	/// <summary>
	/// Index -1 is the menu itself: with qSelected false it reports BUSY with the selecting icon,
	/// with qSelected true FREE. After a pick, the options other than the current state stay
	/// visible; choosing AI, for example, leaves remove and add-human. An unknown index reports
	/// FREE.
	/// </summary>
	void processOption(int index, bool qSelected)
	{
		LoginState currentState = LoginState.FREE;

		if (index == -1)
		{
			if (qSelected)
			{
				LoginMenu.currentIcon(Nobody);
                currentState = LoginState.FREE;
			}
			else
			{
				LoginMenu.currentIcon(SelectingSprite);
				currentState = LoginState.BUSY;
			}
		}
		else if (index == 3)
		{
			LoginMenu.optionVisibility(new bool[] { false, true, true, false });
			LoginMenu.currentIcon(AddAI);
            currentState = LoginState.AI;
		}
		else if (index == 1)
		{
			LoginMenu.optionVisibility(new bool[] { false, false, true, true });
			LoginMenu.currentIcon(Nobody);
            currentState = LoginState.FREE;
		}
		else if (index == 2)
		{
			LoginMenu.optionVisibility(new bool[] { false, true, false, true });
			LoginMenu.currentIcon(AddHuman);
            currentState = LoginState.HUMAN;
		}

        if (SelectionChanged != null)
        {
            SelectionChanged(this, currentState);
        }
	}    
}
