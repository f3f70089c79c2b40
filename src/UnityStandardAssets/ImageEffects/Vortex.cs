/*
 * Full-screen swirl effect: on each rendered frame the source image is passed through the shared
 * distortion helper with the configured angle, center and radius, and written to the destination.
 */
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	[ExecuteInEditMode]
	[AddComponentMenu("Image Effects/Displacement/Vortex")]
	public class Vortex : ImageEffectBase
	{
		public Vector2 radius = new Vector2(0.4f, 0.4f);
		public float angle = 50f;
		public Vector2 center = new Vector2(0.5f,0.5f);

		// Called by camera to apply image effect
		void OnRenderImage ( RenderTexture source, RenderTexture destination  )
		{
			ImageEffects.RenderDistortion (material, source, destination, angle, center, radius);
		}
	}
}
