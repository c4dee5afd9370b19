using UnityEngine;

namespace game
{
    /// <summary>
    /// the level's dialog
    /// </summary>
    public class CDialog : MonoBehaviour
    {
        public GameObject dialog_panel;

        /// <summary>
        /// the lines of CLevelConfig.end_dialog_key, one a click
        /// </summary>
        public void showEndLevelDialog()
        {
        }
    }
}
