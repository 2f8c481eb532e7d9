/*
 * Two plain data bundles that each pair an AudioSource with clip settings. One also carries a
 * transform and a game object, and the other carries a start frame number.
 */
using UnityEngine;

using LanleVan.Extensions;


namespace LanleVan.Framework.Sound
{
    public struct FollowAudioData
    {
        public AudioSource      source;
        public Transform        transform;
        public GameObject       go;
        public AudioClipSettings settings;
    }

    public struct FrameCountData
    {
        public AudioSource      source;
        public int              startFrame;
        public AudioClipSettings settings;
    }
}
