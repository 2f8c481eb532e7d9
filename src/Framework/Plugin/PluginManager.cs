/*
 * Finds types in chosen assemblies that carry registered attributes. Callers add assemblies one at
 * a time, all loaded ones, or only those referencing UnityEditor, and register attribute types
 * with AddPluginAttribute. They then call SearchAssemblies, which fills one result list per
 * attribute; GetPlugins<T> reads a list back as typed PluginInfo<T>. Results are stored as objects
 * because one dictionary holds lists for many different T.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

namespace LanleVan.Framework.Plugin
{
	public class PluginManager
	{
		#region Fields (2) 

		/// <summary>
		/// AddAssembly does not check for repeats, so an assembly added twice has its types
		/// reported twice.
		/// </summary>
		private List<Assembly> _assemblies;
		/// <summary>
		/// Keyed by attribute type; each entry carries the inheritance flag used when searching and
		/// the results of the last search.
		/// </summary>
		private Dictionary<Type, AttributeInfo> _attributes;

		#endregion Fields 

		#region Constructors (1) 

		//-------------------------------------------------------------------------
		// Constructor
		//-------------------------------------------------------------------------
		public PluginManager()
		{
			_assemblies = new List<Assembly>();
			_attributes = new Dictionary<Type, AttributeInfo>();
		}

		#endregion Constructors 

		#region Methods (8) 

		// Public Methods (7) 

		/// <summary>
		/// Add all assemblies that are not part of the CLR and reference the editor.
		/// </summary>
		public void AddAllEditorAssemblies()
		{
			HashSet<string> excludedDomainNames = this.GetExcludedAssemblyDomainNames();

			foreach(Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				AssemblyName name = assembly.GetName();

				// Only the first dot-separated part of the name is compared, so UnityEngine.UI is
				// skipped as UnityEngine; the comparison is case-sensitive.
				string[] nameSplit = name.Name.Split('.');
				if(nameSplit != null && nameSplit.Length > 0)
				{
					if(excludedDomainNames.Contains(nameSplit[0]))
					{
						continue;
					}
				}

				// An assembly is kept only if it directly references UnityEditor; the break stops
				// after the first match so it is added once.
				foreach(AssemblyName reference in assembly.GetReferencedAssemblies())
				{
					// Note that this will throw away assemblies that aren't the editor
					if(reference.Name.Equals("UnityEditor"))
					{
						Debug.Log(assembly.GetName().Name);
						this.AddAssembly(assembly);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Add all assemblies that are not part of the CLR.
		/// </summary>
		public void AddAllAssemblies()
		{
			HashSet<string> excludedDomainNames = this.GetExcludedAssemblyDomainNames();

			foreach(Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				AssemblyName name = assembly.GetName();

				string[] nameSplit = name.Name.Split('.');
				if(nameSplit != null && nameSplit.Length > 0)
				{
					if(excludedDomainNames.Contains(nameSplit[0]))
					{
						continue;
					}
				}

				this.AddAssembly(assembly);
			}
		}

		/// <summary>
		/// This adds a single assembly to search for a plugin.
		/// </summary>
		public void AddAssembly(Assembly assembly)
		{
			_assemblies.Add(assembly);
		}

		/// <summary>
		/// Add an attribute to the list of attributes that the manager searches for.
		/// This will not overwrite entries for existing attributes.
		/// </summary>
		public bool AddPluginAttribute<T>() where T : Attribute
		{
			bool allowInheritance = false;

			Type type = typeof(T);
			AttributeInfo info;

			// The inherit flag used in searches comes from the attribute's own AttributeUsage;
			// without one, inheritance stays false.
			object[] attributes = type.GetCustomAttributes(typeof(AttributeUsageAttribute), true);
			if(attributes.Length > 0)
			{
				AttributeUsageAttribute attributeUsage = (AttributeUsageAttribute)attributes[0];
				allowInheritance = attributeUsage.Inherited;
			}

			// An attribute that is already registered keeps its entry and results, and the method
			// returns false.
			if(_attributes.TryGetValue(type, out info) == false)
			{
				_attributes.Add(type, new AttributeInfo(allowInheritance));
				return true;
			}

			return false;
		}

		/// <summary>
		/// Search all of the assemblies for types that use the requested attributes.
		/// Assemblies MUST be added BEFORE calling this function.
		/// Use clear results to keep memory consumption down if attributes change.
		/// </summary>
		public void SearchAssemblies()
		{
			// Earlier results are dropped first, so repeated searches don't pile up entries.
			this.ClearResults();

			if(_assemblies.Count == 0)
			{
				throw new InvalidOperationException("At least one assembly must be specified using the 'AddAssembly' method!");
			}

			for(int j = 0; j < _assemblies.Count; ++j)
			{
				// Assembly.GetTypes throws if any type in the assembly can't be loaded, which ends
				// the search with results only partly filled.
				Type[] types = _assemblies[j].GetTypes();

				for(int i = 0; i < types.Length; ++i)
				{
					// j is assembly index
					// i is type index

					// Look through each of the attribute search parameters
					foreach(KeyValuePair<Type, AttributeInfo> kvp in _attributes)
					{
						object[] attributes = types[i].GetCustomAttributes(kvp.Key, kvp.Value.AllowInheritance);
						if(attributes != null && attributes.Length > 0)
						{
							Type plugInfoType = typeof(PluginInfo<>);
							// T is known only at run time here, so PluginInfo<T> is built by
							// reflection for the attribute type in kvp.Key.
							Type constructedType = plugInfoType.MakeGenericType(kvp.Key);
							Activator.CreateInstance(constructedType, types[i], attributes);

							kvp.Value.Plugins.Add(Activator.CreateInstance(constructedType, types[i], attributes));
						}
					}
				}
			}
		}

		/// <summary>
		/// Empty out the result container.
		/// </summary>
		public void ClearResults()
		{
			foreach(KeyValuePair<Type, AttributeInfo> attribute in _attributes)
			{
				attribute.Value.Plugins.Clear();
			}
		}

		/// <summary>
		/// This returns a list of plugins that use the specified attribute.
		/// </summary>
		public List<PluginInfo<T>> GetPlugins<T>() where T : Attribute
		{
			List<PluginInfo<T>> plugins = new List<PluginInfo<T>>();
			AttributeInfo info;

			// The cast holds because every entry under typeof(T) was built as PluginInfo<T>; an
			// unregistered T gives an empty list.
			if(_attributes.TryGetValue(typeof(T), out info))
			{
				foreach(object plugin in info.Plugins)
				{
					plugins.Add((PluginInfo<T>)plugin);
				}

				return plugins;
			}

			// Couldn't find any info, return an empty list
			return new List<PluginInfo<T>>();
		}

		/// <summary>
		/// Per-attribute search setting and results; Plugins holds PluginInfo instances as plain
		/// objects.
		/// </summary>
		private class AttributeInfo
		{
			public bool AllowInheritance;
			public List<object> Plugins;

			public AttributeInfo(bool inherit)
			{
				this.AllowInheritance = inherit;
				this.Plugins = new List<object>();
			}
		}

		//-------------------------------------------------------------------------
		// Excluded Assemblies
		//-------------------------------------------------------------------------
		private HashSet<string> GetExcludedAssemblyDomainNames()
		{
			HashSet<string> excluded = new HashSet<string>();

			excluded.Add("SyntaxTree");
			excluded.Add("UnityVS");
			excluded.Add("UnityScript");
			excluded.Add("UnityEngine");
			excluded.Add("UnityEditor");
			excluded.Add("Unity");
			excluded.Add("System");
			excluded.Add("Microsoft");
			excluded.Add("mscorlib");
			excluded.Add("I18N");
			excluded.Add("Mono");
			excluded.Add("nunit");
			excluded.Add("ICSharpCode");
			excluded.Add("Boo");
			excluded.Add("Google");
			excluded.Add("JsonFx");
			excluded.Add("SmartFox2X");

			return excluded;
		}

		#endregion Methods 
	}
}
