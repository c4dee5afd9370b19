using UnityEngine;

namespace game
{
    // an object's main image
    public class HitImage : MonoBehaviour
    {
        // tints its renderer
        public void SetBaseColor(Color color)
        {
            GetComponent<SpriteRenderer>().color = color;
        }
    }
}
