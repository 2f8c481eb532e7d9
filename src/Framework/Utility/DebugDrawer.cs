/*
 * Draws temporary debug spheres and cylinders through static calls that all go to one lazily
 * obtained DebugDrawer component. Each shape is a built-in primitive parented under that
 * component. It gets a transparent shader and is stripped of its collider, and it is tracked in a
 * list. A coroutine destroys each shape after its lifetime ends, and Clear destroys every tracked
 * shape and cancels the pending timers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LanleVan.Framework.Extensions;

namespace LanleVan.Framework.Utility {

	/// <summary>
    /// A debug helper class to draw shapes (cylinders, spheres)
    /// at a particular point for particular amounts of time
    /// during debugging.
	/// </summary>
	public class DebugDrawer : MonoBehaviour {
		private static DebugDrawer s_Instance = null;
		/// <summary>
		/// Reuses a DebugDrawer already in the scene if one is found; otherwise it creates a
		/// GameObject to host one. Unity's null check also treats a destroyed instance as missing.
		/// </summary>
		private static DebugDrawer instance {
			get {
				if(!Exists()) {
					// Attempt to find it
					s_Instance = FindObjectOfType(typeof(DebugDrawer)) as DebugDrawer;
					
					// Still couldn't find it, make it
					if(!Exists()) {
						GameObject go = new GameObject("DebugDrawer");
						s_Instance = go.AddComponent(typeof(DebugDrawer)) as DebugDrawer;
					}
				}
				return s_Instance;
			}
		}
		
		// List of things to cleanup
		private List<GameObject> debugPrimatives = new List<GameObject>();
		private int layer;

        void Awake()
        {
			// Ignore Raycast is a built-in Unity layer, so the debug shapes stay out of default
			// raycasts.
			layer = LayerMask.NameToLayer("Ignore Raycast");
		}
		
		static bool Exists() {
			return (s_Instance != null);
		}
		
		void ClearInternal() {
			for(int i=0; i<debugPrimatives.Count; i++) {
				if(debugPrimatives[i] != null) {
					Destroy(debugPrimatives[i]);
				}
			}
			
			debugPrimatives.Clear();
			// Stopping the coroutines cancels the timed kills for the shapes that were just
			// destroyed.
			StopAllCoroutines();
		}
		
		IEnumerator KillDebugObject(GameObject go, float seconds) {
			yield return new WaitForSeconds(seconds);
			// Unity's null check also catches a shape that was destroyed elsewhere before its time
			// ran out.
			if(go != null) {
				debugPrimatives.Remove(go);
				Destroy(go);
			}
		}
		
		GameObject DrawSphereInternal(Vector3 position, float radius, Color color, float time) {	
			
			// Unity's sphere primitive has a diameter of 1, so a radius of 0.5 gives a scale of 1.
			Vector3 scalar = new Vector3(radius*2, radius*2, radius*2);
			GameObject newPrimative = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			newPrimative.ReparentTo(gameObject);
			newPrimative.layer = layer;
			newPrimative.renderer.material.shader = Shader.Find("Transparent/VertexLit");
			newPrimative.renderer.material.color = color;
			newPrimative.transform.position = position;
			newPrimative.transform.localScale = scalar;
			// Destroy only takes effect at the end of the frame, so disabling the collider first
			// stops it from acting right away.
			newPrimative.collider.enabled = false;
			Destroy(newPrimative.collider);		
			
			debugPrimatives.Add(newPrimative);
			StartCoroutine(KillDebugObject(newPrimative, time));
			
			return newPrimative;
		}
	
		GameObject DrawCylinderInternal(Vector3 position, Vector3 eulerAngles, float radius, float height, Color color, float time) {
			
			// The cylinder primitive is 2 units tall with a diameter of 1: a height of 4 scales y
			// by 2, and a radius of 0.5 scales x and z by 1.
			Vector3 scalar = new Vector3(radius*2, height*0.5f, radius*2);
			GameObject newPrimative = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
			newPrimative.ReparentTo(gameObject);
			newPrimative.layer = layer;
			newPrimative.renderer.material.shader = Shader.Find("Transparent/VertexLit");
			newPrimative.renderer.material.color = color;
			newPrimative.transform.position = position;
			newPrimative.transform.localEulerAngles = eulerAngles;
			newPrimative.transform.localScale = scalar;
			newPrimative.collider.enabled = false;
			Destroy(newPrimative.collider);		
			
			debugPrimatives.Add(newPrimative);
			StartCoroutine(KillDebugObject(newPrimative, time));
			
			return newPrimative;
		}
		
		// -------------------- Static interface -------------------------
		
		public static GameObject DrawSphere(Vector3 position, float radius, Color color, float time) {
			return instance.DrawSphereInternal(position, radius, color, time);
		}	

		public static GameObject DrawSphere(Vector3 position, float radius, Color color) {
			// When no lifetime is given, it defaults to 0.5 seconds.
			return DrawSphere(position, radius, color, 0.5f);
		}	
		
		public static GameObject DrawSphere(Vector3 position, float radius) {
			// When no colour is given, it defaults to white.
			return DrawSphere(position, radius, Color.white);
		}	
		
		public static GameObject DrawCylinder(Vector3 position, Vector3 eulerAngles, float radius, float height, Color color, float time) {
			return instance.DrawCylinderInternal(position, eulerAngles, radius, height, color, time);
		}	

		public static GameObject DrawCylinder(Vector3 position, Vector3 eulerAngles, float radius, float height, Color color) {
			return DrawCylinder(position, eulerAngles, radius, height, color, 0.5f);
		}	
		
		public static GameObject DrawCylinder(Vector3 position, Vector3 eulerAngles, float radius, float height) {
			return DrawCylinder(position, eulerAngles, radius, height, Color.white);
		}	
		
		public static void Clear() {
			instance.ClearInternal();										
		}
	}
}
