/*
 * Runs the screen where the player assigns up to eight red shirts to an away mission before
 * starting it. Show resets the counter text, the button states and the slot images. Each add or
 * remove changes EncounterManager's current red shirt list, fills or empties the matching slot,
 * moves one point of crew between PlayerManager and the list, and refreshes the HUD. The begin
 * button carries the current encounter as data, and clicking a button that holds an encounter
 * hides the screen.
 */
namespace LanleVan.OrionTrail.UI
{
    using Framework.Managers;
    using Framework.Sound;
    using Game;
    using Inventory;
    using Inventory.Data;
    using Inventory.RedShirtSet;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class AwayEncounterUI : Menu
    {
        [Serializable]
        internal class RedShirtInfo
        {
            public Image redShirtImage;
            public Text redShirtText;
            public Image redShirtBenefitIcon;
            public Text redShirtBenefitText;

            internal void ApplyRedShirt(RedShirt newRedShirt)
            {
                redShirtText.text = newRedShirt.name;
            }
        }

        [SerializeField]
        Text RedShirtPercentText;
        [SerializeField]
        UILocator officerCardLocator;
        [SerializeField]
        OTButton beginMissionButton;
        [SerializeField]
        OTButton addRedShirt;
        [SerializeField]
        OTButton removeRedShirt;
        [SerializeField]
        List<Image> redShirtArray;
        [SerializeField]
        Sprite redShirtSprite;
        [SerializeField]
        Sprite emptyRedShirt;
        [SerializeField]
        RedShirtInfo redShirtInfo = new RedShirtInfo();

        public override void Show()
        {
            base.Show();

            // The encounter stored on the button is what lets OnButtonClicked recognise it as the
            // begin button.
            beginMissionButton.data = EncounterManager.Instance.CurrentEncounter;
            addRedShirt.interactable = true;
            removeRedShirt.interactable = false;
            // The counter starts at 0 with remove disabled and add enabled, as for a screen with
            // no red shirts chosen yet.
            RedShirtPercentText.text = string.Format("0 / {0}", MAX_RED_SHIRTS);

            // Slots past the cap are hidden: with 10 images, indices 8 and 9 are switched off and
            // 0 to 7 show the empty sprite.
            for (int i = 0; i < redShirtArray.Count; i += 1)
            {
                if (i < MAX_RED_SHIRTS)
                {
                    redShirtArray[i].gameObject.SetActive(true);
                    redShirtArray[i].sprite = emptyRedShirt;
                }
                else
                {
                    redShirtArray[i].gameObject.SetActive(false);
                }
            }
        }

        public override void OnButtonClicked(OTButton button)
        {
            // Only a button whose data is an OTEncounter closes the screen; clicks on other
            // buttons do nothing here.
            if (button.data != null && button.data is OTEncounter)
            {
                Hide();
            }
        }

        /// <summary>
        /// Caps both the counter text and the add button; it also decides which slot images Show
        /// keeps visible.
        /// </summary>
        const int MAX_RED_SHIRTS = 8;

        public void OnRedShirtAdd(OTButton button)
        {
            RedShirt result = EncounterManager.Instance.AddRedShirt();
            redShirtInfo.ApplyRedShirt(result);

            RedShirtPercentText.text = string.Format("{0} / {1}", EncounterManager.Instance.currentRedShirtList.Count, MAX_RED_SHIRTS);

            // Set image to filled.
            // Count - 1 because the encounter manager will add the redshirt but doesn't return the index.
            redShirtArray[EncounterManager.Instance.currentRedShirtList.Count - 1].sprite = redShirtSprite;

            // Remove is enabled once the list holds one red shirt; add is disabled when it reaches
            // 8, so an eighth add leaves Count at 8 and the add button off.
            removeRedShirt.interactable = EncounterManager.Instance.currentRedShirtList.Count == 0 ? false : true;
            addRedShirt.interactable = EncounterManager.Instance.currentRedShirtList.Count == MAX_RED_SHIRTS ? false : true;

            // Each assigned red shirt costs one crew, which OnRedShirtRemove gives back.
            PlayerManager.Instance.Crew -= 1;
            UIManager.Instance.MainMenu.UpdateHUD();
        }

        public void OnRedShirtRemove(OTButton button)
        {
            // The last one added is removed first, so the slot emptied below is the one filled
            // last: with 3 red shirts, Count drops to 2 and slot 2 is cleared.
            EncounterManager.Instance.currentRedShirtList.RemoveAt(EncounterManager.Instance.currentRedShirtList.Count - 1);

            RedShirtPercentText.text = string.Format("{0} / {1}", EncounterManager.Instance.currentRedShirtList.Count, MAX_RED_SHIRTS);
            // The name panel is cleared rather than showing the red shirt that came before.
            redShirtInfo.redShirtText.text = string.Empty;

            // Set image to empty.
            redShirtArray[EncounterManager.Instance.currentRedShirtList.Count].sprite = emptyRedShirt;

            removeRedShirt.interactable = EncounterManager.Instance.currentRedShirtList.Count == 0 ? false : true;
            addRedShirt.interactable = EncounterManager.Instance.currentRedShirtList.Count == MAX_RED_SHIRTS ? false : true;

            PlayerManager.Instance.Crew += 1;
            UIManager.Instance.MainMenu.UpdateHUD();
        }

        internal void SetCaptain(Officer AwayMissionOfficer)
        {
            // No callback is passed, so a press on the card has nothing of this screen to call.
            officerCardLocator.GetInstance<OfficerCard>().SetData(AwayMissionOfficer, null);
        }
    }
}
