/*
 * Holds the references to each major UI panel and switches between screens. Setup copies the
 * panels from MainApplication; until it runs they are all null and the Show methods would fail.
 * Most Show methods call HideAll and then show the panels for their screen. HideAll hides nine
 * pickers and menus but leaves the main menu, star map, bridge and main popup as they are.
 */
using LanleVan.Framework.Managers;
using LanleVan.Framework.Messenger;
using LanleVan.OrionTrail.Inventory;
using LanleVan.OrionTrail.Inventory.Data;
using LanleVan.OrionTrail.UI;
using LanleVan.Vignette;
using LanleVan.Vignette.Encounters;
using UnityEngine;
using VignetteGraphVariables = LanleVan.Vignette.GraphVariables;

namespace LanleVan.OrionTrail.Game
{
    public class UIManager : BaseSingletonManager<UIManager>
    {
        /// <summary>
        /// Nothing to prepare here; the panel references come later from Setup.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            IsReady = true;
        }

        public MissionPickerUI MissionPicker { get; private set; }

        public OfficerPickerUI OfficerPicker { get; private set; }

        public ShipPickerUI ShipPicker { get; private set; }

        public MainMenu MainMenu { get; private set; }

        public TitleMenuUI TitleMenuUI { get; private set; }

        public CustomNameUI CustomNameUI { get; private set; }

        public OptionsMenu OptionsMenu { get; private set; }

        public StarMapManager StarMap { get; private set; }

        public EncounterUI EncounterUI { get; private set; }

        public MainPopupUI MainPopupUI { get; private set; }

        public GameOverScreen GameOverScreen { get ; private set; }

        public LanleVan.Gameplay.OrionTrail.Game.BridgeManager Bridge { get; private set; }

        public ResourceSelector ResourceSelect { get; private set; }

        /// <summary>
        /// Shows the same two panels as ShowMissionPicker, only in the other order.
        /// </summary>
        public void ShowTitleScreen()
        {
            HideAll();
            TitleMenuUI.Show();
            MissionPicker.Show();
        }

        public void ShowMissionPicker()
        {
            HideAll();

            MissionPicker.Show();
            TitleMenuUI.Show();
        }

        public void ShowMissionInfoPanel()
        {
            
        }

        /// <summary>
        /// With no captain yet, opens the picker in captain mode inside the main popup. Once a
        /// captain exists, it closes the pickers, refreshes the HUD and starts the mission instead.
        /// </summary>
        public void ShowCaptainPicker()
        {
            if (PlayerManager.Instance.CurrentCaptain == null)
            {
                HideAll();

                MainPopupUI.Show();

                OfficerPicker.Show();

                OfficerPicker.SetForCaptains();
            }
            else
            {
                MainPopupUI.Hide();
                HideAll();

                MainMenu.UpdateHUD();

                EncounterManager.Instance.StartMission();
            }
        }

        public void ShowOfficerPicker(OTEncounter encounter)
        {
            // The picker opens during an away mission, or when fewer than OFFICERS_TO_PICK
            // officers are held. The null check comes first, so Count is never read on null.
            // Otherwise all pickers are simply closed.
            if (EncounterManager.Instance.AwayMissionActive || PlayerManager.Instance.CurrentOfficers == null || PlayerManager.Instance.CurrentOfficers.Count < OfficerPickerUI.OFFICERS_TO_PICK)
            {
                HideAll();

                MainPopupUI.Show();

                OfficerPicker.Show();

                OfficerPicker.SetForOfficers(encounter);
            }
            else
            {
                MainPopupUI.Hide();
                HideAll();
            }
        }

        public void ShowShipPicker()
        {
            HideAll();

            ShipPicker.Show();
        }

        public void ShowAwayMissionBetting()
        {
            HideAll();

            MainPopupUI.Show();
        }

        public void ShowCustomNameUI()
        {
            HideAll();

            CustomNameUI.Show();
        }

        /// <summary>
        /// MainPopupUI is not hidden here, so callers that need it gone hide it themselves.
        /// </summary>
        void HideAll()
        {
            MissionPicker.Hide();
            OfficerPicker.Hide();
            ShipPicker.Hide();
            TitleMenuUI.Hide();
            CustomNameUI.Hide();
            OptionsMenu.Hide();
            EncounterUI.Hide();
            GameOverScreen.Hide();
            ResourceSelect.Hide();
        }

        /// <summary>
        /// Must run before any Show method and before TransitionManager.Initialize, which reads
        /// MainMenu.
        /// </summary>
        internal void Setup(MainApplication mainApplication)
        {
            MissionPicker = mainApplication.MissionPickerUI;
            OfficerPicker = mainApplication.OfficerPickerUI;
            ShipPicker = mainApplication.ShipPickerUI;
            MainMenu = mainApplication.MainMenu;
            TitleMenuUI = mainApplication.TitleMenuUI;
            CustomNameUI = mainApplication.CustomNameUI;
            OptionsMenu = mainApplication.OptionsMenu;
            StarMap = mainApplication.StarMapManager;
            EncounterUI = mainApplication.EncounterUI;
            MainPopupUI = mainApplication.MainPopupUI;
            GameOverScreen = mainApplication.GameOverScreen;
            Bridge = mainApplication.BridgeManager;
            ResourceSelect = mainApplication.ResourceSelector;
        }
    }
}
