/*
 * Serializable pairing of a ResolutionWrapper with a suffix string.
 */
using UnityEngine;

namespace LanleVan.Framework
{
	[System.Serializable]
	public class ResolutionSuffixPair
	{
		public ResolutionWrapper resolution;
		public string suffix;
	}
	
}
