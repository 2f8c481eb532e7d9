using System.Collections.Generic;
using LanleVan.OrionTrail.Game;
using LanleVan.OrionTrail.Inventory;
using LanleVan.OrionTrail.Inventory.Data;
using UnityEngine;

namespace LanleVan.OrionTrail.UI
{
    /// <summary>
    /// Offers officers on cards. For the captain the player picks one; for the crew, three; for an away mission,
    /// the officer who leads it. Each captain and crew member picked is renamed through the rename screen, and
    /// the picker closes once they all are.
    /// </summary>
    public class OfficerPickerUI : Menu
    {
        public const int OFFICERS_TO_PICK = 3;

        public OfficerCard cardPrototype;

        private enum Mode
        {
            Captain,
            Officers,
            AwayMission
        }

        private Mode _mode;
        private List<Officer> _offered = new List<Officer>();
        private readonly List<OfficerCard> _cards = new List<OfficerCard>();
        private int _picked;
        private readonly List<Officer> _renaming = new List<Officer>();

        protected override void Awake()
        {
            base.Awake();
            cardPrototype.gameObject.SetActive(false);
        }

        public void SetOfficerPicker(List<Officer> officers)
        {
            _offered = officers;
            foreach (OfficerCard card in _cards)
            {
                Destroy(card.gameObject);
            }
            _cards.Clear();
            cardPrototype.gameObject.SetActive(false);
            foreach (Officer officer in officers)
            {
                OfficerCard card = Instantiate(cardPrototype, cardPrototype.transform.parent);
                card.name = officer.name;
                card.SetData(officer, OnOfficerPicked);
                card.CardBtn.name = officer.name;
                card.CardBtn.onClick.AddListener(card.OnBtnPressed);
                card.gameObject.SetActive(true);
                _cards.Add(card);
            }
        }

        public void SetForCaptains()
        {
            _mode = Mode.Captain;
            _picked = 0;
        }

        public void SetForOfficers(OTEncounter encounter)
        {
            _mode = encounter != null ? Mode.AwayMission : Mode.Officers;
            _picked = 0;
        }

        private void OnOfficerPicked(Officer officer)
        {
            if (_renaming.Exists(o => string.IsNullOrEmpty(o.CustomName)) || _picked >= OFFICERS_TO_PICK)
            {
                return;
            }
            OfficerCard card = _cards.Find(c => c._data == officer);
            if (card != null)
            {
                card.gameObject.SetActive(false);
            }
            // A pick for the crew starts a rename; the away team keeps its names.
            if (_mode != Mode.AwayMission)
            {
                officer.CustomName = string.Empty;
            }
            switch (_mode)
            {
                case Mode.Captain:
                    PlayerManager.Instance.SetCurrentCaptain(officer);
                    _renaming.Add(officer);
                    Rename(officer, "Name your captain");
                    break;
                case Mode.Officers:
                    PlayerManager.Instance.AddOfficer(officer);
                    _renaming.Add(officer);
                    Rename(officer, "Name your officer");
                    _picked++;
                    break;
                case Mode.AwayMission:
                    EncounterManager.Instance.AwayMissionOfficer = officer;
                    Hide();
                    break;
            }
        }

        /// <summary>
        /// Once the captain, or all the officers, are picked and renamed, the picker closes.
        /// </summary>
        private void Update()
        {
            bool picked = _mode == Mode.Captain ? _renaming.Count > 0 : _mode == Mode.Officers && (_picked >= OFFICERS_TO_PICK || _picked >= _offered.Count);
            if (!picked || _renaming.Exists(o => string.IsNullOrEmpty(o.CustomName)))
            {
                return;
            }
            _renaming.Clear();
            UIManager.Instance.CustomNameUI.Hide();
            Hide();
            if (_mode == Mode.Captain)
            {
                GameManager.Instance.FSM.Request(GameManager.GameState.PickingOfficers);
            }
        }

        // Queues the officer on the rename screen, and brings it up when nobody else waits there.
        private void Rename(Officer officer, string heading)
        {
            CustomNameUI rename = UIManager.Instance.CustomNameUI;
            rename.AddItemToQueue(officer, heading);
            if (_renaming.FindAll(o => string.IsNullOrEmpty(o.CustomName)).Count == 1)
            {
                rename.Show();
            }
        }
    }
}
