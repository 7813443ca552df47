using UnityEngine;

/// <summary>
/// The area that the main (orthographic) camera shows, in world units, measured once when the
/// scene wakes.
/// </summary>
public class ScreenManager : MonoSingleton<ScreenManager>
{
	public float Width { get; private set; }
	public float Height { get; private set; }
	public float HalfHeight { get; private set; }
	public float Top { get; private set; }
	public float Bottom { get; private set; }
	public float Left { get; private set; }
	public float Right { get; private set; }

	protected override void init()
	{
		Camera cam = Camera.main;
		Height = cam.orthographicSize * 2f;
		HalfHeight = cam.orthographicSize;
		Width = Height * Screen.width / Screen.height;
		Vector3 center = cam.transform.position;
		Top = center.y + HalfHeight;
		Bottom = center.y - HalfHeight;
		Left = center.x - Width / 2f;
		Right = center.x + Width / 2f;
	}
}
