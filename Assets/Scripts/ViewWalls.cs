/*
 * Shows or hides the room's four side walls and, when ceiling data is given, picks a top sprite
 * and rotation from the set of open ceilings.
 */
using UnityEngine;

public class ViewWalls : MonoBehaviour {
	//////////////////////////////////////////////////
	[Header("UI Elements")]
	//////////////////////////////////////////////////

	public SpriteRenderer Top;
	public SpriteRenderer[] Sides;						// The sides of the prefab


	//////////////////////////////////////////////////
	[Header("Prefabs")]
	//////////////////////////////////////////////////

	public Sprite[] Open0;
	public Sprite[] Open01, Open02, Open012, Open0123;

	public void setWalls(bool[] walls, bool[] ceilings) {

		int idx = 0;
		for(int n = 0; n < 4; n++) {
			Sides[n].gameObject.SetActive(walls[n]);

			if(ceilings != null) {
				// Bit n is set when ceiling n is false: {false,true,false,true} gives 1|4 = 5,
				// which selects Open02 at 0°.
				idx |= ((ceilings[n] ? 0 : 1) << n);
			}
		}

		// Top
		if(ceilings == null) {
			// With no ceiling data, only the sides change and the top keeps its previous sprite
			// and rotation.
			return;
		}

		// idx 0, meaning no open ceilings, keeps this default at 0°.
		Sprite s = Open0[0];
		float angle = 0;

		// Rotating 90° shifts the bit pattern one place, so each sprite set covers its rotations:
		// Open0 one side, Open01 adjacent pairs, Open02 opposite pairs, Open012 three sides.
		switch(idx) {
		case 1:
			s = of(Open0);
			angle = 0;
			break;
		case 2:
			s = of(Open0);
			angle = 90;
			break;
		case 4:
			s = of(Open0);
			angle = 180;
			break;
		case 8:
			s = of(Open0);
			angle = 270;
			break;
		case 3:
			s = of(Open01);
			angle = 0;
			break;
		case 6:
			s = of(Open01);
			angle = 90;
			break;
		case 12:
			s = of(Open01);
			angle = 180;
			break;
		case 9:
			s = of(Open01);
			angle = 270;
			break;
		case 5:
			s = of(Open02);
			angle = 0;
			break;
		case 10:
			s = of(Open02);
			angle = 90;
			break;
		case 7:
			s = of(Open012);
			angle = 0;
			break;
		case 14:
			s = of(Open012);
			angle = 90;
			break;
		case 13:
			s = of(Open012);
			angle = 180;
			break;
		case 11:
			s = of(Open012);
			angle = 270;
			break;
		case 15:
			s = of(Open0123);
			angle = 0;
			break;
		}
		Top.sprite = s;
		Top.transform.localRotation = Quaternion.Euler(0, 0, angle);
	}

	private Sprite of(Sprite[] list) {
		// Picks a random variant; the int overload of Random.Range excludes its upper bound, and
		// an empty list throws.
		return list[Random.Range(0, list.Length)];
	}
};
