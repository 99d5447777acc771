// The table host: opens the title scene and turns typed commands into the touches and presses a player makes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Each command is checked against the current scene, run, and then followed by simulated time, so
/// its effects play out before the next line is read.
/// </summary>
public static class Table
{
	const string Usage = "commands: seat N human|ai|free, play, narrate, stats, reset-stats, quality N, fullscreen, "
		+ "pick N OPTION, ai N, ev N, catch N X, menu, quit, wait S, look";

	public static void Open()
	{
		// Scene 0 is the title and scene 1 the game. Running one second after loading lets the
		// title build and start before the first command.
		PlayerLoop.RegisterScene(0, Scenes.BuildTitle);
		PlayerLoop.RegisterScene(1, Scenes.BuildGame);
		SceneManager.LoadScene(0);
		PlayerLoop.Run(1f);
	}

	public static void Command(string line)
	{
		// A null separator array splits on any whitespace and drops empty pieces. A null or blank
		// line does nothing.
		string[] w = (line ?? "").Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		// Every command that succeeds advances the loop by one second afterwards. Only wait
		// changes this.
		float seconds = 1f;
		bool title = Array.IndexOf(new[] { "seat", "play", "narrate", "quality", "fullscreen" }, w[0]) >= 0;
		bool game = Array.IndexOf(new[] { "pick", "ai", "ev", "catch" }, w[0]) >= 0;
		// For example, "pick 2 take" typed on the title finds GameView null and only prints the
		// notice.
		if ((title && Scenes.MainMenu == null) || (game && Scenes.GameView == null))
		{
			Console.WriteLine(w[0] + ": only in the " + (title ? "title (menu)" : "game (play)"));
			return;
		}
		try
		{
			// Run returns false for an unknown command or an unknown seat choice. Missing words or
			// bad numbers throw, and the catch below turns those into the usage text too, without
			// letting time pass.
			if (!Run(w, ref seconds))
			{
				Console.WriteLine(Usage);
				return;
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is InvalidOperationException)
		{
			Console.WriteLine(Usage);
			return;
		}
		PlayerLoop.Run(seconds);
	}

	static bool Run(string[] w, ref float seconds)
	{
		// n is -1 when the second word is missing or not a number. Indexing with it throws, which
		// ends in the usage text.
		int n = w.Length > 1 && int.TryParse(w[1], out int k) ? k : -1;
		switch (w[0])
		{
			case "seat":
				ViewLogin seat = Scenes.MainMenu.Terminal[n];
				Sprite choice = w[2] == "human" ? seat.AddHuman : w[2] == "ai" ? seat.AddAI : w[2] == "free" ? seat.RemovePlayer : null;
				if (choice == null) return false;
				Release(seat.LoginMenu, choice);
				return true;
			case "play":
				Scenes.MainMenu.PlayButton.GetComponent<TapGesture>().Tap();
				return true;
			case "narrate":
				AudioManager.Instance.narrateOpening(Scenes.MainMenu.PlayButton);
				return true;
			case "stats":
				Logic.I.populateStats(Scenes.StatsText);
				Console.WriteLine(Scenes.StatsText.text.Trim().Length > 0 ? Scenes.StatsText.text : "(no statistics yet)");
				return true;
			case "reset-stats":
				Logic.resetStats();
				return true;
			case "quality":
				Scenes.MainMenu.setQuality(int.Parse(w[1]));
				Console.WriteLine("quality " + QualitySettings.GetQualityLevel());
				return true;
			case "fullscreen":
				Scenes.MainMenu.toggleFullscreen();
				Console.WriteLine("fullscreen " + Screen.fullScreen);
				return true;
			case "pick":
				// Option names match case-insensitively. An unknown name throws ArgumentException,
				// which also ends in the usage text.
				Model.Options option = (Model.Options)Enum.Parse(typeof(Model.Options), w[2], true);
				Release(Scenes.GameView.at(n).OptionMenu, Scenes.GameView.OptionIcons[(int)option]);
				return true;
			case "ai":
				Release(Scenes.GameView.at(n).OptionMenu, Scenes.GameView.OptionIcons[(int)Model.Options.AI_CONTROLLED]);
				return true;
			case "ev":
				Scenes.GameView.at(n).ExpectedValue.GetComponent<TapGesture>().Tap();
				return true;
			case "catch":
				ViewMiniGameCatch game = Scenes.GameView.at(n).CatchGame;
				Vector2 at = OnScreen(game.transform, new Vector3(float.Parse(w[2], CultureInfo.InvariantCulture), 0f, 0f));
				MetaGesture g = game.GetComponent<MetaGesture>();
				g.Begin(at); g.Move(at); g.End(at);
				return true;
			case "menu":
				Logic.I.exitToMainMenu(0);
				return true;
			case "quit":
				Logic.I.exitApplication();
				return true;
			case "wait":
				// "wait 2.5" does nothing but advance the loop by 2.5 seconds.
				seconds = float.Parse(w[1], CultureInfo.InvariantCulture);
				return true;
			case "look":
				Console.Write(Look());
				return true;
		}
		return false;
	}

	// A finger down on the menu's centre (opens it), moved onto the arm showing this icon and lifted there.
	static void Release(PieMenu menu, Sprite icon)
	{
		// An arm that offers this icon now is preferred. Only if none does, the first arm that
		// shows the icon at all is used.
		int arm = Offered(menu).Where(i => menu.Arms[i].myOptionIcon.sprite == icon).DefaultIfEmpty(-1).First();
		if (arm < 0)
			arm = Array.FindIndex(menu.Arms, a => a.myOptionIcon.sprite == icon);
		if (arm < 0)
		{
			Console.WriteLine("no arm shows " + (icon == null ? "that" : icon.name));
			return;
		}
		Vector3 centre = menu.Center.transform.localPosition;
		float a = arm * 60f * Mathf.Deg2Rad;
		Vector2 down = OnScreen(menu.transform, centre);
		// Arm i lies at i times 60 degrees, and the finger lifts three radii out. Arm 2 on a
		// radius-32 menu lifts at 120 degrees, about (-48, 83) from the centre.
		Vector2 up = OnScreen(menu.transform, centre + 3f * menu.Radius * new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0f));
		MetaGesture g = menu.GetComponent<MetaGesture>();
		g.Begin(down);
		g.Move(up);
		g.End(up);
	}

