using UnityEngine;

namespace game
{
    /// <summary>
    /// the level's objectives (CLevelConfig.objectives) and their progress
    /// </summary>
    public class CObjectivesController : MonoBehaviour
    {
        public void UpdateReadyInfo(string object_name)
        {
        }
    }
}
