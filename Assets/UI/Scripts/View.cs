/*
 * Shows the game state on screen: it resolves table positions to player areas and tokens, builds
 * and updates dungeon rooms, slides dialogs in, and fills in end-of-game ribbons and achievements.
 * Most methods read the live model through Logic.I.State. at() finds the player area for a seat,
 * while myPlayerTokens is indexed by the seat directly. Token positions come from g2v, which
 * places a point around a grid cell at the seat's angle. campPlayers must run before advance,
 * retreat or changeIcon, because it creates the tokens they use.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using System;

public class View : MonoBehaviour
{
	[Header("Prefabs")]
	public Sprite[] OptionIcons = new Sprite[32];
	/// <summary>
	/// Indexed by table position and filled by campPlayers.
	/// </summary>
	public ViewPlayerToken[] myPlayerTokens = new ViewPlayerToken[Model.MAX_PLAYERS];
	// this is how we will track the player's movement, bumping animation aside:
	private static float[] myTokenAngles = new float[]{-36f, -72f, -108f, -144f, 144f, 108f, 72f, 36f, 0f};
	/// <summary>
	/// Indexed by table position like myTokenAngles; campPlayers moves each token's first child
	/// this far along -z.
	/// </summary>
	private static float[] myTokenHeight = new float[]{1.1f, 1f, 0.9f, 0.8f, 1f, 0.9f, 1f, 1.1f, 1.2f};

	[Header("UI Elements")]
	public ViewDungeon Dungeon;
	public Canvas OverlayCanvas;
	public ViewPlayer[] PlayerAreas;
	public Text DungeonValue;
	public Text ShareValue;
	public Text LairOddsValue;
	public GameObject[] HideOnGameOver;
	public GameObject PlayerToken;
	public Material UIGemMaterial;
	public Material RemitGemMaterial;
	public GameObject TheSpider;
	public Sprite[] PlaceRibbons;
	public GameObject AdventureTextDialog;
	public GameObject MonkeyAdventureTextDialog;
	public GameObject ThreeCardMonteDialog;
	public GameObject OpeningTutorialDialog;
	public GameObject StatsPanel;

	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	void Start()
	{
		AdventureTextDialog.SetActive(false);
		MonkeyAdventureTextDialog.SetActive(false);
		ThreeCardMonteDialog.SetActive(false);
		OpeningTutorialDialog.SetActive(false);
	}
	
	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	void LateUpdate()
	{
		// planeDistance is -20 minus the camera's z, so a camera at z -30 gives 10; PieMenu adds
		// this value when it turns touches into world points.
		OverlayCanvas.planeDistance = -20f - Camera.main.transform.position.z;
	}

	//----------------------------------------------------------------------
	// We endow each player with some state.
	// This is called when we actually know how many players there are.
	//----------------------------------------------------------------------
	public void initializePlayerAreas(Model m)
	{
		// Null slots are skipped, and an area is shown only if some player in the model sits at
		// its table position.
		foreach (var pa in PlayerAreas.Where(c => c != null))
		{
			var p = m.Players.Find(p2 => p2.TablePos == pa.TablePosition);
			pa.gameObject.SetActive(p != null);
		}
	}

	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	public void updatePlayerArea(int tablePos)
	{
		// at() throws if no area matches the seat, so this needs an area for every seat that has a
		// player.
		ViewPlayer pa = at(tablePos);
		Player p = Logic.I.State.at(tablePos);	
		pa.setInHand(p.InHand);
		pa.setInChest(p.InChest);
		pa.setIgnot(p.LootSold);
	}

	//----------------------------------------------------------------------
	// Update the label that says which dungeon floor we're on
	//----------------------------------------------------------------------
	public void setDungeonValue(int v)
	{
		// For v = 3 the label shows "Dungeon" on one line and "3 of 5" on the next.
		DungeonValue.text = "Dungeon\n" + v + " of 5";
	}

	//----------------------------------------------------------------------
	// Update the label that shows Remit's average share and the odds
	//----------------------------------------------------------------------
	public void setStats(float share, float odds)
	{
		// Share is shown to one decimal, so 2.44 becomes "2.4"; odds are a fraction, so 0.372
		// becomes "37%".
		ShareValue.text = share.ToString("F1");
		LairOddsValue.text = Mathf.RoundToInt(odds*100f).ToString() + "%";
	}

	//----------------------------------------------------------------------
	// This is special, and called only once, and setup for the 2011
	// edition where we don't use a chimney or an entrance tile.
	//----------------------------------------------------------------------
	public void swapEntrance()
	{
		Dungeon.swapEntrance();
	}

	//----------------------------------------------------------------------
	// Just draws a single room
	//----------------------------------------------------------------------
	public void showRoom(ModelRoom r)
	{
		// The room itself is always built. Adventure rooms also build the rooms that follow them:
		// the first next room for TwoGemsStayWithPrice, and the first two for Sphinx.
		Dungeon.buildFromModel(r);
		if (r.Type == ModelRoom.RoomType.ADVENTURE)
		{
			if (r.Adventure == Model.Adventures.TwoGemsStayWithPrice)
			{
				Dungeon.buildFromModel(r.NextRooms[0]);
			}
			else if (r.Adventure == Model.Adventures.Sphinx)
			{
				Dungeon.buildFromModel(r.NextRooms[0]);
				Dungeon.buildFromModel(r.NextRooms[1]);
			}
		}
	}

	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	public void updateRoom(Grid g)
	{
		// Looks up the room by grid cell in the live model and redraws it for the current player
		// count.
		ModelRoom r = Logic.I.State.Dungeon.roomAt(g);
		Dungeon.updateRoom(r, Logic.I.NumPlayers);
	}

	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	public void showOptions(int tablePos, List<Model.Options> options, params float[] turnAngles)
	{
		ViewPlayer pa = at(tablePos);
		// Choices made in the menu go to Logic.I.setOption, and the turn angles are passed on for
		// the arm directions; the center icon then starts as the NULL_SELECTION icon.
		pa.showOptions(options, Logic.I.setOption, turnAngles);
		pa.optionMenuIcon(OptionIcons[(int)Model.Options.NULL_SELECTION]);
	}
		
	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	public void campPlayers(Model m)
	{
		foreach (var p in m.Players)
		{
			// Each token starts at grid (-1,0), offset along the seat's angle, and is turned to
			// that angle plus 90°. For example, seat 8 (0°) gives position (-3.9, 0) and a
			// rotation of 90°.
			GameObject newToken = Instantiate(PlayerToken);
			myPlayerTokens[p.TablePos] = newToken.GetComponent<ViewPlayerToken>();
			newToken.transform.position = g2v(new Grid(-1,0), p.TablePos);
			newToken.transform.localRotation = Quaternion.Euler(0f, 0f, myTokenAngles[p.TablePos] + 90f);
			newToken.transform.GetChild(0).localPosition = Vector3.back*myTokenHeight[p.TablePos];	
		}
	}

	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	public void advance(int tablePos, Grid g)
	{
		ViewPlayerToken token = myPlayerTokens[tablePos];
		// The move starts from where the token is now and ends at cell g, using the 2.1 radius, so
		// tokens of different seats stop at different points of the same cell.
		token.moveTo(1.5f, 1.5f, token.transform.position, g2v(g, tablePos));
		token.showLine(true, Logic.I.GameView.at(tablePos).transform);
	}

	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	public void retreat(int tablePos, float time)
	{		
		ViewPlayerToken token = myPlayerTokens[tablePos];
		Player p = Logic.I.State.at(tablePos);
		List<Vector3> retreatPath = new List<Vector3>();
		// Walks Visited from newest to oldest and skips the newest entry when there is more than
		// one, using the 1.1 radius. The path then ends at grid (-1,0) with the 2.1 radius used by
		// campPlayers. For example, Visited [A,B,C] gives the path B, A, start.
		foreach (var r in p.Visited.Reverse<ModelRoom>().Skip(p.Visited.Count > 1 ? 1 : 0))
			retreatPath.Add(g2v(r.Pos, tablePos, false));
		retreatPath.Add(g2v(new Grid(-1,0), tablePos));
		// A Catmull-Rom spline with 25 segments per waypoint smooths the path over "time" seconds;
		// the linear ease keeps the pace even, and SetLookAt turns the token toward its direction
		// of travel in the top-down plane.
		token.transform.DOPath(retreatPath.ToArray(), time, PathType.CatmullRom, PathMode.TopDown2D, 25).SetLookAt(0.005f).SetEase(Ease.Linear);
		token.resize(0);
	}

	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	public void changeIcon(int tablePos, Model.Options option)
	{
		myPlayerTokens[tablePos].replaceIcon(OptionIcons[(int)option]);
	}	

	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	public void adventureDialogText(string say = null)
	{	
		// Null hides the dialog. Any other text is shown, and the panel restarts at x 640 and
		// slides to -330 over 1.5 s on each call.
		AdventureTextDialog.SetActive(say != null);
		if (say == null)
			return;

		AdventureTextDialog.SetActive(true);
		AdventureTextDialog.GetComponent<RectTransform>().localPosition = new Vector2(640, 160);
		AdventureTextDialog.GetComponentInChildren<Text>().text = say;
		AdventureTextDialog.GetComponent<RectTransform>().DOLocalMoveX(-330, 1.5f);
	}

	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	public void monkeyAdventureDialog(bool qShow)
	{	
		MonkeyAdventureTextDialog.SetActive(qShow);
		if (!qShow)
			return;

		MonkeyAdventureTextDialog.GetComponent<RectTransform>().localPosition = new Vector2(640, 160);
		MonkeyAdventureTextDialog.GetComponent<RectTransform>().DOLocalMoveX(-330, 1.5f);
	}

	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	public void threeCardMonteDialog(bool qShow, int part)
	{	
		if (!qShow)
		{
			// Hiding does not deactivate this panel; flipBack is called instead, and only if the
			// panel is active.
			if (ThreeCardMonteDialog.activeInHierarchy)
				ThreeCardMonteDialog.GetComponent<ViewThreeCardDialog>().flipBack();	
			return;
		}

		ThreeCardMonteDialog.SetActive(true);
		ThreeCardMonteDialog.GetComponent<RectTransform>().localPosition = new Vector2(640, 160);
		ThreeCardMonteDialog.GetComponent<ViewThreeCardDialog>().initDialog(part);
		// initDialog runs before the slide, and doTheMonte runs only after the 1 s slide to x -300
		// completes.
		ThreeCardMonteDialog.GetComponent<RectTransform>().DOLocalMoveX(-300, 1f).OnComplete(() => {ThreeCardMonteDialog.GetComponent<ViewThreeCardDialog>().doTheMonte();});
	}

	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	public void openingTutorialDialog(bool qShow)
	{	
		OpeningTutorialDialog.SetActive(qShow);
		if (!qShow)
			return;

		OpeningTutorialDialog.GetComponent<RectTransform>().localPosition = new Vector2(640, 160);
		OpeningTutorialDialog.GetComponent<RectTransform>().DOLocalMoveX(-200, 1.5f);
	}

	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	public void showGameOver()
	{
		Model m = Logic.I.State;
		// A place below this rank counts as a win, with 3 winners for more than 6 players and 2
		// otherwise; with 7 players, ranks 0, 1 and 2 win.
		int iWinningRank = Logic.I.NumPlayers > 6 ? 3 : 2;
		// Max throws on an empty player list; if several players tie for the most gems, each of
		// them gets that achievement.
		int bestNumGems = m.Players.Max(p => p.GemsTaken);
		foreach (var p in m.Players)
		{
			ViewPlayer pa = at(p.TablePos);
			// showOptions is called with no options and no callback.
			pa.showOptions(null, null);
			pa.showRibbon(PlaceRibbons[p.FinalRank], p.FinalRank < iWinningRank);
			// The flags, in order, are: never scared, most gems (ties included), chest equal to
			// the game's max score, depth equal to the max depth, scared four or more times, and
			// an AI player finishing first.
			pa.showAchievements(p.ScaredCount == 0,
								p.GemsTaken == bestNumGems,
								p.InChest == m.TheStats.MaxScore,
								p.DeepestExplored == m.TheStats.MaxDepth,
								p.ScaredCount >= 4,
								p.QAI && p.FinalRank == 0);
		}

		DungeonValue.text = "Game\nOver!";
		foreach (GameObject obj in HideOnGameOver)
			obj.SetActive(false);

		StatsPanel.SetActive(true);
		// The text combines this game's statistics with whatever Statistics.load returns, and is
		// written to the child found at path Content/Stats.
		StatsPanel.transform.FindChild("Content/Stats").GetComponent<Text>().text = m.TheStats.toText(Statistics.load());
	}

	//----------------------------------------------------------------------
	// Start with a subsquare grid translation for where the labyrinth tiles are...
	// ...then use the angles to get it radially out of the chimney.
	//----------------------------------------------------------------------
	private Vector3 g2v(Grid g, int tablePos, bool qIn = true)
	{
		// Grid cells are 6 units apart, and the point is pushed out from the cell by 2.1 (qIn) or
		// 1.1 at the seat's angle. For grid (2,1), seat 0 (-36°) and qIn, that gives x ≈ 12 + 1.70
		// = 13.70 and y ≈ 6 - 1.23 = 4.77.
		float rad = qIn ? 2.1f : 1.1f;
		float a = myTokenAngles[tablePos]*Mathf.Deg2Rad;
		return new Vector3(g.X*6 + rad*Mathf.Cos(a), g.Y*6 + rad*Mathf.Sin(a), 0f);
	}

	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	// Be the delegate to the encapsulated player area:
	//----------------------------------------------------------------------
	public ViewPlayer at(int tablePos)
	{
		// First throws if no non-null area has this table position.
		return PlayerAreas.First(pa => pa != null && pa.TablePosition == tablePos);
	}
}
