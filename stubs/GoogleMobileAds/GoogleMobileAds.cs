// Stand-in for the Google Mobile Ads SDK types that the game names: AdSize, AdRequest, CustomNativeEventArgs.
using System;

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize MediumRectangle = new AdSize(300, 250);

		public int Width { get; private set; }
		public int Height { get; private set; }

		public AdSize(int width, int height)
		{
			Width = width;
			Height = height;
		}
	}

	public class AdRequest
	{
	}

	public class CustomNativeEventArgs : EventArgs
	{
	}
}
