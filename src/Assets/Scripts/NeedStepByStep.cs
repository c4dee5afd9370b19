using UnityEngine;
using UnityEngine.Events;

namespace game
{
    /// <summary>
    /// a stage with several workers pays its need step by step while they work
    /// </summary>
    public class NeedStepByStep : MonoBehaviour
    {
        public UnityEvent to_do_when_stop;

        /// <summary>
        /// pays the next step; the progress 0..1, or -1 when it cannot be paid
        /// </summary>
        public float getNextStep(int workers)
        {
            return 0;
        }

        /// <summary>
        /// what the next step costs
        /// </summary>
        public ResourceList getCurrentNeed()
        {
            return null;
        }

        /// <summary>
        /// the cost changed since last asked
        /// </summary>
        public bool needIsChanged()
        {
            return false;
        }
    }
}
