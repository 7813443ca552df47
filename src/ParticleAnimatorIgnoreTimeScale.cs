using UnityEngine;

public class ParticleAnimatorIgnoreTimeScale : MonoBehaviour {

    double lastTime;
	ParticleSystem particle;

    void Awake() {
		particle = GetComponent<ParticleSystem>();
	}

    // Each activation starts the clock again, so a pooled object does not catch up on its time
    // spent inactive.
    void OnEnable() {
        lastTime = Time.realtimeSinceStartup;
    }

    void Update() {

		// Real time is used so the particles keep moving while Time.timeScale is 0; at 60 fps each
		// step is about 0.0167 s.
		float deltaTime = Time.realtimeSinceStartup - (float)lastTime;

		// Advances the system by hand from its current state instead of restarting it.
		particle.Simulate(deltaTime, withChildren:true, restart:false);

		lastTime = Time.realtimeSinceStartup;
    }
}
