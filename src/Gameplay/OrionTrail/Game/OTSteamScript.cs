/*
 * Attaches a SteamManager and keeps this object alive across scene loads.
 */
using UnityEngine;

namespace LanleVan.Gameplay.OrionTrail.Game
{
    public class OTSteamScript : MonoBehaviour
    {
        private void Awake()
        {
            gameObject.AddComponent<SteamManager>();
            DontDestroyOnLoad(gameObject);
        }
    }
}
