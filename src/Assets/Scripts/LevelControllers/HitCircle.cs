using UnityEngine;

namespace game
{
    /// <summary>
    /// circle under the object the mouse is over
    /// </summary>
    public class HitCircle : MonoBehaviour
    {
        /// <summary>
        /// the circle at template, tinted by whether need can be paid and the place reached
        /// </summary>
        public void showCircle(GameObject template, ResourceList need, int place_pos = -1)
        {
        }

        public void hideCircle()
        {
        }
    }
}
