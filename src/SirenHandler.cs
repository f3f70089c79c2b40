/*
 * Flashes each siren light on its own loop while active. Per-light counters advance by frame time;
 * a light is on between Start and Start + End, off through Wait, and its counter wraps at the sum.
 * The three timing lists are indexed in parallel with SirenLights.
 */
using System.Collections.Generic;
using UnityEngine;

public class SirenHandler : MonoBehaviour {
	public List<LensFlare> SirenLights = new List<LensFlare>();
	public List<float> SirenTimingsStart = new List<float>();
	public List<float> SirenTimingsEnd = new List<float>();
	public List<float> SirenTimingsWait = new List<float>();

	private bool SirenActive = false;
	private List<float> SirenCounters = new List<float>();

	private void Awake() {
		for (int i = 0; i < this.SirenLights.Count; i++) {
			this.SirenCounters.Add(0.0f);
		}
	}

	public void SetSirenState(bool Active) {
		this.SirenActive = Active;

		if (!this.SirenActive) {
			for (int i = 0; i < this.SirenLights.Count; i++) {
				this.SirenLights[i].enabled = false;
			}
		}
	}

	private void Update() {
		if (!this.SirenActive) return;

		for (int i = 0; i < this.SirenLights.Count; i++) {
			// With Start 0.2, End 0.3 and Wait 0.5, the loop lasts 1 second and the light is lit
			// from 0.2 to 0.5. Counters are not reset when the siren stops, so it resumes
			// mid-loop.
			this.SirenCounters[i] = this.SirenCounters[i] >=
			                        this.SirenTimingsStart[i] +
			                        this.SirenTimingsEnd[i] +
			                        this.SirenTimingsWait[i]
				? 0.0f
				: this.SirenCounters[i] + Time.deltaTime;

			if (this.SirenCounters[i] >= this.SirenTimingsStart[i] &&
			    this.SirenCounters[i] <= this.SirenTimingsStart[i] + this.SirenTimingsEnd[i]) {
				if (!this.SirenLights[i].enabled)
					this.SirenLights[i].enabled = true;
				continue;
			}

			if (this.SirenLights[i].enabled) this.SirenLights[i].enabled = false;
		}
	}
}
