using UnityEngine.Events;

namespace game
{
    /// <summary>
    /// stages of a level object
    /// </summary>
    [System.Serializable]
    public class CObjectConfig
    {
        /// <summary>
        /// 1-based; -1 when all stages are done
        /// </summary>
        public int current_stage;
        public Stage[] arr_stage;
        public UnityEvent DefaultInteraction;

        /// <summary>
        /// null when current_stage is outside 1..arr_stage.Length
        /// </summary>
        public Stage getCurrentStage()
        {
            return null;
        }

        public Stage getStageByName(string name)
        {
            return null;
        }
    }
}
