using UnityEngine;
using TouchScript.Gestures;

/// <summary>
/// Arms sit at multiples of 60°, so option i, arm i and touch sector i all line up, with at most
/// six sectors.
/// </summary>
public class PieMenu : MonoBehaviour
{
	[Header("Pie Menu Visuals")]
	public PieMenuOption Center;
	public PieMenuOption[] Arms;

	[Header("Radius of Pie Menu Icons")]
	public float Radius;
	
	private Sprite myCurrentIcon;
	private Sprite[] myOptions;
	private bool[] myQEnabled;
	private bool myQInteractable = true;
	private int myCurrentSelection = -1;
	private int myNewSelection = -1;
	private System.Action<int,bool> myCallback;
	private MetaGesture myPan;
	private Vector3 myCenterLocalPos;
	private Vector3[] myArmEnds;
	private float myArmDefaultAngle;
	private bool myQCanSelect;
	private float myPercentOpen, myGoalPercentOpen;

	//----------------------------------------------------------------------
	// Lets outside world set list of options
	//----------------------------------------------------------------------
	public void options(Sprite[] options, System.Action<int, bool> cb, params float[] turnAngles)
	{
		myQInteractable = true;
		myCurrentSelection = -1;
		// Each call replaces both arrays with ones sized to the new option list. Options with no
		// matching arm are still stored.
		myOptions = new Sprite[options.Length];
		myQEnabled = new bool[options.Length];
		for (int i=0; i<options.Length; i++)
		{
			myOptions[i] = options[i];
			myQEnabled[i] = true;

			if (options[i] != null && i < Arms.Length)
			{
				// by default, a menu option will point north (angle 0):
				float armAngle = myArmDefaultAngle;

				if (Logic.I.GameView != null)
				{
					// STAY and SPHINX_A need turnAngles[0], and SPHINX_B needs turnAngles[1].
					// Passing fewer angles throws when those icons appear.
					if (options[i] == Logic.I.GameView.OptionIcons[(int)Model.Options.LEAVE])
						armAngle = 180f;					
					else if (options[i] == Logic.I.GameView.OptionIcons[(int)Model.Options.STAY])
						armAngle = turnAngles[0];							
					else if (options[i] == Logic.I.GameView.OptionIcons[(int)Model.Options.SPHINX_A])
						armAngle = turnAngles[0];							
					else if (options[i] == Logic.I.GameView.OptionIcons[(int)Model.Options.SPHINX_B])
						armAngle = turnAngles[1];							
				}

				Arms[i].setOption(options[i], armAngle);
			}
		}

		myCallback = cb;
	}

	//----------------------------------------------------------------------
	// Lets outside world make individual options visible or not:
	//----------------------------------------------------------------------
	public void optionVisibility(params bool[] qEnabled)
	{
		// Only the first qEnabled.Length entries change, and the rest keep their state. More
		// entries than options throw.
		for (int i = 0; i < qEnabled.Length; i++)
		{
			myQEnabled[i] = qEnabled[i];		
		}
	}

	//----------------------------------------------------------------------
	// Lets outside world set the doorway icon that appears in the middle of the menu
	//----------------------------------------------------------------------
	public void currentIcon(Sprite s)
	{
		myCurrentIcon = s;
		// During a touch the center is left alone. The stored icon is applied when the touch ends.
		if (!myQCanSelect)
			Center.setOption(myCurrentIcon, myArmDefaultAngle);
	}

	//----------------------------------------------------------------------
	// Determines whether menu can be opened or not:
	//----------------------------------------------------------------------
	public void qInteractable(bool qInteract)
	{
		myQInteractable = qInteract;
	}

	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	void Awake()
	{
		// Arm 0's starting z-rotation is taken as the "north" angle for every option and for the
		// center.
		myArmDefaultAngle = Arms[0].transform.eulerAngles.z;

		// Touch manipulation stuff:
		myPan = GetComponent<MetaGesture>();
		// TouchBegan passes true so a new touch clears the previous choice. TouchMoved only
		// re-evaluates it.
		myPan.TouchBegan += (object sender, MetaGestureEventArgs e) => {processActiveMenu(e.Touch.Position, true); };
		myPan.TouchMoved += (object sender, MetaGestureEventArgs e) => {processActiveMenu(e.Touch.Position, false); };
		myPan.TouchEnded += (object sender, MetaGestureEventArgs e) => {processMenuDone(); };
	
		// Establish initial positions of menu options:
		myCenterLocalPos = Center.transform.localPosition;
		myArmEnds = new Vector3[Arms.Length];
		for (int i=0; i<Arms.Length; i++)
		{	
			// Arm i ends at angle i·60°, at distance 2·Radius, rounded to whole units. With Radius
			// 50, arm 1 ends at (50, 86.6), which becomes (50, 87) plus the center offset.
			Vector3 globalArmEnd = 2*Radius*new Vector3(Mathf.Cos(i*Mathf.Deg2Rad*60f), Mathf.Sin(i*Mathf.Deg2Rad*60f), 0f);
			globalArmEnd.x = Mathf.RoundToInt(globalArmEnd.x) + myCenterLocalPos.x;
			globalArmEnd.y = Mathf.RoundToInt(globalArmEnd.y) + myCenterLocalPos.y;
			myArmEnds[i] = globalArmEnd;
		}
		foreach (var opt in Arms)
		{
			opt.transform.localPosition = Center.transform.localPosition;
			opt.qSelected(false, 0f);
		}
	}

