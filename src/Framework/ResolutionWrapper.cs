/*
 * Serializable width and height; ScreenResolution copies both into a cached UnityEngine.Resolution
 * and returns it, leaving its other fields at their defaults.
 */
using UnityEngine;

namespace LanleVan.Framework
{
	[System.Serializable]
	public class ResolutionWrapper
	{
		public ResolutionWrapper(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public int width;
		public int height;

		Resolution resolution = new Resolution();

		public Resolution ScreenResolution
		{
			get
			{
				resolution.height = height;
				resolution.width = width;
				return resolution;
			}

			private set
			{

			}
		}
	}
}
