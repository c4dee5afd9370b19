using UnityEngine;

namespace game
{
    /// <summary>
    /// the level's text bubble over objects
    /// </summary>
    public class CBubble : MonoBehaviour
    {
        /// <summary>
        /// shows the bubble after delay; not_enough_click: a click on an object whose need is not met
        /// </summary>
        public void ShowBubble(BubbleInfo info, float delay, bool not_enough_click = false)
        {
        }

        public void hideBubble()
        {
        }
    }
}
