using UnityEngine;

namespace game
{
    /// <summary>
    /// an object's main image
    /// </summary>
    public class HitImage : MonoBehaviour
    {
        /// <summary>
        /// tints its renderer
        /// </summary>
        public void SetBaseColor(Color color)
        {
        }
    }
}
