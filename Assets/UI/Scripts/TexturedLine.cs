using UnityEngine;

public class TexturedLine : MonoBehaviour
{

	//----------------------------------------------------------------------
	// We hate Bullseye because it's really sticky in terms of path-finding. We
	// want the Chimney to be the only guaranteed way towards the Bullseye.
	// Originally we did that through rooms that had lots of walls, but our
	// new room design no longer ever has walls in the Chimney.
	// Therefore, we're gonna "shadow wall" the path to the bullseye.
	// This means putting lines down the path so that the player believes
	// that there are walls there.
	// It uses the camera's location to get the right angles within the isometric
	// projection for the lines. Once it determines the correct angles, we
	// make the lines solid and draw them.
	// The use of blender, gimp, and unity's quad shape is very similar to that
	// found in this stackoverflow:
	// http://stackoverflow.com/questions/24843847/generate-a-3d-volumetric-line-with-endcaps-using-procedural-method-mesh-genera
	//----------------------------------------------------------------------
	public void setLine(Vector3 worldFrom, Vector3 worldTo, float cameraPlusZ, float width)
	{
		// we create a perspective line (where we preserve the camera's lines of sight) by
		// defining rays from the sight and figuring out from where they meet our "canvas":
		Vector3 cameraPos = Camera.main.transform.position;
		// Rays from the camera through each endpoint keep the line on the camera's lines of sight.
		Ray rayFrom = new Ray(cameraPos, (worldFrom-cameraPos).normalized);
		Ray rayTo = new Ray(cameraPos, (worldTo-cameraPos).normalized);

		// cameraPlusZ is how far above the from z location we should route our rays onto:
		Vector3 sFrom = rayFrom.origin + cameraPlusZ*rayFrom.direction/rayFrom.direction.z;
		Vector3 sTo = rayTo.origin + cameraPlusZ*rayTo.direction/rayTo.direction.z;

		// this just draws a nice polygon from the vectors we generated:
		Vector3 d = sTo-sFrom;
		// The mesh is taken as one unit square, so x scale becomes the segment length and y scale
		// its thickness.
		transform.localScale = new Vector3(d.magnitude, width, 1f);
		transform.position = 0.5f*(sFrom + sTo);
		// Both points share one z, so only the XY angle matters; d of (1, 1) gives 45 degrees.
		transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Rad2Deg*Mathf.Atan2(d.y, d.x));
	}
}
