/*
 * Shows a rename panel for officers that were queued in advance, each with its own heading. Show
 * takes the first officer and heading, or hides at once if the queue is empty. Confirm stores the
 * field text as the officer's CustomName, calls the one-shot callback, plays the exit transition
 * and loads the next queued officer into the panel. Back leaves the officer unchanged and hides
 * the panel without its hide callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanleVan.Framework.Sound;
using LanleVan.OrionTrail.Inventory;
using LanleVan.OrionTrail.SaveLoad;
using UnityEngine;
using UnityEngine.UI;

namespace LanleVan.OrionTrail.UI
{
    public class CustomNameUI : Menu
    {
        private InventoryItem data;

        [SerializeField] private Image image;
        [SerializeField] private InputField field;
        [SerializeField] private Text heading;
        [SerializeField] private OfficerCard card;

        /// <summary>
        /// Both queues are filled together, only by AddItemToQueue, so each heading stays paired
        /// with its officer.
        /// </summary>
        private readonly Queue<Officer> renamingItemQueue = new Queue<Officer>();
        private readonly Queue<string> headingQueue = new Queue<string>(); 

        public Action<Officer> OnConfirmCallback;
        [SerializeField] private Animator animator;
        [SerializeField] private AudioClip transitionInClip;
        [SerializeField] private AudioClip transitionOutClip;

        public void AddItemToQueue(Officer item, string heading)
        {
            renamingItemQueue.Enqueue(item);
            headingQueue.Enqueue(heading);
        }

        public override void Show()
        {
            base.Show();

            // With nothing queued the menu closes at once.
            if (renamingItemQueue.Count <= 0)
            {
                Hide();
                return;
            }

            SetDataAndShow(headingQueue.Dequeue(), renamingItemQueue.Dequeue());

            animator.SetTrigger("TransitionIn");
            SoundManager.Play2DClip(transitionInClip, null, SaveLoadManager.SFXVolume);
        }

        private void SetDataAndShow(string headingText, Officer item)
        {
            heading.text = headingText;
            // The field is prefilled with the custom name if one is set, otherwise with the base
            // name.
            field.text = (String.IsNullOrEmpty(item.CustomName))
                ? item.Name
                : item.CustomName;

            // Rebuilding forces the InputField to show the new text at once.
            field.Rebuild(CanvasUpdate.Prelayout);
            card.SetData(item, null);

            data = item;
            image.sprite = item.Image;
        }

        public override void OnButtonClicked(OTButton button)
        {
        }

        public void OnConfirmClicked()
        {
            // An empty entry sets CustomName back to the officer's base Name.
            if (!String.IsNullOrEmpty(field.text))
            {
                data.CustomName = field.text;
            }
            else
            {
                data.CustomName = data.Name;
            }
            // The callback is cleared after its first call, so later officers in the queue trigger
            // it only if it is set again.
            if (OnConfirmCallback != null)
            {
                OnConfirmCallback((Officer) data);
                OnConfirmCallback = null;
            }

            animator.SetTrigger("TransitionOut");
            SoundManager.Play2DClip(transitionOutClip, null, SaveLoadManager.SFXVolume);

            // The next officer is loaded straight into the same panel right after the exit
            // trigger.
            if (renamingItemQueue.Count > 0)
            {
                SetDataAndShow(headingQueue.Dequeue(), renamingItemQueue.Dequeue());
            }
        }

        public void OnBackClicked()
        {
            // Clearing OnHideCallback before Hide keeps the hide callback from firing; anything
            // still queued stays for the next Show.
            data = null;
            OnHideCallback = null;
            Hide();
        }
    }
}
