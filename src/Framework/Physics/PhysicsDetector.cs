/*
 * Base for physics detectors that holds the event callback and two optional filters, legal layers
 * and legal component types, which subclasses check before acting on a contact. A null filter
 * accepts every object, while an empty array accepts none, since its loop finds no match.
 */
using System;

using UnityEngine;

namespace LanleVan.Framework.Physics
{
	public abstract class PhysicsDetector : MonoBehaviour
	{
		protected int[] legalLayers;
		protected Type[] legalComponentTypes;
		protected Action onPhysicsEventCallback;

		public void SetLegalLayers(int[] layers)
		{
			legalLayers = layers;
		}

		public void SetLegalComponents(Type[] typeArray)
		{
			legalComponentTypes = typeArray;
		}

		public void SetCallback(Action callback)
		{
			onPhysicsEventCallback = callback;
		}

		public void Init(Action callback, int[] layers, Type[] typeArray)
		{
			this.SetCallback(callback);
			this.SetLegalLayers(layers);
			this.SetLegalComponents(typeArray);
		}

		public bool IsOnLegalLayer(GameObject go)
		{
			// Use any layer if no legal layers is set
			if(legalLayers == null) return true;

			foreach(int layer in legalLayers)
			{
				// The layer of the gameObject is legal
				// Look no further!
				if(go.layer == layer)
				{
					return true;
				}
			}

			// If we've made it this far, then the layer is most likely illegal
			return false;
		}

		public bool HasLegalComponent(GameObject go)
		{
			// Use any component if no legal component type is set
			if(legalComponentTypes == null) return true;

			return this.HasAnyLegalComponent(go, legalComponentTypes);
		}

		/// <summary>
		/// Matches exact types only, so a subclass of a listed type does not count. Only
		/// MonoBehaviour components are examined, so built-in components never match.
		/// </summary>
		public bool HasAnyLegalComponent(GameObject go, Type[] componentTypes)
		{
			// Fast lookup version
			MonoBehaviour[] mbs = go.GetComponents<MonoBehaviour>();
			for(int i = 0; i < mbs.Length; ++i)
			{
				for(int j = 0; j < componentTypes.Length; ++j)
				{
					if(mbs[i].GetType() == componentTypes[j])
					{
						return true;
					}
				}
			}

			// If we've made it this far, then no component was found
			return false;
		}
	}
}
