/*
 * Declares a singleton with wave damping and time-scale settings, but Start, Update and
 * SetWaveScale have empty bodies, so calling them has no effect.
 */
using UnityEngine;

public class WaterWaveControl : Singleton<WaterWaveControl> 
{
	private float[] newHeight;
	private float[] velocity;
	private Vector2[] vertex;
	private int size;
	
	public float velocityDamping = 0.999999f;
	public float timeScale = 80f;
	
	// Use this for initialization
	void Start () 
	{
	}
	
	void WaterWaveRepeatRate()
	{
	}
	
	void Update()
	{
	}
	
	public void SetWaveScale(float scale, float posX)
	{
	}
}
