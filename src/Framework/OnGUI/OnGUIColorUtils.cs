/*
 * Supplies fixed editor-style colors that the layout helpers use as defaults.
 */
using UnityEngine;

namespace LanleVan.Framework.OnGUI 
{
	/// <summary>
	/// Color utilities that come in handy when using / looking at Unity OnGUI UI
	/// </summary>
	public static class OnGUIColorUtils 
	{
		/// <summary>
		/// Gets the unity editor pro selected purple color
		/// </summary>
		/// <value>The color of the editor pro selected purple.</value>
		public static Color EditorProSelectedPurple
		{
			get { return new Color(0.29803923f, 0.49411765f, 1f); }
		}
		
		/// <summary>
		/// Gets the unity editor pro light grey color.
		/// </summary>
		/// <value>The color of the editor pro light grey.</value>
		public static Color EditorProLightGrey
		{
			// Splitter(thickness) uses this as its color when no color is given.
			get { return new Color(0.34765625f, 0.34765625f, 0.34765625f); }
		}
	}
}
