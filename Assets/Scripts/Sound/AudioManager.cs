using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Every static helper goes through Instance, which is assigned in Start. A call made before any
/// AudioManager has started will dereference null. With several managers in a scene, the last one
/// to start wins.
/// </summary>
public class AudioManager : MonoBehaviour
{
    //Setting this in the editor lets you assign sounds to the manager, which can be accessed from any script
    public AudioSource Artifact;
    public AudioSource GameOver;
    public AudioSource AcquireGem;
    public AudioSource AcquireCoin;
    public AudioSource LoseGem;
    public AudioSource Spider;
    public AudioSource CardFlip;
    public AudioSource MushroomUp;
    public AudioSource MushroomDown;

    [Header("Voice")]
    public AudioSource OpeningNarration;
    public AudioSource Banker;
    public AudioSource Monkey;
    public AudioSource Scout;
    public AudioSource TutorialFerry;
    public AudioSource TutorialMonkey;
    public AudioSource TutorialSphinx;
    public AudioSource TutorialSunMoon;
    public AudioSource TutorialMushroom;
    public AudioSource TutorialPoison;
    public AudioSource TutorialCatchMiniGame;

    public AudioSource[] Carnie = new AudioSource[3]; //3 carnival audio sources
    public AudioSource[] DungeonNumber = new AudioSource[5]; //5 audio sources for the dungeon

    public AudioSource[] Warning = new AudioSource[5]; //5 audio sources for scouts

    /// <summary>
    /// Stays null until Start runs, and is never cleared.
    /// </summary>
    public static AudioManager Instance;
    public static void playArtifact()
    { //Play artifact sound - you just won!
        Instance.Artifact.Play();
    }

    public static void playGameOver()
    { //Play game over sound - you died!
        Instance.GameOver.Play();
    }

    public static void playAcquireGem()
    { //Play acquire gem sound - you gained a gem!
        Instance.AcquireGem.Play();
    }

    public static void playAcquireCoin()
    { //Play acquire coin sound - you gained a guardian's coin!
        Instance.AcquireCoin.Play();
    }

    public static void playLoseGem()
    { //Play lose gem sound - you lost a gem!
        Instance.LoseGem.Play();
    }

    public static void playSpider()
    { //Play spider sound - a spider appeared!
        Instance.Spider.Play();
    }

    public static void playCardFlip()
    { //Play card flip sound - a card was turned over!
        Instance.CardFlip.Play();
    }

    public static void playMushroomUp()
    { //Play mushroom sound for looting some - the mushroom says something weird at you!
        Instance.MushroomUp.Play();
    }

    public static void playMushroomDown()
    { //Play the other mushroom sound
        Instance.MushroomDown.Play();
    }

    public static void sayBanker()
    { //Banker says something funny...
        Instance.Banker.Play();
    }

    /// <summary>
    /// phrase is a zero-based index into Carnie. The default size is 3, so 0..2 are valid. Any
    /// other value throws IndexOutOfRangeException.
    /// </summary>
    public static void sayCarnie(int phrase)
    { //Carnie says something funny...
        Instance.Carnie[phrase].Play();
    }

    /// <summary>
    /// num is used as a raw index with no offset, so it must be below DungeonNumber.Length.
    /// </summary>
    public static void sayDungeonNumber(int num)
    { //Dungeon number #num
        Instance.DungeonNumber[num].Play();
    }

    public static void sayMonkey()
    { //Monkey says something funny...
        Instance.Monkey.Play();
    }

    public static void sayScout()
    { //Scouts says something bad is ahead
        Instance.Scout.Play();
    }

    public static void sayTutorialFerry()
    { //Play tutorial for the ferry room
        Instance.TutorialFerry.Play();
    }

    public static void sayTutorialMonkey()
    { //Play tutorial for the monkey room
        Instance.TutorialMonkey.Play();
    }

    public static void sayTutorialSphinx()
    { //Play tutorial for the sphinx room
        Instance.TutorialSphinx.Play();
    }

    public static void sayTutorialSunMoon()
    { //Play tutorial for the sun / moon room
        Instance.TutorialSunMoon.Play();
    }

    public static void sayTutorialMushroom()
    { //Play tutorial for the mushroom room
        Instance.TutorialMushroom.Play();
    }

    public static void sayTutorialPoison()
    { //Play tutorial for a poison explanation after the mushroom one
        Instance.TutorialPoison.Play();
    }

    public static void sayTutorialCatchMinigame()
    { //Play tutorial for the catch mini-game
        Instance.TutorialCatchMiniGame.Play();
    }

    /// <summary>
    /// level is a zero-based index into Warning, so it must be below Warning.Length.
    /// </summary>
    public static void sayWarning(int level)
    { //Scouts say something bad is ahead
        Instance.Warning[level].Play();
    }

    void Start()
    {
        Instance = this;
    }

    public void narrateOpening(FadeButton button)
    {
        StartCoroutine(narrateOpeningRoutine(button));
    }

    /// <summary>
    /// The button is hidden for the whole narration. It is then re-shown only when no potential
    /// player is busy and at least one is playing.
    /// </summary>
    IEnumerator narrateOpeningRoutine(FadeButton button)
    {
        button.setActive(false);
        OpeningNarration.Play();
        // Polled once per frame. If the clip is not playing, the routine goes on without waiting.
        yield return new WaitWhile(() => OpeningNarration.isPlaying);
        Player[] seats = Logic.I.State.myPotentialPlayers;
        // If there are no seats, All is true but Any is false, so the button stays hidden.
        button.setActive(seats.All(pp => !pp.QBusy) && seats.Any(pp => pp.QPlaying));
    }
}
