/*
 * Attribute giving an asset Path for a ScriptableObject type; HasPath is false while Path is null
 * or empty.
 */
using System;

namespace LanleVan.Framework.ScriptableObjectHelper
{
	public class ScriptableObjectInfo : Attribute
	{
		public ScriptableObjectInfo()
		{
			this.Path = string.Empty;
		}

		public bool HasPath
		{
			get
			{
				return string.IsNullOrEmpty(this.Path) == false;
			}
		}

		public string Path{ get; set; }
	}
}
