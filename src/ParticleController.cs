/*
 * Sets the render queue of the particle material on wake and, unless stopWhenPause is set, steps
 * the particle system or legacy emitter by real elapsed time each frame.
 */
using UnityEngine;

public class ParticleController : MonoBehaviour {
    public int RenderQStartNum = 0;
	private ParticleEmitter emitter;
	private ParticleSystem particle;
	private float lastTime;
	public bool stopWhenPause = true;

	// Use this for initialization
	void Awake () {
		particle = this.gameObject.GetComponent<ParticleSystem>();
        // This changes the shared material, so every renderer using it gets this queue.
        if (particle != null) particle.renderer.sharedMaterial.renderQueue = RenderQStartNum;
		if(particle == null) {
			ParticleRenderer renderer = this.gameObject.GetComponent<ParticleRenderer>();
			if(renderer != null) renderer.sharedMaterial.renderQueue = RenderQStartNum;
		}
		emitter = this.gameObject.particleEmitter;
	}
	void Start() {
		lastTime = Time.realtimeSinceStartup;
	}

	// Update is called once per frame
	void Update () {
		if(stopWhenPause) {
			return;
		}
		// Real time is used so particles still advance when Time.timeScale is zero.
		float deltaTime = Time.realtimeSinceStartup - lastTime;
		if(particle != null) {
			particle.Simulate(deltaTime, true, false);
		}
		if(emitter != null) {
			emitter.Simulate(deltaTime);
		}
		lastTime = Time.realtimeSinceStartup;
	}
}
