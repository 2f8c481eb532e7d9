/*
 * Raises a callback when another collider sinks further into this object's collider than
 * variables.maxPenetrationAllowed. OnCollisionStay only sets penetrationOccurredThisFrame. Update
 * invokes onPhysicsEventCallback and clears the flag, so the callback fires at most once per frame
 * however many contacts or physics steps saw it. Nothing is measured until Init supplies a
 * callback, and PhysicsDetector's layer and component filters decide which objects count.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using LanleVan.Framework.Log;

namespace LanleVan.Framework.Physics
{
	public class PenetrationDetector : PhysicsDetector
	{
		static Notify Log = Notify.GetInstance(typeof(PenetrationDetector));

		private PenetrationDetectionVariables variables = new PenetrationDetectionVariables();

		public List<Collision> collisions = new List<Collision>(); // This is to store colliion info in the inspector, not used
		bool penetrationOccurredThisFrame;

		public void Init(PenetrationDetectionVariables variables, Action callback, int[] layers, Type[] typeArray)
		{
			this.variables.Init(variables);
			this.Init(callback, layers, typeArray);
		}

		void OnCollisionStay(Collision collision)
		{
			if(onPhysicsEventCallback == null) return;
			if(penetrationOccurredThisFrame == false)
			{
				if(this.IsOnLegalLayer(collision.gameObject) == false) return;
				if(this.HasLegalComponent(collision.gameObject) == false) return;

				foreach(ContactPoint contact in collision.contacts)
				{
					// Shoot a ray behind the collision point in its normal direction for a length of variables.testLength
					// If it hits something, the remaining distance inside that object beyond variables.testLength is how far the object has penetrated this object

					RaycastHit cast;
					// Collider.Raycast tests only this object's collider. Example: testLength 1
					// and the ray meets the surface at distance 0.7, so penetrationDepth is 0.3;
					// with maxPenetrationAllowed 0.2 that flags the frame.
					if(this.collider.Raycast (new Ray(contact.point - contact.normal * variables.testLength, contact.normal), out cast, variables.testLength))
					{
						 float penetrationDepth = variables.testLength - cast.distance;

						 if(penetrationDepth > variables.maxPenetrationAllowed)
						 {
							penetrationOccurredThisFrame = true;
							// One deep contact is enough, so the remaining contacts are skipped.
							break;
						 }
					}
					else
					{
						Log.Debug(this.collider, "PenetrationDetector raycast didn't hit anything. testLength is probably too small.");
					}
				}
			}
		}

		void Update()
		{
			if(penetrationOccurredThisFrame == true && onPhysicsEventCallback != null)
			{
				Log.Debug(this.collider, "You've been penetrated!");
				onPhysicsEventCallback.Invoke();
			}

			penetrationOccurredThisFrame = false;
		}
	}
}
