using UnityEngine;
using UnityEngine.Events;

namespace game
{
    // a stage with several workers pays its need step by step while they work: the need split into steps parts
    public class NeedStepByStep : MonoBehaviour
    {
        public int steps = 10;
        public UnityEvent to_do_when_stop;

        private int paid_steps;
        private ResourceList shown_need;

        // pays one step for each worker; the progress 0..1, or -1 when a step cannot be paid
        public float getNextStep(int workers)
        {
            for (int i = 0; i < workers && paid_steps < steps; i++)
            {
                if (!CLevelController.Instance.EnoughAndConsiderPrice(getCurrentNeed()))
                    return -1;
                paid_steps++;
            }
            float ratio = (float)paid_steps / steps;
            if (paid_steps >= steps)
                paid_steps = 0;
            return ratio;
        }

        // what the next step costs
        public ResourceList getCurrentNeed()
        {
            var need = new ResourceList();
            Stage stage = GetComponent<CUniversalObject>().config.getCurrentStage();
            if (stage != null)
                foreach (var pair in stage.Need.Resources)
                    need.AddResource(pair.Key, pair.Value * (paid_steps + 1) / steps - pair.Value * paid_steps / steps);
            return need;
        }

        // the next step's cost changed since last asked
        public bool needIsChanged()
        {
            ResourceList need = getCurrentNeed();
            bool changed = shown_need == null || !(need >= shown_need && shown_need >= need);
            shown_need = need;
            return changed;
        }
    }
}
