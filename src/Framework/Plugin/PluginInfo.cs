/*
 * Holds one discovered type together with the T attributes that PluginManager.SearchAssemblies
 * found on it.
 */
using System;

namespace LanleVan.Framework.Plugin
{
	public class PluginInfo<T> where T : Attribute
	{
		public PluginInfo(Type type, T[] attributes)
		{
			this.Type = type;
			this.Attributes = attributes;
		}

		public Type Type{ get; private set; }
		public T[] Attributes{ get; private set; }
	}
}
