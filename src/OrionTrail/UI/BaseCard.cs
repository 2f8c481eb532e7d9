/*
 * Base behaviour for a clickable card that shows an inventory item of type T and reports a press
 * back to its owner. SetData copies the item's name, description, image and sound into the card
 * and stores a callback. OnBtnPressed either plays the pressed sound and calls the callback at
 * once or, when PlayDataSfx is set, plays the item's sound and selected animation and calls the
 * callback only after the longer of the two has finished.
 */
namespace LanleVan.OrionTrail.UI
{
    using System;
    using System.Collections;
    using Framework.Sound;
    using Inventory;
    using UnityEngine;
    using UnityEngine.UI;

    public class BaseCard<T> : MonoBehaviour where T : InventoryItem
    {
        protected Action<T> _callback;
        public bool PlayDataSfx = false;
        public Button CardBtn;
        public Text Name;
        public Text Description;
        public T _data;
        public AudioClip pressedSFx;
        public AudioClip dataSfx;
        public AnimationClip selectedAnimation;
        public Image Bust;

        /// <summary>
        /// Name, Description and Bust are optional and checked for null, but data itself is read
        /// without a check.
        /// </summary>
        public virtual void SetData(T data, Action<T> Callback)
        {
            _data = data;
            _callback = Callback;

            if (Name != null)
            {
                Name.text = data.Name;
            }
            if (Description != null)
            {
                Description.text = data.Description;
            }
            // Replaces any sound set in the inspector with the item's own.
            dataSfx = data.pressedSfx;
            if (selectedAnimation != null)
            {
                // Registered under its own name so that PlayDataSfxAndWait can play it by that
                // name.
                animation.AddClip(selectedAnimation, selectedAnimation.name);
            }
            if (data.Image != null && Bust != null)
            {
                Bust.sprite = data.Image;
            }
        }

        public virtual void OnBtnPressed()
        {
            if (PlayDataSfx)
            {
                // Returns here so that the delayed path is the only one that calls the callback.
                StartCoroutine(PlayDataSfxAndWait());
                return;
            }

            if (pressedSFx != null)
            {
                SoundManager.Play2DClip(pressedSFx, null, SaveLoad.SaveLoadManager.SFXVolume);
            }

            if (_callback != null)
            {
                _callback(_data);
            }
        }

        public IEnumerator PlayPressedAnimation()
        {
            yield break;
        }

        /// <summary>
        /// Plays the data sound and the selected animation, then activates the callback.
        /// </summary>
        public IEnumerator PlayDataSfxAndWait()
        {
            float timeWait = 0;
            if (dataSfx != null)
            {
                
                SoundManager.Play2DClip(dataSfx,null, -1);
                timeWait = dataSfx.length;
            }

            if (selectedAnimation != null)
            {
                animation.Play(selectedAnimation.name);
                // The wait covers the longer of sound and animation: a 1.5 s sound with a 0.8 s
                // animation waits 1.5 s, and with neither present it waits 0 s.
                timeWait = Mathf.Max(timeWait, selectedAnimation.length);
            }

            yield return new WaitForSeconds(timeWait);

            if (_callback != null)
            {
                _callback(_data);
            }
        }
    }
}
