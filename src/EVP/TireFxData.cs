/*
 * Stores tire-effect state kept between updates: last mark renderer and index, last emitter, and
 * timings.
 */
namespace EVP {

	// Var container for TireFX system
	public class TireFxData {

		public TireMarksRenderer lastRenderer;
		public int lastMarksIndex = -1;
		public float marksDelta;
		public TireParticleEmitter lastEmitter;
		public float lastParticleTime = -1;
		public float slipTime;

	}

}
