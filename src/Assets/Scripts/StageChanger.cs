using UnityEngine;

namespace game
{
    /// <summary>
    /// marks the part of a building that follows its stages; nothing reads it here
    /// </summary>
    public class StageChanger : MonoBehaviour
    {
    }
}
