using System.Collections.Generic;
using LanleVan.Framework.Messenger;
using LanleVan.OrionTrail.Game;
using LanleVan.OrionTrail.Inventory;
using UnityEngine;
using UnityEngine.UI;

namespace LanleVan.OrionTrail.UI
{
    /// <summary>
    /// The panel of the ship's resources (or of one officer's stats when given a stat item): a text per stat,
    /// with the levels below which a resource is a warning or critical.
    /// </summary>
    public class StatPanel : MonoBehaviour
    {
        [System.Serializable]
        public class StatDisplay
        {
            public StatType stat;
            public Text value;
            public int warningValue;
            public int criticalValue;
        }

        public StatItem statItem;
        public List<StatDisplay> displays = new List<StatDisplay>
        {
            new StatDisplay { stat = StatType.Food, warningValue = 8, criticalValue = 3 },
            new StatDisplay { stat = StatType.Fuel, warningValue = 4, criticalValue = 1 },
            new StatDisplay { stat = StatType.Crew, warningValue = 4, criticalValue = 1 },
            new StatDisplay { stat = StatType.Hull, warningValue = 4, criticalValue = 2 },
        };

        private void Awake()
        {
            Messenger.Accept<bool>("Activate Stat Panel", OnActivate);
        }

        private void OnDestroy()
        {
            Messenger.Ignore<bool>("Activate Stat Panel", OnActivate);
        }

        private void OnActivate(bool active)
        {
            gameObject.SetActive(active);
        }

        public void Define(StatItem item)
        {
            statItem = item;
            UpdateValues();
        }

        private int GetValue(StatType stat)
        {
            if (statItem != null)
            {
                return statItem[stat];
            }
            return PlayerManager.InstanceExists ? PlayerManager.Instance.GetCurrentValue(stat) : 0;
        }

        public void UpdateValues()
        {
            foreach (StatDisplay display in displays)
            {
                if (display.value != null)
                {
                    display.value.text = display.stat + ": " + GetValue(display.stat);
                }
            }
        }

        private StatDisplay Find(StatType stat)
        {
            return displays.Find(d => d.stat == stat);
        }

        public bool IsAboveWarningValue(StatType stat)
        {
            StatDisplay display = Find(stat);
            return display == null || GetValue(stat) > display.warningValue;
        }

        public bool IsAboveCriticalValue(StatType stat)
        {
            StatDisplay display = Find(stat);
            return display == null || GetValue(stat) > display.criticalValue;
        }

        public Vector3 GetStatPosition(StatType stat)
        {
            StatDisplay display = Find(stat);
            return display != null && display.value != null ? display.value.transform.position : transform.position;
        }
    }
}
