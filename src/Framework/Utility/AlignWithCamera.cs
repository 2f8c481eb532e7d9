/*
 * Each frame while a main camera exists, turns this object's forward to match the camera's
 * forward, keeping world up.
 */
using UnityEngine;

namespace LanleVan.Framework.Utility
{
    public class AlignWithCamera : MonoBehaviour {

        void Update() {
            if (Camera.main != null) {
                transform.LookAt(transform.position + Camera.main.transform.forward, Vector3.up);
            }
        }
    }
}
