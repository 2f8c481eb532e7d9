using LanleVan.Framework.Managers;
using System.Collections.Generic;
using UnityEngine;
using StatType = LanleVan.OrionTrail.Inventory.StatType;
using OutcomeType = LanleVan.OrionTrail.Inventory.Data.OTEncounterOutcomeType;

namespace LanleVan.OrionTrail.Game
{
    public class GameOverScreenTitleSO : ScriptableObject
    {
        public List<GameOverScreenTitleAdjective> titleAdjectiveList;
        public List<GameOverScreenTitleRole> titleRoleList;

        //defaults if a combination is missing from the list
        private string defaultTitle = "Incorrect";
        private string defaultRole = "Role";

        /// <summary>
        /// Returns the title and role for the last 2 encounters 
        /// </summary>
        /// <param name="mainOutcome">Outcome that the player selected</param>
        /// <param name="secondOutcome">Outcome that the player did NOT select</param>
        /// <param name="mainChoice">Main Stat for the Outcome the Player selected</param>
        /// <param name="secondChoice">Main Stat for the outcomeo the Player did Not select</param>
        /// <returns></returns>
        public string GetTitleAndRole(OutcomeType mainOutcome, OutcomeType secondOutcome, StatType mainChoice, StatType secondChoice)
        { 
            //find the title that matches the last endtype outcomes
            int index = titleAdjectiveList.FindIndex(x => (x.outcomeA == mainOutcome && x.outcomeB == secondOutcome) || //A B
                                                          (x.outcomeB == mainOutcome && x.outcomeA == secondOutcome));  //B A

            //and the role that matches the last stat choices
            int roleIndex = titleRoleList.FindIndex(x => (x.choiceA == mainChoice && x.choiceB == secondChoice) ||   //A B
                                                      (x.choiceB == mainChoice && x.choiceA == secondChoice));    //B A

            string title = string.Empty;

            if (index < 0)
            {
                title = defaultTitle;
            }
            else
            {
                title = titleAdjectiveList[index].adjective;
            }

            if (roleIndex < 0)
            {
                title = title + " " + defaultRole;
            }
            else
            {
                title = title + " " + titleRoleList[roleIndex].role;
            }

            return title;
        }
    }
}
