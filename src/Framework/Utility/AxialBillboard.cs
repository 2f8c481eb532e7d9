using UnityEngine;

namespace LanleVan.Framework.Utility
{
    /// <summary>
    /// A billboard which only rotates about the y axis.  
    /// This is usually a better option than a uniform Billboard
    /// for trees, grass, etc... as it prevents distortion
    /// when the camera is below the object
    /// </summary>
    public class AxialBillboard : MonoBehaviour
    {
        private Quaternion initLocalRotation;

        void Start()
        {
            initLocalRotation = transform.localRotation;
        }

        // Update is called once per frame
        void Update()
        {
            if (Camera.main != null)
            {
                Vector3 cameraForward = transform.position + Camera.main.transform.forward;
                // Clamp the camera forward vector to our current
                // y to prevent tilting up or down
                cameraForward.y = transform.position.y;
                // Look at the clamped (axes) vector
                transform.LookAt(cameraForward, Vector3.up);
                // Apply the initial rotation after
                transform.localRotation = transform.localRotation * initLocalRotation;
            }
        }
    }
}
