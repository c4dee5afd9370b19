/*
 * Checks the level's objectives against the inventory whenever resources change and at Start. It
 * writes each objective's progress text, and calls setLevelComplete once every objective is met.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    // the level's objectives (CLevelConfig.objectives): their progress, and the level complete once all are met
    public class CObjectivesController : MonoBehaviour
    {
        // one for each objective: "have/need"
        public List<Text> progress_texts;

        /// <summary>
        /// Once set, it stops all further checks, so setLevelComplete is called at most once.
        /// </summary>
        private bool all_met;

        void Start()
        {
            CLevelController.Instance.OnResourceCountChange.AddListener(checkObjectives);
            checkObjectives();
        }

        public void UpdateReadyInfo(string object_name)
        {
            checkObjectives();
        }

        private void checkObjectives()
        {
            List<CObective> objectives = CLevelConfig.Instance.objectives;
            // A level with no objectives is never completed here.
            if (all_met || objectives.Count == 0)
                return;
            bool met = true;
            for (int i = 0; i < objectives.Count; i++)
            {
                int have = CLevelController.Instance.getInventoryObjectCount(objectives[i].resource);
                met &= have >= objectives[i].count;
                // Objectives beyond the number of texts still count toward completion but show no
                // progress.
                if (i < progress_texts.Count)
                    progress_texts[i].text = Mathf.Min(have, objectives[i].count) + "/" + objectives[i].count;
            }
            if (!met)
                return;
            all_met = true;
            CLevelController.Instance.setLevelComplete();
        }
    }
}