	//----------------------------------------------------------------------
	// Process a touch on the pie menu:
	//----------------------------------------------------------------------
	private void processActiveMenu(Vector3 pos, bool qStart)
	{
		// When not interactable the menu stays closed and no selection is made. Otherwise a new
		// touch first reports (-1, false) so listeners drop the old choice.
		if (!myQInteractable)
		{
			myGoalPercentOpen = 0f;
			return;
		}

		// Reset selection:
		if (qStart)
			myCallback(-1, false);

		myQCanSelect = true;

		// make local to menu's coordinate system:
		pos.z += GetComponentInParent<Canvas>().planeDistance;
		// The z offset by the canvas plane distance makes the screen point land on the canvas
		// plane.
		pos = Camera.main.ScreenToWorldPoint(pos);
		pos = transform.worldToLocalMatrix.MultiplyPoint(pos) - myCenterLocalPos;

		// menu goal is to be open:
		myGoalPercentOpen = 1f;
		myNewSelection = -1;

		// compute option selected, if any:
		float d = pos.magnitude;
		// Only touches in the ring from Radius to 5·Radius select anything. The inner disk and
		// anything beyond the ring give -1.
		if (d >= Radius && d <= 5f*Radius)
		{
			// 0 <= angle < 360:
			int iAngle = Mathf.RoundToInt(Mathf.Atan2(pos.y, pos.x)*Mathf.Rad2Deg);
			// Atan2 is mapped to -30..329, so each 60° sector is centered on an arm. For example,
			// 90° gives (90+30)/60 = 2, and -31° becomes 329, giving 5.
			if (iAngle < -30)
				iAngle += 360;
			myNewSelection = (iAngle + 30)/60;

			// Sectors with no option, a null icon or a disabled flag select nothing. When nothing
			// new is chosen, the previously confirmed arm stays highlighted.
			if (myNewSelection >= myOptions.Length || myOptions[myNewSelection] == null || !myQEnabled[myNewSelection])
				myNewSelection = -1;
		}

		// update the visuals of the menu arms (option selected or not?)
		for (int i=0; i<Arms.Length; i++)
			Arms[i].qSelected((myNewSelection == -1 && myCurrentSelection == i) || myNewSelection == i);
		
		// center is currently never selected:
		Center.qSelected(false);
	}

	//----------------------------------------------------------------------
	// When menu done selection, let's process it:
	//----------------------------------------------------------------------
	private void processMenuDone()
	{
		myQCanSelect = false;
		myGoalPercentOpen = 0f;
		// Releasing outside every valid sector keeps the old choice. That choice, which may be -1,
		// is still reported with true.
		if (myNewSelection != -1)
			myCurrentSelection = myNewSelection;
		myCallback(myCurrentSelection, true);
		foreach (var opt in Arms)
			opt.qSelected(false);
		Center.setOption(myCurrentIcon, myArmDefaultAngle);
		Center.qSelected(myQInteractable);
	}

	//----------------------------------------------------------------------
	// Moves the arm icons into position if the menu is open:
	// Pops them back to center when closed.
	//----------------------------------------------------------------------
	private void Update()
	{
		// Nothing moves until options() has been called.
		if (myOptions == null)
			return;

		// Closing snaps shut at once. Opening eases toward the goal by a factor of 10·deltaTime
		// each frame.
		if (Mathf.Approximately(myGoalPercentOpen, 0f))
			myPercentOpen = 0f;
		else
		{
			myPercentOpen = Mathf.Lerp(myPercentOpen, myGoalPercentOpen, Time.deltaTime*10f);
		}

		for (int i=0; i<Arms.Length; i++)
		{
			// Disabled or empty options stay at the center while the rest slide out.
			Arms[i].transform.localPosition = Vector3.Lerp(myCenterLocalPos, myArmEnds[i], myOptions[i] == null || !myQEnabled[i] ? 0f : myPercentOpen);
		}
	}
}
