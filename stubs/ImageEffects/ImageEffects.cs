// Stand-in for the Standard Assets image effects (ImageEffectBase, ImageEffects.RenderDistortion). The renderer is
// not rebuilt: RenderDistortion keeps the last settings it was handed, for the host to show.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class ImageEffectBase : MonoBehaviour
	{
		public Material material;
	}

	public static class ImageEffects
	{
		public static float LastAngle;
		public static Vector2 LastCenter;

		public static void RenderDistortion(Material material, RenderTexture source, RenderTexture destination, float angle, Vector2 center, Vector2 radius)
		{
			LastAngle = angle;
			LastCenter = center;
		}
	}
}
