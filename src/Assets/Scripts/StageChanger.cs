using UnityEngine;

namespace game
{
    // marks the part of a building that follows its stages; nothing reads it here
    public class StageChanger : MonoBehaviour
    {
    }
}
