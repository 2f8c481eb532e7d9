using System;
using UnityEngine;

namespace LanleVan.OrionTrail.Game{
	/// <summary>
	/// Basic struct for clamping ints.  (as the name suggests).
	/// </summary>
	[System.Serializable]
	public struct ClampedInt{
		[SerializeField]
		private int min;
		[SerializeField]
		private int max;
		[SerializeField]
		private int value;

		public ClampedInt(int min=0, int max=0, int value=0){
			this.min = Mathf.Min(min, max);
			this.max = Mathf.Max(min, max);
			this.value = Mathf.Clamp(value, this.min, this.max);
		}

		/// <summary>
		/// Gets or sets the value (value will always be clamped to maximum and minimum values).
		/// </summary>
		/// <value>The value.</value>
		public int Value {
			get{ return value; }
			set{ this.value = Mathf.Clamp (value, this.min, this.max); }
		}

		/// <summary>
		/// Maximum value.
		/// </summary>
		/// <value>The max.</value>
		public int Max{
			get{ return max; }
			set{
				this.max = Mathf.Max (this.min, value);
				Value = this.value;
			}
		}

		/// <summary>
		/// Minimum value.
		/// </summary>
		/// <value>The minimum.</value>
		public int Min{
			get{ return min; }
			set{
				min = Mathf.Min (max, value);
				Value = this.value;
			}
		}

		/// <summary>
		/// Gets or sets the percent that this value resides in the range.
		/// </summary>
		/// <value>The percent.</value>
		public float Percent {
			get{ return (float)value / max;	}
			set{ Value = Mathf.CeilToInt (Mathf.Clamp01 (value) * max); }
		}

		/// <summary>
		/// Gets a random integer that this value falls inbetween [min,max]
		/// </summary>
		/// <value>The random int.</value>
		public int RandomInt {
			get{ return Mathf.RoundToInt ((UnityEngine.Random.Range (min, max + 1))); }
		}

		internal void Randomize ()
		{
			this.Value = UnityEngine.Random.Range (min, max + 1);
		}

		public override string ToString ()
		{
			return string.Format ("{0}/{1}", this.value, this.max);
		}
	}

}
