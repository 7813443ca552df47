/// <summary>
/// Tags of the colliders around the camera's view; a bullet that touches the bullet boundary has left
/// the screen.
/// </summary>
public class CameraCollider
{
	public static string m_cameraBulletBoundary = "CameraBulletBoundary";
}
