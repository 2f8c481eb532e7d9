/*
 * Holds the scene references for the away mission view and animates the teleport between bridge
 * and planet. ToggleDisplay shows or hides the teleporter and name panel and, while transitioned
 * is false, fills the red shirt slots with names from EncounterManager and portraits in random
 * order. TransitionTeleporter fades an overlay along a gradient while the star map swaps its
 * planet backdrop; at the midpoint it swaps the teleporter sprite, moves the away officer's
 * animated figure off the bridge into the captain slot (or shows the slot images again on return)
 * and calls the callback once. ReturnOfficerToBridge puts that figure back, and UpdateUI fills the
 * officer portrait and hearts. RedShirtUISet switches one name row between alive, dead and hidden.
 */
namespace LanleVan.OrionTrail.UI
{
    using Framework.Managers;
    using Game;
    using Inventory;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    [Serializable]
    public class AwayMissionDisplay
    {
        public GameObject teleporterGameObject;
        public Image teleporterImage;
        public Image fadeImage;
        public Sprite teleporterSprite;
        public Gradient teleporterGradient;
        public GameObject redShirtNamePanel;
        /// <summary>
        /// Index 0 is the captain slot; slot i + 1 belongs to red shirt i and pairs with
        /// redShirtUISets[i].
        /// </summary>
        public OfficerUILocator[] redShirtImageComponents;
        public RedShirtUISet[] redShirtUISets;
        public Image officerImage;
        public Image[] hearts;
        [HideInInspector]
        public bool transitioned = false;

        /// <summary>
        /// Saved by TransitionTeleporter when the officer figure is moved, so that
        /// ReturnOfficerToBridge can put it back where it was.
        /// </summary>
        Transform officerOriginalParent;
        Transform officerOriginalTransform;
        Vector3 officerOriginalLocalTransform = Vector3.zero;

        internal void ToggleDisplay(bool show)
        {
            teleporterGameObject.SetActive(show);
            redShirtNamePanel.SetActive(show);

            if (show)
            {
                teleporterImage.sprite = teleporterSprite;
            }

            if (!transitioned)
            {
                // The officer portrait panel stays hidden until UpdateUI shows it.
                officerImage.transform.parent.gameObject.SetActive(false);

                // Captain
                redShirtImageComponents[0].enabled = false;
                // Indices come from slot 1's prefab list, and shuffledIndices[i] is read for each
                // red shirt row, so that list needs at least as many entries as redShirtUISets.
                List<int> prefabIndices = new List<int>();
                for(int i = 0; i < redShirtImageComponents[1].Prefabs.Length; i += 1)
                {
                    prefabIndices.Add(i);
                }

                List<int> shuffledIndices = new List<int>();
                // Each prefab index is drawn once, so no two red shirts get the same portrait:
                // with 3 prefabs, picking 1 from [0, 1, 2] leaves [0, 2] for the next draw.
                while (prefabIndices.Count > 0)
                {
                    int index = UnityEngine.Random.Range(0, prefabIndices.Count);
                    shuffledIndices.Add(prefabIndices[index]);
                    prefabIndices.RemoveAt(index);
                }

                for (int i = 0; i < redShirtUISets.Length; i += 1)
                {
                    // The bool returned by SetRedShirtName decides whether this slot is used at
                    // all.
                    redShirtImageComponents[i + 1].enabled = EncounterManager.Instance.SetRedShirtName(redShirtUISets[i], i);

                    // Set the image based on if the redshirt is enabled.
                    if (redShirtImageComponents[i + 1].enabled)
                    {
                        // Randomize the image. Needs to be set before randomized animation
                        // Select random index
                        redShirtImageComponents[i + 1].SetIndex(shuffledIndices[i]);

                        Animator anim = redShirtImageComponents[i + 1].GetInstance<Animator>();
                        // Set to -1 here; TransitionTeleporter later picks a value from 0 up to
                        // away_idle_count - 1.
                        anim.SetInteger("away_index", -1);

                        // Set the alive vs dead green display
                        redShirtUISets[i].Toggle(true);
                    }
                    else
                    {
                        // An unused slot loses its instance and its name row is blanked.
                        redShirtImageComponents[i + 1].DestroyInstance();
                        redShirtUISets[i].Hide();
                    }
                }
            }
        }

        /// <summary>
        /// index is the red shirt's index; its portrait is at index + 1 because slot 0 is the
        /// captain.
        /// </summary>
        public void OnRedShirtDeath(int index)
        {
            Animator anim = redShirtImageComponents[index + 1].GetInstance<Animator>();
            anim.SetTrigger("death");
            redShirtUISets[index].Toggle(false);
        }

        public AudioClip sfxAwayMissionStart;
        public AudioClip sfxAwayMissionEnd;
        public AudioClip sfxAwayMissionStatic;