	// The screen point that the project's code (ScreenToWorldPoint, then worldToLocalMatrix) turns back into this local point.
	static Vector2 OnScreen(Transform space, Vector3 local)
	{
		Vector3 s = Camera.main.WorldToScreenPoint(space.TransformPoint(local));
		return new Vector2(s.x, s.y);
	}

	// The arms the menu offers now: an option is set on them and visible (PieMenu keeps both private).
	static IEnumerable<int> Offered(PieMenu menu)
	{
		// Both private arrays are read by name. enabled is indexed like options, so it must be at
		// least as long.
		Sprite[] options = (Sprite[])Field(menu, "myOptions");
		bool[] enabled = (bool[])Field(menu, "myQEnabled");
		if (options == null) yield break;
		for (int i = 0; i < menu.Arms.Length && i < options.Length; i++)
			if (options[i] != null && enabled[i])
				yield return i;
	}

	static object Field(object o, string name)
	{
		return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
	}

	public static string Look()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("scene " + SceneManager.GetActiveScene().buildIndex);
		// Only active UI texts with some text are listed. A label inside a player area is prefixed
		// with that area's name.
		foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
			if (t.gameObject.activeInHierarchy && !string.IsNullOrEmpty(t.text))
			{
				ViewPlayer pa = t.GetComponentInParent<ViewPlayer>();   // a seat's label: say whose
				sb.AppendLine((pa != null ? pa.name + " " : "") + t.name + ": " + t.text.Replace("\n", " "));
			}
		foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType<TextMesh>())
			if (t.gameObject.activeInHierarchy && !string.IsNullOrEmpty(t.text))
				sb.AppendLine(t.name + " " + Cell(t.transform.position) + ": " + t.text.Replace("\n", " "));

		if (Scenes.MainMenu != null)
		{
			foreach (ViewLogin seat in Scenes.MainMenu.Terminal)
				sb.AppendLine(Seat(seat.TablePosition, seat.LoginMenu));
			sb.AppendLine("Play: " + ((bool)Field(Scenes.MainMenu.PlayButton, "QActive") ? "on" : "off"));
		}
		if (Scenes.GameView != null)
		{
			View v = Scenes.GameView;
			foreach (ViewPlayer pa in v.PlayerAreas.Where(pa => pa.gameObject.activeInHierarchy))
			{
				GameObject[] shown = { pa.PlaceRibbon, pa.AchievementTimid, pa.AchievementMostGemsLost, pa.AchievementHighestScore,
					pa.AchievementDeepestExplored, pa.AchievementBold, pa.AchievementSkynet, pa.CatchGame.gameObject };
				// The ribbon is reported by its sprite name, which gives the place. The other
				// objects are reported by their object names.
				string extra = string.Join(", ", shown.Where(o => o.activeSelf)
					.Select(o => o == pa.PlaceRibbon ? o.GetComponent<Image>().sprite.name : o.name));
				sb.AppendLine(Seat(pa.TablePosition, pa.OptionMenu) + (extra.Length > 0 ? " | " + extra : ""));
			}
			for (int i = 0; i < v.myPlayerTokens.Length; i++)
				if (v.myPlayerTokens[i] != null)
					sb.AppendLine("token " + i + " " + Cell(v.myPlayerTokens[i].transform.position) + " size " + v.myPlayerTokens[i].transform.localScale.x.ToString("F2", CultureInfo.InvariantCulture));
			if (v.TheSpider.activeInHierarchy)
				sb.AppendLine("The Spider " + Cell(v.TheSpider.transform.position));
			GameObject[] dialogs = { v.AdventureTextDialog, v.MonkeyAdventureTextDialog, v.ThreeCardMonteDialog, v.OpeningTutorialDialog, v.StatsPanel };
			string open = string.Join(", ", dialogs.Where(d => d.activeInHierarchy).Select(d => d.name));
			sb.AppendLine("dialogs: " + (open.Length > 0 ? open : "none"));
		}
		return sb.ToString();
	}

	// The room a point lies in (rooms lie 6 units apart; the camp is (-1,0))
	static string Cell(Vector3 p)
	{
		// For example, x = -6 gives -1 for the camp. Mathf.RoundToInt sends halves to the even
		// number, so x = 3 gives 0 and x = 9 gives 2.
		return "(" + Mathf.RoundToInt(p.x / 6f) + "," + Mathf.RoundToInt(p.y / 6f) + ")";
	}

	static string Seat(int pos, PieMenu menu)
	{
		Sprite centre = menu.Center.myOptionIcon.sprite;
		// A hidden menu reports no offers, only its centre icon.
		string offers = menu.gameObject.activeInHierarchy
			? string.Join(", ", Offered(menu).Select(i => menu.Arms[i].myOptionIcon.sprite.name))
			: "";
		return "seat " + pos + ": " + (centre == null ? "-" : centre.name) + (offers.Length > 0 ? " | offers " + offers : "");
	}
}
