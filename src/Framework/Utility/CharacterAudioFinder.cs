using UnityEngine;
using LanleVan.Framework.Log;
using LanleVan.Framework.Extensions;

namespace LanleVan.Framework.Utility
{
    public static class CharacterAudioFinder
    {
        public const string CENTER_OF_MASS_TAG = "CenterOfMass";
        public const string EXTRA_ENTITY_AUDIO_TAG = "ExtraEntityAudio";

        private static Notify Log = Notify.GetInstance(typeof(CharacterAudioFinder));

        /// <summary>
        /// Search parent and all its children for an AudioSource labeled CenterOfMass or to the best guess of
        /// which AudioSource is meant to be the main audio source for character sounds.
        /// </summary>
        /// <param name="parent"></param>
        /// <returns>The AudioSource likelist to be what you want for playing character sounds</returns>
        public static AudioSource FindCenterAudioSource(GameObject parent)
        {
            AudioSource retSource = null;
            AudioSource[] childSources = parent.GetComponentsInChildren<AudioSource>(true);
                    
            AudioSource parentSource = null;
            for (int i = 0; i < childSources.Length; i++)
            {
                // Is this the parent
                if (childSources[i].gameObject == parent)
                {
                    parentSource = childSources[i];
                }
                // Skip ExtraEntityAudio
                else if (!childSources[i].transform.CompareTag(EXTRA_ENTITY_AUDIO_TAG))
                {
                    // Try to find the best COM
                    if (childSources[i].transform.parent.CompareTag(CENTER_OF_MASS_TAG) || childSources[i].transform.CompareTag(CENTER_OF_MASS_TAG))
                    {
                        retSource = childSources[i];
                        break;
                    }
                }
            }

            //Still didn't find one
            if ((retSource == null) && (childSources.Length == 1))
            {
                retSource = childSources[0];
            }

            // No center of mass found
            if (retSource == null)
            {
                retSource = parentSource;
            }

            if (retSource == null)
            {
                Log.Error(null, "Couldn't find likely AudioSource on " + parent.GetNodePath() + ". " + childSources.Length + " AudioSources found in hierarchy.");
            }

            return retSource;
        }
    }
}
