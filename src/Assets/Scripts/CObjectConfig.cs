using System;
using UnityEngine.Events;

namespace game
{
    // the stages of a level object
    [System.Serializable]
    public class CObjectConfig
    {
        // 1-based; -1 when all stages are done
        public int current_stage = 1;
        public Stage[] arr_stage;
        public UnityEvent DefaultInteraction;

        // null when current_stage is outside 1..arr_stage.Length
        public Stage getCurrentStage()
        {
            if (current_stage < 1 || current_stage > arr_stage.Length)
                return null;
            return arr_stage[current_stage - 1];
        }

        public Stage getStageByName(string name)
        {
            return Array.Find(arr_stage, s => s.StageName == name);
        }
    }
}
