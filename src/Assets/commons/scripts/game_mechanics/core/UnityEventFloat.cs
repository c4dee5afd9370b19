using UnityEngine.Events;

namespace game
{
    // UnityEvent with a float argument (Interaction.StartInteraction gets the stage's work time)
    [System.Serializable]
    public class UnityEventFloat : UnityEvent<float>
    {
    }
}
