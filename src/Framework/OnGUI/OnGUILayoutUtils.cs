/*
 * Draws simple immediate-mode widgets, a labelled progress bar and a horizontal splitter, from one
 * shared white texture that is tinted through GUI.color. The static constructor picks that texture
 * from the editor when running in the editor and builds its own otherwise, then derives the shared
 * styles from it. Each draw call reserves layout space on every event but paints only on Repaint,
 * restoring the caller's GUI.color afterwards.
 */
using System;
using System.Reflection;

using UnityEngine;

namespace LanleVan.Framework.OnGUI
{
	public static class OnGUILayoutUtils 
	{
		private const int ProgressBarHeight = 20;
		/// <summary>
		/// Used as the top and bottom margin of both styles, so bars and splitters get space above
		/// and below them.
		/// </summary>
		private const int PaddingSize = 7;

		public static readonly Texture2D WhiteTexture;
		public static readonly GUIStyle DefaultProgessStyle;
		public static readonly GUIStyle DefaultProgessTextStyle;
		public static readonly GUIStyle DefaultSplitterStyle;
		
		static OnGUILayoutUtils() 
		{
			// setup some basic styles
			if (Application.isEditor) 
			{
				// unity editor has white texture in-engine
				WhiteTexture = GetEditorWhiteTexture();
			}
			else 
			{
				// otherwise, we should create white texture ourselves
				WhiteTexture = CreateWhiteTexture();
			}
			
			DefaultProgessStyle = new GUIStyle();
			DefaultProgessStyle.normal.background = WhiteTexture;
			DefaultProgessStyle.stretchWidth = true;
			DefaultProgessStyle.margin = new RectOffset(0, 0, PaddingSize, PaddingSize);
			
			// Reading GUI.skin only works inside OnGUI, so the first use of this class has to
			// happen from an OnGUI call.
			DefaultProgessTextStyle = new GUIStyle(GUI.skin.label);
			DefaultProgessTextStyle.alignment = TextAnchor.MiddleCenter;
			DefaultProgessTextStyle.fontStyle = FontStyle.Bold;
			// A font size of 0 keeps the skin's default size.
			DefaultProgessTextStyle.fontSize = 0;
			
			DefaultSplitterStyle = new GUIStyle();
			DefaultSplitterStyle.normal.background = WhiteTexture;
			DefaultSplitterStyle.stretchWidth = true;
			DefaultSplitterStyle.margin = new RectOffset(0, 0, PaddingSize, PaddingSize);
		}
		
		/// <summary>
		/// Displays a progress bar
		/// </summary>
		/// <param name="progress">The progress value (0f - 1f)</param>
		public static void Progress(float progress) 
		{
			float fill = Mathf.Clamp01(progress);
			
			// Reserved on every event type, not only Repaint, so the Layout and Repaint passes see
			// the same controls and the layout stays consistent.
			Rect r = GUILayoutUtility.GetRect(GUIContent.none, DefaultProgessStyle, GUILayout.Height(ProgressBarHeight));
			
			// we don't need to draw whole rectangle's rect
			Rect fillRect = new Rect(r.xMin + 2f, r.yMin + 2f, r.width - 4f, r.height - 4f);
			// For example, a 300-wide rect gives a fill width of 296, and a progress of 0.456
			// scales it to about 135.
			fillRect.width *= fill;
			
			// only draw when we're actually drawing ~~
			if (Event.current.type == EventType.Repaint) 
			{
				// backup COLOR
				Color backupColor = GUI.color;
				
				GUI.color = Color.grey;
				DefaultProgessStyle.Draw(r, false, false, false, false);

				GUI.color = Color.blue;
				DefaultProgessStyle.Draw(fillRect, false, false, false, false);
				
				GUI.color = Color.white;
				// The percentage is truncated, not rounded: 0.456 shows "45%" and 0.999 shows
				// "99%".
				GUI.Label(r, (((int) (fill * 100f)) == 0 ? "0" : ((int) (fill * 100f)).ToString()) + "%", DefaultProgessTextStyle);
				
				// restore COLOR
				GUI.color = backupColor;
			}
		}
		
		/// <summary>
		/// Displays a splitter with default color.
		/// </summary>
		/// <param name="thickness">The thickness of the splitter, in Unity points</param>
		public static void Splitter(float thickness = 1f) 
		{
			Splitter(OnGUIColorUtils.EditorProLightGrey, thickness);
		}

		/// <summary>
		/// Displays a splitter
		/// </summary>
		/// <param name="rgb">The color to use</param>
		/// <param name="thickness">The thickness of the splitter, in Unity points</param>
		public static void Splitter(Color rgb, float thickness = 1f) 
		{
			// As with Progress, space is claimed on every event so the layout passes stay in step.
			Rect r = GUILayoutUtility.GetRect(GUIContent.none, DefaultSplitterStyle, GUILayout.Height(thickness));
			
			if (Event.current.type == EventType.Repaint) 
			{
				// backup COLOR
				Color backupColor = GUI.color;
				
				// The finally restores the caller's color even if Draw throws, so later controls
				// are not left tinted.
				try {
					GUI.color = rgb;
					DefaultSplitterStyle.Draw(r, false, false, false, false);
				} finally {
					// restore COLOR
					GUI.color = backupColor;
				}
			}
		}
		
		/// <summary>
		/// Creates the white texture
		/// </summary>
		/// <returns>The white texture</returns>
		private static Texture2D CreateWhiteTexture()
		{
			// Every pixel is set to white so any GUI.color tint shows at full strength; Apply
			// uploads the pixel changes.
			Texture2D texture = new Texture2D(2, 2);
			
			for (int k = 0; k < texture.height; k++) 
			{
				for (int c = 0; c < texture.width; c++) 
				{
					texture.SetPixel(c, k, Color.white);
				}
			}
			
			texture.Apply();
			return texture;
		}

		/// <summary>
		/// Gets the editor white texture.
		/// </summary>
		/// <returns>The editor white texture.</returns>
		private static Texture2D GetEditorWhiteTexture()
		{
			// Found by reflection because UnityEditor is not available in player builds; a null
			// result means the editor assembly is not loaded.
			Type type = Type.GetType("UnityEditor.EditorGUIUtility, UnityEditor");
			
			if (type == null) 
			{
				Debug.LogError("GetEditorWhiteTexture() should not be invoked when not running within the editor!");
				return null;
			}
			
			PropertyInfo property = type.GetProperty("whiteTexture");

			if (property == null) 
			{
				Debug.LogError("UnityEditor.EditorGUIUtility.whiteTexture does not exist! Looks like Unity renamed the API???");
				return null;
			}

			// Both failure paths above return null, which leaves the shared styles with no
			// background texture.
			return (Texture2D) property.GetValue(null, null);
		}
	}
}
