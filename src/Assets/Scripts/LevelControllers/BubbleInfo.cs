using UnityEngine;

namespace game
{
    /// <summary>
    /// what a bubble shows
    /// </summary>
    public class BubbleInfo
    {
        /// <summary>
        /// the need is not marked when it cannot be paid
        /// </summary>
        public bool always_available;

        public BubbleInfo(string title, Vector3 position, ResourceList need, ResourceList incom, string postfix)
        {
        }
    }
}
