using UnityEngine;

namespace Gameplay.OrionTrail.Attributes{
	public class IntSliderAttribute : PropertyAttribute {
		public int min;
		public int max;
		public Color color;
		public IntSliderAttribute(int min, int max, float r, float g, float b) {
			this.min = min;
			this.max = max;
			color = new Color(r, g, b);
		}
	}
}
