// Stand-in for 2D Toolkit's camera and camera anchor (tk2d can't be had here): the camera tells the
// screen's extents through the engine's Camera and Screen; an anchor keeps its object at a point of its
// camera's screen (a corner, an edge's middle or the centre), as the UI's corners follow the screen.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
	// The screen in world units around the camera: x and y from the lower left, width and height.
	public Rect ScreenExtents
	{
		get
		{
			Camera c = GetComponent<Camera>();
			float h = c.orthographicSize * 2f, w = h * c.aspect;
			return new Rect(-w / 2f, -h / 2f, w, h);
		}
	}
}

public class tk2dCameraAnchor : MonoBehaviour
{
	[SerializeField] Camera anchorCamera;
	public TextAnchor AnchorPoint = TextAnchor.UpperLeft;

	public Camera AnchorCamera { get { return anchorCamera; } set { anchorCamera = value; } }

	void LateUpdate()
	{
		if (anchorCamera == null) return;
		int column = (int)AnchorPoint % 3, row = (int)AnchorPoint / 3;
		Vector3 screen = new Vector3(Screen.width * column / 2f, Screen.height * (2 - row) / 2f, 0f);
		Vector3 p = anchorCamera.ScreenToWorldPoint(screen);
		transform.position = new Vector3(p.x, p.y, transform.position.z);
	}
}