        /// <summary>
        /// Waits delay seconds, then runs for totalTime seconds; start is true going down to the
        /// planet and false coming back. The midpoint work runs only if a callback is given;
        /// without one, only the sprite swap happens.
        /// </summary>
        public IEnumerator TransitionTeleporter(Sprite newSprite, Sprite backdropSprite, float delay, float totalTime, System.Action callback = null, bool start = true)
        {
            yield return new WaitForSeconds(delay);

            // The backdrop gets half the time for each phase of its change.
            UIManager.Instance.StarMap.StartCoroutine(UIManager.Instance.StarMap.TogglePlanetBackdrop(totalTime * 0.5f, totalTime * 0.5f, start, backdropSprite));
            Framework.Sound.SoundManager.Play2DClip(start ? sfxAwayMissionStart : sfxAwayMissionEnd, null, SaveLoad.SaveLoadManager.SFXVolume);

            float time = 0;

            while (time < totalTime)
            {
                float t = Mathf.InverseLerp(0.0f, totalTime, time);

                fadeImage.color = teleporterGradient.Evaluate(t);

                // Just under halfway: with totalTime 2, this is reached once time passes 0.99
                // seconds. The callback is nulled after one call, so the officer move runs only on
                // the first frame past this point.
                if (t >= 0.495f)
                {
                    if (teleporterImage.sprite != newSprite)
                    {
                        teleporterImage.sprite = newSprite;
                    }

                    if (callback != null)
                    {
                        if (start)
                        {
                            // The away officer's bridge figure is found through its
                            // bridgeOfficerIndex.
                            OfficerUILocator officer = UIManager.Instance.Bridge.officerLocators[EncounterManager.Instance.AwayMissionOfficer.bridgeOfficerIndex];
                            Animator officerAnim = officer.GetInstance<Animator>();
                            officerAnim.SetInteger("state", -1);
                            officerAnim.SetTrigger("away");

                            // Parent and local position are saved before moving the figure;
                            // SetParent with false keeps local values, which are then replaced by
                            // the captain slot's offset.
                            officerOriginalTransform = officerAnim.transform;
                            officerOriginalParent = officerOriginalTransform.parent;
                            officerOriginalLocalTransform = officerOriginalTransform.localPosition;
                            officerOriginalTransform.SetParent(redShirtImageComponents[0].transform, false);
                            officerOriginalTransform.localPosition = redShirtImageComponents[0].offset;

                            Image img = redShirtImageComponents[0].GetComponent<Image>();
                            img.enabled = false;

                            for (int i = 1; i < redShirtImageComponents.Length; i += 1)
                            {
                                img = redShirtImageComponents[i].GetComponent<Image>();
                                img.enabled = false;

                                if (redShirtImageComponents[i].enabled)
                                {
                                    Animator anim = redShirtImageComponents[i].GetInstance<Animator>();
                                    if (anim != null)
                                    {
                                        // Each enabled red shirt gets its own random idle; the int
                                        // form of Random.Range excludes the upper bound.
                                        anim.SetInteger("away_index", UnityEngine.Random.Range(0, anim.GetInteger("away_idle_count")));
                                    }
                                }
                            }
                        }
                        else
                        {
                            // On return every slot image, captain included, is switched back on.
                            for (int i = 0; i < redShirtImageComponents.Length; i += 1)
                            {
                                Image img = redShirtImageComponents[i].GetComponent<Image>();
                                img.enabled = true;
                            }
                        }

                        callback();
                        callback = null;
                    }
                }

                // Time only moves on a frame at a time, so the loop may end with t just short of
                // 1.
                time += Time.deltaTime;

                yield return 0;
            }
            // Sets the gradient's end colour, which the last loop frame may not have reached.
            fadeImage.color = teleporterGradient.Evaluate(1.0f);
        }

        public void ReturnOfficerToBridge()
        {
            // Nothing to restore if the figure was never moved; clearing the field afterwards
            // makes a second call do nothing.
            if (officerOriginalTransform == null)
            {
                return;
            }

            officerOriginalTransform.SetParent(officerOriginalParent, false);
            officerOriginalTransform.localPosition = officerOriginalLocalTransform;
            officerOriginalTransform = null;
        }

        internal void UpdateUI()
        {
            if (EncounterManager.Instance.AwayMissionOfficer == null)
            {
                transitioned = false;
            }

            if (!transitioned)
            {
                return;
            }

            officerImage.sprite = EncounterManager.Instance.AwayMissionOfficer.Image;
            for (int i = 0; i < hearts.Length; i += 1)
            {
                // A heart is full for each point of Health: with Health 2 and 3 hearts, GetHeart
                // gets true, true, false.
                hearts[i].sprite = SO.OTSettings.GetHeart((EncounterManager.Instance.AwayMissionOfficer[StatType.Health] > i));
            }
            officerImage.transform.parent.gameObject.SetActive(true);
        
        }
    }

    [Serializable]
    public class RedShirtUISet
    {
        public Text text;
        public Image aliveRedshirt;
        public Image gravestone;

        public RedShirtUISet() { }

        internal void Hide()
        {
            text.text = string.Empty;
            gravestone.enabled = false;
            aliveRedshirt.enabled = false;
        }

        internal void Toggle(bool isAlive)
        {
            text.color = isAlive ? Color.white : Color.gray;
            gravestone.enabled = !isAlive ;
            aliveRedshirt.enabled = isAlive;
        }
    }
}
