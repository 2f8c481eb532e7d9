// Stand-in for Steamworks.NET's SteamManager: the Steam client does not run here. The component reports itself
// initialized, and SteamUserStats keeps the stats and achievements it is given in steam_stats.json under
// Application.persistentDataPath, so that they can be seen after a run.
using UnityEngine;

[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
    static SteamManager _instance;

    public static bool Initialized
    {
        get { return _instance != null; }
    }

    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this);
            return;
        }
        _instance = this;
    }
}
