/*
 * Wraps image data held as a base64 string and decodes it into a Texture2D when constructed, so
 * the wrapper can be passed anywhere a Texture2D is expected.
 */
using System;
using UnityEngine;

namespace LanleVan.Framework.OnGUI 
{
	/// <summary>
	/// In-Memory Texture2D
	/// </summary>
	public class BuiltInTexture2D 
	{
		private Texture2D texture;
		private string base64encodedTexture;
		
		public BuiltInTexture2D (string base64encodedTexture) 
		{
			this.base64encodedTexture = base64encodedTexture;
			CreateTexture();
		}
		
		private void CreateTexture() 
		{
			// The 1x1 size is only a placeholder; LoadImage resizes the texture to the decoded
			// image.
			texture = new Texture2D(1, 1);
			texture.LoadImage(Convert.FromBase64String(base64encodedTexture));
		}
		
		public static implicit operator Texture2D(BuiltInTexture2D t) 
		{
			// this allows to use type as if it were substituted with Texture2D itself
	
			if (t.texture == null) 
			{
				t.CreateTexture();
			}
			
			return t.texture;
		}
	}
}
