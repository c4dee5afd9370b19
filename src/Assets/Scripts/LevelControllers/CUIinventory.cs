using UnityEngine;

namespace game
{
    /// <summary>
    /// the level's item panel
    /// </summary>
    public class CUIinventory : MonoBehaviour
    {
        /// <summary>
        /// adds count to that item and shows it
        /// </summary>
        public static void ChangeInventoryObject(Sprite item, int count)
        {
        }
    }
}
