/*
 * Each frame, gives this object the main camera's orientation, then adds the local Euler angles it
 * had at Awake as a fixed offset.
 */
using UnityEngine;

namespace LanleVan.Framework.Utility {
	public class Billboard : MonoBehaviour {

		private Vector3 _initialRotation;
		private Transform _trans;

		public void Awake()
		{
			_initialRotation = transform.localEulerAngles;
			_trans = transform;
		}

		// Update is called once per frame
		void Update () {
			if (Camera.main != null) {
				Quaternion cameraRotation = Camera.main.transform.rotation;
				
				Vector3 lookAtPosition = _trans.position + cameraRotation*Vector3.forward;
				// Using the camera's up rather than world up lets the object roll and tilt along
				// with the camera.
				Vector3 up = cameraRotation*Vector3.up;
				_trans.LookAt(lookAtPosition, up);
				_trans.localEulerAngles += _initialRotation;
			}
		}
	}	
}
