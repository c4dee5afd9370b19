using UnityEngine.Events;

namespace game
{
    /// <summary>
    /// UnityEvent with a float argument (Interaction.StartInteraction gets the stage's work time)
    /// </summary>
    [System.Serializable]
    public class UnityEventFloat : UnityEvent<float>
    {
    }
}
