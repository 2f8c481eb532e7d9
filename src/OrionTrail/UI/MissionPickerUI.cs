using System.Collections.Generic;
using LanleVan.OrionTrail.Game;
using LanleVan.OrionTrail.Inventory.Data;
using UnityEngine;
using UnityEngine.UI;

namespace LanleVan.OrionTrail.UI
{
    /// <summary>
    /// Offers the missions from Resources "Missions" that the player's rank unlocks, a button each.
    /// </summary>
    public class MissionPickerUI : Menu
    {
        public const string MISSIONS_PATH = "Missions";

        public Button missionButtonPrototype;

        private readonly List<Button> _buttons = new List<Button>();

        protected override void Awake()
        {
            base.Awake();
            missionButtonPrototype.gameObject.SetActive(false);
        }

        public void SetMissionPicker(int rank)
        {
            foreach (Button button in _buttons)
            {
                Destroy(button.gameObject);
            }
            _buttons.Clear();
            missionButtonPrototype.gameObject.SetActive(false);
            List<OTMission> missions = new List<OTMission>(Resources.LoadAll<OTMission>(MISSIONS_PATH));
            missions.Sort((a, b) => a.Rank.CompareTo(b.Rank));
            foreach (OTMission mission in missions)
            {
                if (mission.Rank > rank)
                {
                    continue;
                }
                Button button = Instantiate(missionButtonPrototype, missionButtonPrototype.transform.parent);
                button.name = mission.name;
                Text label = button.GetComponentInChildren<Text>() ?? new GameObject("label").AddComponent<Text>();
                label.transform.SetParent(button.transform, false);
                label.text = mission.Name;
                OTMission picked = mission;
                button.onClick.AddListener(() => EncounterManager.Instance.SetCurrentMission(picked));
                button.gameObject.SetActive(true);
                _buttons.Add(button);
            }
        }
    }
}
