/*
 * Replaces an object with a spawned debris copy after a hard hit, and can restore it. SmashObject
 * freezes the rigidbody, plays smoke and sound, hides the original and spawns the gib template as
 * a child. RepairObject reverses these steps.
 */
using UnityEngine;

public class GibHandler : MonoBehaviour {

	public GameObject GibTemplate;
	public GameObject OriginalObject;
	public ParticleSystem Smoke;
	
	private AudioSource SelfAudio;
	private Rigidbody OriginalRigidbody;

	private GameObject GibObject;

	private bool IsSmashed;

	void Awake () {
		OriginalRigidbody = GetComponent<Rigidbody>();
		SelfAudio = GetComponent<AudioSource>();
	}

	void OnCollisionEnter ( Collision ColData ) {
		// The IsSmashed flag stops further hits from spawning another copy.
		if (IsSmashed)
			return;

		// Impulse divided by the step gives force; for example, 100 at 0.02 s gives 5000, which is
		// enough to smash.
		float magnitude = (ColData.impulse / Time.fixedDeltaTime).magnitude;

		if(magnitude >= 5000) {
			SmashObject();
		}
	}

	public void SmashObject () {
		OriginalRigidbody.isKinematic = true;
		Smoke.Play();
		SelfAudio.Play();
		OriginalObject.SetActive(false);
		GibObject = Instantiate(GibTemplate, transform);
		IsSmashed = true;
	}

	[ContextMenu("Repair")]
	public void RepairObject () {
		Smoke.Stop();
		Destroy(GibObject);
		OriginalObject.SetActive(true);
		OriginalRigidbody.isKinematic = false;
		IsSmashed = false;
	}
}
