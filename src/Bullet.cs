using UnityEngine;

public class Bullet : MonoBehaviour {
	public float velocity;

	// Update is called once per frame
	void Update () {
		if(GameSystem.IsPaused)
		{
			return;
		}
		// Moves per frame with no delta time, so speed depends on frame rate.
		transform.Translate (Vector3.up * velocity);
	}
}
