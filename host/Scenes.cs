// The two scenes, built as Unity's editor would have saved them: objects, components and every field the scripts read.
// Art is blank: sprites, materials and clips carry only a name (and a clip its length).
using System;
using System.Reflection;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each scene build fills these statics and clears the other scene's one, so Table can tell which
/// scene is up from which reference is null. BuildTitle and BuildGame are the builders for scenes 0
/// and 1.
/// </summary>
public static class Scenes
{
	// What the host's commands reach in the current scene.
	public static ViewMainMenu MainMenu;
	/// <summary>
	/// Both scenes set this. The title puts it straight on the canvas; the game puts it inside the
	/// Stats Panel's content. Table's stats command writes into whichever one the current scene
	/// made.
	/// </summary>
	public static Text StatsText;
	public static View GameView;

	static Transform ourPrefabs;   // inactive root: prefabs only run as clones

	// ---------------------------------------------------------------- helpers
	static GameObject Go(string name, Transform parent, bool ui = false)
	{
		GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		// With worldPositionStays false the child keeps its local pose. Positions set later
		// through localPosition are therefore offsets from the parent.
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>
	/// The helpers below build a scene one object at a time. With a null parent the object is left
	/// at the scene root.
	/// </summary>
	static T Add<T>(string name, Transform parent, bool ui = false) where T : Component
	{
		return Go(name, parent, ui).AddComponent<T>();
	}

	static Sprite Spr(string name) { return new Sprite() { name = name }; }
	static Material Mat(string name) { return new Material() { name = name }; }

	static Image Img(string name, Transform parent, Sprite s = null)
	{
		Image i = Add<Image>(name, parent, true);
		// A passed sprite is used as given. Otherwise each image gets a new sprite of its own,
		// named after the object.
		i.sprite = s ?? Spr(name);
		return i;
	}

	static Text Txt(string name, Transform parent, string text = "")
	{
		Text t = Add<Text>(name, parent, true);
		t.text = text;
		return t;
	}

	static TextMesh Label(string name, Transform parent) { return Add<TextMesh>(name, parent); }

	static AudioSource Sound(string name, Transform parent, float length)
	{
		AudioSource a = Add<AudioSource>(name, parent);
		a.clip = new AudioClip() { name = name, length = length };
		return a;
	}

	static Vector3 OnTable(int seat, float rx, float ry)
	{
		// Seat 0 sits at -90 degrees, the bottom of the ellipse, and each later seat is 40 degrees
		// further clockwise, so nine seats close the ring. Seat 1 with rx 780 and ry 420: a = -130
		// degrees, giving about (-501, -322). Seat 8 at -410 degrees, the same as -50, mirrors it
		// at about (501, -322).
		float a = (-90f - 40f * seat) * Mathf.Deg2Rad;
		return new Vector3(rx * Mathf.Cos(a), ry * Mathf.Sin(a), 0f);
	}

	static void MakeCamera(Vector3 at)
	{
		Camera c = Add<Camera>("Main Camera", null);
		c.transform.position = at;
	}

	// The canvas lies where the camera's screen points land (camera z + planeDistance): one unit = one pixel.
	static Canvas MakeCanvas(Vector3 camera, float planeDistance)
	{
		Canvas c = Add<Canvas>("Canvas", null, true);
		c.planeDistance = planeDistance;
		// Title: camera z -10 and distance 10 put the canvas at z 0. Game: camera (6,-8,-50) and
		// distance 30 put it at (6,-8,-20).
		c.transform.position = camera + Vector3.forward * planeDistance;
		return c;
	}

	static void Prefabs()
	{
		// BuildTitle and BuildGame call this before anything is parented to ourPrefabs. Otherwise
		// Bats, Line and Dungeon would hang their prefabs under the previous build's root, or at
		// the scene root if none was made yet.
		GameObject root = Go("Prefabs", null);
		root.SetActive(false);
		ourPrefabs = root.transform;
	}

	// A pie menu: centre and its arms (60 degrees apart), each with its select timer and option icon.
	static PieMenu Pie(string name, Transform parent, float radius, int arms)
	{
		PieMenu pie = Add<PieMenu>(name, parent, true);
		// Table.Release and Table.Command drive this gesture directly with Begin, Move and End.
		pie.gameObject.AddComponent<MetaGesture>();
		pie.Radius = radius;
		pie.Center = PieOption("Center", pie.transform);
		// Table.Release reaches arm i at i times 60 degrees, so the login menu's 4 arms cover 0 to
		// 180 degrees and the option menu's 6 cover the full circle.
		pie.Arms = new PieMenuOption[arms];
		for (int i = 0; i < arms; i++)
			pie.Arms[i] = PieOption("Arm " + i, pie.transform);
		return pie;
	}

	static PieMenuOption PieOption(string name, Transform parent)
	{
		PieMenuOption o = Add<PieMenuOption>(name, parent, true);
		o.mySelectTimer = Img("Timer", o.transform);
		// The icon is added bare, with no sprite set here. Table matches arms by the exact Sprite
		// object this image holds.
		o.myOptionIcon = Add<Image>("Icon", o.transform, true);
		return o;
	}

	static void Audio()
	{
		AudioManager am = Add<AudioManager>("Audio Manager", null);
		foreach (FieldInfo f in typeof(AudioManager).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			// Every public AudioSource or AudioSource[] field is filled: OpeningNarration's clips
			// last 5 seconds, all others 1.5. Fields of other types are left alone.
			float length = f.Name == "OpeningNarration" ? 5f : 1.5f;
			if (f.FieldType == typeof(AudioSource))
				f.SetValue(am, Sound(f.Name, am.transform, length));
			else if (f.FieldType == typeof(AudioSource[]))
			{
				// The array comes from AudioManager itself, with its length already set. This loop
				// only puts a new named source in each slot.
				AudioSource[] list = (AudioSource[])f.GetValue(am);
				for (int i = 0; i < list.Length; i++)
					list[i] = Sound(f.Name + " " + i, am.transform, length);
			}
		}
	}

	static ViewBatGenerator Bats(string name, Transform parent, bool qMainMenu)
	{
		ViewBatGenerator g = Add<ViewBatGenerator>(name, parent);
		// True for the title's bats, false for the dungeon's swarm (see Dungeon).
		g.QMainMenu = qMainMenu;
		// The bat prefab is a plain object with one child sprite, "Wings". It sits under the
		// inactive prefab root.
		g.BatPrefab = Go("Bat", ourPrefabs);
		Add<SpriteRenderer>("Wings", g.BatPrefab.transform).sprite = Spr("Bat");
		g.BatSwarmAudio = Sound("BatSwarm", g.transform, 2f);
		return g;
	}

	static TexturedLine Line()
	{
		// The title uses this as the menu's line prefab. The game hands its GameObject to the
		// player token.
		TexturedLine line = Add<TexturedLine>("Line", ourPrefabs);
		line.gameObject.AddComponent<MeshRenderer>().material = Mat("Line");
		return line;
	}

	// ---------------------------------------------------------------- scene 0: title
	public static void BuildTitle()
	{
		// Clearing GameView makes Table refuse pick, ai, ev and catch while the title is up.
		// BuildGame clears MainMenu in the same way.
		GameView = null;
		Prefabs();
		Vector3 cam = new Vector3(0f, 0f, -10f);
		MakeCamera(cam);
		Canvas canvas = MakeCanvas(cam, 10f);

		Logic logic = Add<Logic>("Logic", null);
		ViewMainMenu menu = Add<ViewMainMenu>("Main Menu", canvas.transform, true);
		// Logic and the host's Scenes.MainMenu refer to the same menu object.
		logic.MainMenuView = MainMenu = menu;

		Image play = Img("Play", canvas.transform);
		play.gameObject.AddComponent<TapGesture>();
		FadeButton button = play.gameObject.AddComponent<FadeButton>();
		button.InactiveAlpha = 0.3f;
		// The play button starts inactive. Table's look command reads its private QActive to
		// report on or off.
		button.StartActive = false;
		button.OnTappedCallbacks = new Button.ButtonClickedEvent();
		// Tapping Play, which Table's play command does through this TapGesture, runs
		// logic.startGame(1).
		button.OnTappedCallbacks.AddListener(() => logic.startGame(1));
		menu.PlayButton = button;

		// Each sprite here is one object shared by all nine seats. Table.Release compares icons by
		// reference, so a seat's AddHuman, AddAI and RemovePlayer must be the very sprites its
		// login menu shows.
		Sprite nobody = Spr("Nobody"), human = Spr("AddHuman"), remove = Spr("RemovePlayer"), ai = Spr("AddAI"), selecting = Spr("Selecting");
		menu.Terminal = new ViewLogin[9];
		for (int i = 0; i < 9; i++)
		{
			ViewLogin seat = Add<ViewLogin>("Seat " + i, canvas.transform, true);
			// Login seats use an ellipse of 780 by 420. The game's player areas use 780 by 400.
			seat.transform.localPosition = OnTable(i, 780f, 420f);
			seat.TablePosition = i;
			seat.Nobody = nobody; seat.AddHuman = human; seat.RemovePlayer = remove; seat.AddAI = ai; seat.SelectingSprite = selecting;
			seat.LoginMenu = Pie("Login Menu", seat.transform, 32f, 4);   // ViewLogin offers 4 options: PieMenu.Update needs no more arms
			menu.Terminal[i] = seat;
		}
		menu.LinePrefab = Line();

		Audio();
		Bats("Bat Generator", null, true);
		StatsText = Txt("Statistics", canvas.transform);
		StatsText.transform.localPosition = new Vector3(0f, -200f, 0f);
		Turn_Move turner = Add<Turn_Move>("Title Gem", null);
		turner.TurnZ = 10f;
		// The gem model is a child of the turning object, so it turns with it.
		Add<MeshRenderer>("Gem", turner.transform).material = Mat("Title Gem");
	}

	// ---------------------------------------------------------------- scene 1: game
	public static void BuildGame()
	{
		MainMenu = null;
		Prefabs();
		Vector3 cam = new Vector3(6f, -8f, -50f);
		MakeCamera(cam);
		Canvas canvas = MakeCanvas(cam, 30f);   // View.LateUpdate keeps planeDistance = -20 - camera z

		Logic logic = Add<Logic>("Logic", null);
		Audio();
		View view = Add<View>("View", null);
		logic.GameView = GameView = view;
		view.OverlayCanvas = canvas;

		// Slot i holds a sprite named after the Model.Options member whose value is i, or a
		// blank-named sprite if none has that value. Table's pick command indexes this array by
		// the option's numeric value.
		view.OptionIcons = new Sprite[32];
		for (int i = 0; i < 32; i++)
			view.OptionIcons[i] = Spr(Enum.IsDefined(typeof(Model.Options), i) ? ((Model.Options)i).ToString() : "");

		view.DungeonValue = Txt("Dungeon Value", canvas.transform);
		view.DungeonValue.transform.localPosition = new Vector3(0f, 480f, 0f);
		view.ShareValue = Txt("Share Value", canvas.transform);
		view.ShareValue.transform.localPosition = new Vector3(-120f, 420f, 0f);
		view.LairOddsValue = Txt("Lair Odds Value", canvas.transform);
		view.LairOddsValue.transform.localPosition = new Vector3(120f, 420f, 0f);
		// These two labels are listed in HideOnGameOver; the dungeon value label is not.
		view.HideOnGameOver = new GameObject[] { view.ShareValue.gameObject, view.LairOddsValue.gameObject };

		view.PlayerAreas = new ViewPlayer[9];
		for (int i = 0; i < 9; i++)
			view.PlayerAreas[i] = PlayerArea(i, canvas.transform);

		view.AdventureTextDialog = Go("Adventure Text Dialog", canvas.transform, true);
		view.AdventureTextDialog.AddComponent<Image>().sprite = Spr("Scroll");
		Txt("Adventure Text", view.AdventureTextDialog.transform);
		view.MonkeyAdventureTextDialog = Img("Monkey Adventure Dialog", canvas.transform).gameObject;
		view.ThreeCardMonteDialog = ThreeCards(canvas.transform).gameObject;
		view.OpeningTutorialDialog = Img("Opening Tutorial Dialog", canvas.transform).gameObject;

		view.StatsPanel = Img("Stats Panel", canvas.transform).gameObject;
		GameObject content = Go("Content", view.StatsPanel.transform, true);
		StatsText = Txt("Stats", content.transform);
		// The panel starts hidden. Table's stats command still reads StatsText's text directly.
		view.StatsPanel.SetActive(false);

		view.TheSpider = Go("The Spider", null);
		view.TheSpider.AddComponent<SpriteRenderer>().sprite = Spr("Spider");
		view.TheSpider.SetActive(false);   // RevealRooms shows it at the lair

		view.PlaceRibbons = new Sprite[9];
		// Slot i is the ribbon for place i + 1, so slot 0 is "Ribbon 1". Table's look prints the
		// ribbon's sprite name.
		for (int i = 0; i < 9; i++)
			view.PlaceRibbons[i] = Spr("Ribbon " + (i + 1));

		TexturedLine line = Line();
		ViewPlayerToken token = Add<ViewPlayerToken>("Player Token", ourPrefabs);
		// The token prefab holds the line prefab's GameObject, not its TexturedLine component.
		token.TexturedLinePrefab = line.gameObject;
		Add<SpriteRenderer>("Icon", token.transform);
		view.PlayerToken = token.gameObject;
		view.UIGemMaterial = Mat("UI Gem");
		view.RemitGemMaterial = Mat("Remit Gem");

		view.Dungeon = Dungeon();
	}

	static ViewPlayer PlayerArea(int seat, Transform canvas)
	{
		ViewPlayer pa = Add<ViewPlayer>("Player " + seat, canvas, true);
		// Seat 4, for example: -250 degrees gives about (-267, 376), near the top left of the
		// table.
		pa.transform.localPosition = OnTable(seat, 780f, 400f);
		pa.TablePosition = seat;
		Transform t = pa.transform;

		pa.HandIcon = Img("In-Hand Icon", t).gameObject;
		pa.HandGemsText = Txt("In-Hand Gems", t).gameObject;
		pa.HandGemIcon = Img("In-Hand Gem", t).gameObject;
		pa.ExpectedValue = Txt("Expected Value", t);
		// Table's ev command taps this gesture.
		pa.ExpectedValue.gameObject.AddComponent<TapGesture>();
		pa.ChestIcon = Img("Chest Icon", t).gameObject;
		pa.ChestMoneyText = Txt("Chest Money", t).gameObject;
		pa.IgnotIcon = Img("Gold Bar Icon", t).gameObject;
		pa.IgnotCountText = Txt("Gold Bar Count", t).gameObject;
		pa.HandIcon.transform.localPosition = new Vector3(-60f, 40f, 0f);
		pa.HandGemIcon.transform.localPosition = new Vector3(-30f, 40f, 0f);
		pa.ChestIcon.transform.localPosition = new Vector3(60f, 40f, 0f);
		pa.IgnotIcon.transform.localPosition = new Vector3(60f, -40f, 0f);

		// Six arms at 60 degrees apart fill the whole circle around the option menu's centre.
		pa.OptionMenu = Pie("Option Menu", t, 32f, 6);
		pa.CatchGame = CatchGame(t);
		pa.ThievingMonkey = Img("Thieving Monkey", t).gameObject;

		pa.PlaceRibbon = Img("Place Ribbon", t).gameObject;
		pa.AchievementTimid = Img("Timid", t).gameObject;
		pa.AchievementMostGemsLost = Img("Most Gems Lost", t).gameObject;
		pa.AchievementHighestScore = Img("Highest Score", t).gameObject;
		pa.AchievementDeepestExplored = Img("Deepest Explored", t).gameObject;
		pa.AchievementBold = Img("Bold", t).gameObject;
		pa.AchievementSkynet = Img("Skynet", t).gameObject;
		return pa;
	}

	static ViewMiniGameCatch CatchGame(Transform parent)
	{
		ViewMiniGameCatch game = Add<ViewMiniGameCatch>("Catch Game", parent, true);
		// Table's catch command begins, moves and ends this gesture at one point, taken along the
		// game's local x axis.
		game.gameObject.AddComponent<MetaGesture>();
		game.FallingArea = Go("Falling Area", game.transform, true);
		game.Catcher = Img("Catcher", game.transform).gameObject;
		game.Instructions = Txt("Instructions", game.transform, "Drag to catch").gameObject;
		// The tossed gem, coin and web are inactive prefabs. They only show up as clones made by
		// the catch game.
		game.GemPrefab = Img("Tossed Gem", ourPrefabs).gameObject;
		game.CoinPrefab = Img("Tossed Coin", ourPrefabs).gameObject;
		game.WebPrefab = Img("Tossed Web", ourPrefabs).gameObject;
		return game;
	}

	static ViewThreeCardDialog ThreeCards(Transform parent)
	{
		ViewThreeCardDialog d = Add<ViewThreeCardDialog>("Three Card Monte Dialog", parent, true);
		d.gameObject.AddComponent<Image>().sprite = Spr("Carnie");
		d.Title = Txt("Title", d.transform);
		for (int i = 0; i < 3; i++)
		{
			GameObject card = Img("Card " + (i + 1), d.transform).gameObject;
			// The cards sit at x -150, 0 and 150.
			card.transform.localPosition = new Vector3(-150f + 150f * i, 0f, 0f);
			// These arrays are not allocated here. ViewThreeCardDialog must already hold arrays of
			// at least three slots.
			d.Cards[i] = card;
			d.CardText[i] = Txt("Card Text", card.transform);
			d.CardGemImage[i] = Img("Card Gem", card.transform);
			// Labels read CARD_1, CARD_2 and CARD_3.
			d.CardLabels[i] = Txt("Card Label", card.transform, "CARD_" + (i + 1)).gameObject;
		}
		return d;
	}

	static ViewDungeon Dungeon()
	{
		ViewDungeon d = Add<ViewDungeon>("Dungeon", null);
		d.BatSwarm = Bats("Bat Swarm", d.transform, false);
		d.GemNormal = Mat("Gem Normal"); d.GemUI = Mat("Gem UI"); d.GemGlow = Mat("Gem Glow");

		d.RevealCube = Go("Reveal Cube", ourPrefabs);
		d.RevealCube.AddComponent<MeshRenderer>().material = Mat("Reveal");

		ViewMasterGem gem = Add<ViewMasterGem>("Master Gem", ourPrefabs);
		GameObject model = Go("Gem", gem.transform);
		// The master gem shares the dungeon's GemNormal material object.
		model.AddComponent<MeshRenderer>().material = d.GemNormal;
		model.AddComponent<LocalRotate>().LocalYDegPerSec = 30f;
		gem.NumbersGemsLabel = Label("Gems", gem.transform);
		gem.Underscore = Go("Underscore", gem.transform);
		d.MasterGem = gem.gameObject;

		// Five master coin prefabs, named "Master Coins 1" through "Master Coins 5". Each has a
		// coin mesh, a count label and an underscore.
		d.MasterCoins = new GameObject[5];
		for (int i = 0; i < d.MasterCoins.Length; i++)
		{
			ViewMasterCoin coin = Add<ViewMasterCoin>("Master Coins " + (i + 1), ourPrefabs);
			Add<MeshRenderer>("Coin", coin.transform).material = Mat("Coin");
			coin.NumberCoinsLabel = Label("Coins", coin.transform);
			coin.Underscore = Go("Underscore", coin.transform);
			d.MasterCoins[i] = coin.gameObject;
		}

		d.GemRoomPrefab = Room("Gem Room");
		d.WarningRoomPrefab = Room("Warning Room");
		d.DangerRoomPrefab = Room("Danger Room");
		d.LootRoomPrefab = Room("Loot Room");
		// The loot room is a normal Room prefab with ViewRoomLoot added. The loot model holds a
		// gold bar turning 30 degrees a second, plus a single value label.
		ViewRoomLoot loot = d.LootRoomPrefab.AddComponent<ViewRoomLoot>();
		loot.LootModelTransform = Go("Loot Model", d.LootRoomPrefab.transform).transform;
		loot.LootTransform = Go("Loot", loot.LootModelTransform).transform;
		loot.LootTransform.gameObject.AddComponent<LocalRotate>().LocalYDegPerSec = 30f;
		loot.LootTransform.gameObject.AddComponent<MeshRenderer>().material = Mat("Gold Bar");
		loot.LootValueLabel = new TextMesh[] { Label("Loot Value", d.LootRoomPrefab.transform) };

		// Enum.GetNames lists the names in order of their values, so slot i is the room for the
		// i-th adventure by value.
		string[] adventures = Enum.GetNames(typeof(Model.Adventures));
		d.AdventureRoomPrefab = new GameObject[adventures.Length];
		for (int i = 0; i < adventures.Length; i++)
			d.AdventureRoomPrefab[i] = Room(adventures[i] + " Room");
		d.AdventurePoisonedSpider = Go("Poisoned Spider", ourPrefabs);
		d.AdventurePoisonedSpider.AddComponent<SpriteRenderer>().sprite = Spr("Poisoned Spider");

		ViewWalls walls = Add<ViewWalls>("Walls", ourPrefabs);
		walls.Top = Add<SpriteRenderer>("Top", walls.transform);
		walls.Sides = new SpriteRenderer[4];
		// Four side renderers and one top. Each Open set holds exactly one sprite.
		for (int i = 0; i < 4; i++)
			walls.Sides[i] = Add<SpriteRenderer>("Side " + i, walls.transform);
		walls.Open0 = new Sprite[] { Spr("Open0") };
		walls.Open01 = new Sprite[] { Spr("Open01") };
		walls.Open02 = new Sprite[] { Spr("Open02") };
		walls.Open012 = new Sprite[] { Spr("Open012") };
		walls.Open0123 = new Sprite[] { Spr("Open0123") };
		d.WallsPrefab = walls.gameObject;
		return d;
	}

	// A room prefab: floor and one spot light (ViewRoomLights dims it).
	static GameObject Room(string name)
	{
		GameObject room = Go(name, ourPrefabs);
		Add<MeshRenderer>("Floor", room.transform).material = Mat(name);
		Light light = Add<Light>("Light", room.transform);
		light.intensity = 1f;
		light.spotAngle = 60f;
		// The room's one light is the only entry in its lights list.
		room.AddComponent<ViewRoomLights>().Lights = new Light[] { light };
		return room;
	}
}
